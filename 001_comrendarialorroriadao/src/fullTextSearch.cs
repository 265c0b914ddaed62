/*
 * Keeps each image's searchable text as a one-to-one row that shares the image's key. It also
 * supplies an NHibernate criterion that turns a property and a search string into a MySQL-style
 * MATCH ... AGAINST condition. The criterion resolves the property to its SQL column only when the
 * query is rendered and binds the search string as a parameter. It can also add boolean mode and a
 * relevance clause that repeats the match with the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentNHibernate.Mapping;
using NHibernate;
using NHibernate.Criterion;
using System.Web.Script.Serialization;
using NHibernate.Util;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NHibernate.SqlCommand;
using NHibernate.Type;
using NHibernate.Engine;

namespace com.rendaria.lorroria.dao
{
    public class FullTextSearch
    {
        /// <summary>
        /// Parameterless constructor for NHibernate; the public constructor ties the row to its
        /// image, whose id becomes this row's id on save.
        /// </summary>
        protected FullTextSearch()
        {
        }

        public FullTextSearch(ImageDBG image)
        {
            this.ImageDBG = image;
        }
        /// <summary>
        /// The id of the object
        /// </summary>
        public virtual int Id { get; set; }
        
        /// <summary>
        /// The image that owns this search text
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        [IgnoreDataMember]
        public virtual ImageDBG ImageDBG { get; set; }

        public virtual string Text { get; set; }
    }

    /// <summary>
    /// The hibernate mapping of the full text search text
    /// this maps to table fulltextsearch
    /// </summary>
    public class FullTextSearchMapping : ClassMap<FullTextSearch>
	{
        public FullTextSearchMapping()
        {
            this.Table("fulltextsearch");

            // img_id is both this row's key and the image's id: the Foreign generator copies it
            // from ImageDBG at insert, so ImageDBG must be set before saving.
            this.Id(x => x.Id, "img_id").GeneratedBy.Foreign("ImageDBG");

            //drill to the owner
            this.HasOne(x => x.ImageDBG).Constrained().ForeignKey("img_id");

            this.Map(x => x.Text, "text");



        }
    }

    public class FullTextSearchCriterion : AbstractCriterion
    {
        private string value;
        private IProjection projection;
        private string propertyName;
        private readonly TypedValue typedValue;
        //that way it builds Against (blah IN BOOLEAN MODE)
        private bool booleanMode;

        //reorder by the score
        private bool relevanceSort;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public FullTextSearchCriterion(string propertyName, string value, bool aBooleanMode, bool isRelevancesort = false)
        {
            this.value = value;
            // Kept as a projection so CriterionUtil can map the property to its columns at render
            // time.
            this.projection = Projections.Property(propertyName);
            this.propertyName = propertyName;
            // The search string is bound as an NHibernate string parameter rather than spliced
            // into the SQL text.
            typedValue = new TypedValue(NHibernateUtil.String, this.value);
            this.booleanMode = aBooleanMode;

            this.relevanceSort = isRelevancesort;
        }

        public override string ToString()
        {
            // Unlike ToSqlString, this inlines the raw value, so the text is for display and not
            // for execution.
            return "MATCH(" + propertyName + ") AGAINST (" + value + (booleanMode ? " IN BOOLEAN MODE)" : ")");
        }

        public override SqlString ToSqlString(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            SqlStringBuilder builder = new SqlStringBuilder();

            SqlString[] columnsNames =
                CriterionUtil.GetColumnNames(propertyName, projection, criteriaQuery, criteria);
            SqlString[] columnNames =
                CriterionUtil.GetColumnNames("fulltextsearch.text", projection, criteriaQuery, criteria);

            // Only the first mapped column is matched; a property spanning several columns
            // contributes just its first.
            SqlString column = columnsNames[0];

            builder.Add("MATCH(").Add(column).Add(") AGAINST (");
            // NewQueryParameter registers the value and returns its placeholders; the last one is
            // placed in the SQL.
            Parameter param = criteriaQuery.NewQueryParameter(typedValue).Last();
            builder.Add(param);

            if (booleanMode)
            {
                builder.Add(" IN BOOLEAN MODE)");
            }
            else
            {
                builder.Add(")");
            }

            // The relevance clause repeats the MATCH, so a second parameter is registered for it.
            // For column c in boolean mode the fragment reads MATCH(c) AGAINST (? IN BOOLEAN MODE)
            // ORDER BY (MATCH(c) AGAINST (? IN BOOLEAN MODE)).
            if (relevanceSort)
            {
                Parameter param2 = criteriaQuery.NewQueryParameter(typedValue).Last();
                builder.Add(" ORDER BY (MATCH(").Add(column).Add(") AGAINST (").Add(param2);

                if (booleanMode)
                {
                    builder.Add(" IN BOOLEAN MODE))");
                }
                else
                {
                    builder.Add("))");
                }
            }

            

            return builder.ToSqlString();
        }

        //return the types and value
        public TypedValue GetParameterTypedValue(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            object parameterValue = value;

            // If the projection is not null, then it is used to obtain the TypedValue.
            if (this.projection != null)
            {
                // The constructor always sets projection, so for an instance built there the value
                // is typed through the projection.
                return CriterionUtil.GetTypedValues(criteriaQuery, criteria, projection, null, parameterValue).Single();
            }
            else
                return criteriaQuery.GetTypedValue(criteria, propertyName, parameterValue);
        }

        //return the types and value for the parameter only
        public override TypedValue[] GetTypedValues(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            // Reports the search string lowercased and typed against the property named text,
            // whatever propertyName is.
            return CriterionUtil.GetTypedValues(criteriaQuery, criteria, null,  "text", value.ToString().ToLower());
        }

        /// <summary>
        /// The projections used
        /// </summary>
        /// <returns></returns>
        public override IProjection[] GetProjections()
        {
            // Exposes the single property projection built in the constructor.
            return new IProjection[] { projection };
        }
    }


}
