using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.rendaria.lorroria.dao
{
    /// <summary>
    /// Client data read from an image's custom metadata, one field per definition label: "Zone"
    /// names the image's zone, "Subject" its subject, "ScoreOne" and "ScoreTwo" hold its two
    /// scores, and every other numeric field is a parameter. Parameters whose label starts with
    /// "Group" are group parameters, the others individual scores. A parameter's color follows its
    /// value: Red (high) from 90, Yellow (moderate) from 80, Cyan (low) below.
    /// </summary>
    public class SignalInsight : IClientData
    {
        private const double HIGH_VALUE = 90;
        private const double MODERATE_VALUE = 80;

        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        private readonly Dictionary<int, string> labels = new Dictionary<int, string>();

        public SignalInsight(IList<ImageCustomMetadata> metaDataList)
        {
            foreach (ImageCustomMetadata metadata in metaDataList)
            {
                fields[metadata.CustomMetadataDefinition.Label] = metadata.DataValue;
                labels[metadata.CustomMetadataDefinition.Id] = metadata.CustomMetadataDefinition.Label;
            }
        }

        /// <summary>
        /// Every field but the zone and the subject holds a number.
        /// </summary>
        public static bool IsNumericField(string field)
        {
            return field != "Zone" && field != "Subject";
        }

        public string ZoneName { get { return Field("Zone"); } }

        public string Subject { get { return Field("Subject"); } }

        public int ScoreOne { get { return (int)Number("ScoreOne"); } }

        public int ScoreTwo { get { return (int)Number("ScoreTwo"); } }

        public ZoneColor GetColorByCriteria(string criteria, bool showModerate)
        {
            if (!Parameters().Contains(criteria)) return ZoneColor.None;
            double value = Number(criteria);
            if (value >= HIGH_VALUE) return ZoneColor.Red;
            if (value >= MODERATE_VALUE && showModerate) return ZoneColor.Yellow;
            return ZoneColor.Cyan;
        }

        /// <summary>
        /// The criteria parameter's value; 0 for a missing parameter, and for an individual score
        /// when scores are not shown.
        /// </summary>
        public double GetValueByCriteria(string criteria, bool showScore)
        {
            if (!Parameters().Contains(criteria) || (!showScore && !IsGroup(criteria))) return 0;
            return Number(criteria);
        }

        public Dictionary<string, double> GetParametersAndValuesForColor(ZoneColor color, bool showScore, bool showGroup, bool showModerate)
        {
            return Shown(Parameters().Where(x => GetColorByCriteria(x, showModerate) == color), showScore, showGroup);
        }

        public Dictionary<string, double> GetParametersAndValuesForIds(int[] ids, bool showScore, bool showGroup)
        {
            return Shown(ids.Where(labels.ContainsKey).Select(x => labels[x]).Where(Parameters().Contains), showScore, showGroup);
        }

        private Dictionary<string, double> Shown(IEnumerable<string> parameters, bool showScore, bool showGroup)
        {
            return parameters.Where(x => IsGroup(x) ? showGroup : showScore).ToDictionary(x => x, Number);
        }

        private static bool IsGroup(string parameter)
        {
            return parameter.StartsWith("Group");
        }

        private List<string> Parameters()
        {
            double value;
            return fields.Keys.Where(x => IsNumericField(x) && x != "ScoreOne" && x != "ScoreTwo"
                && double.TryParse(fields[x], NumberStyles.Float, CultureInfo.InvariantCulture, out value)).ToList();
        }

        private string Field(string label)
        {
            string value;
            return fields.TryGetValue(label, out value) ? value : null;
        }

        private double Number(string label)
        {
            double value;
            return double.TryParse(Field(label), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
