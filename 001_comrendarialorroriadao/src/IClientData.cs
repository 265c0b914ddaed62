using System.Collections.Generic;
using System.Linq;

namespace com.rendaria.lorroria.dao
{
    /// <summary>
    /// Red is pinned to 0, so Yellow is 1, None 2, Blue 3 and Cyan 4; reordering members changes
    /// these integers.
    /// </summary>
    public enum ZoneColor { Red = 0, Yellow, None, Blue, Cyan }

    /**
     * Row in ht_Values at some specific zone from table ht_AK.
     */
    public interface IClientData
    {
        string ZoneName { get; }

        ZoneColor GetColorByCriteria(string criteria, bool showModerate);
        double GetValueByCriteria(string criteria, bool showScore);

        string Subject { get; }

        int   ScoreOne { get; }
        int   ScoreTwo { get; }

        //return list of parameters for color in group
        Dictionary<string, double> GetParametersAndValuesForColor(ZoneColor color, bool showScore, bool showGroup, bool showModerate);

        //return list of parameters-score for some ids
        Dictionary<string, double> GetParametersAndValuesForIds(int[] ids, bool showScore, bool showGroup);
    }
}
