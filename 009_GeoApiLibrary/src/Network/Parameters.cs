/*
 * Dictionary of request parameters that turns typed values into strings and silently skips absent
 * ones: null, empty text, null nullables and false nullable booleans add nothing.
 */
using System;
using System.Collections.Generic;
using GeoApiLibrary.Utility;

namespace GeoApiLibrary.Network
{
    [Serializable]
    public class Parameters : Dictionary<string, string>
    {
        public Parameters()
        {
        }

        public Parameters(IDictionary<string, string> parameters)
            : base(parameters)
        {
        }

        public static Parameters Empty
        {
            get
            {
                return new Parameters();
            }
        }

        /// <summary>
        /// Добавить параметр может быть не только из строки, но и числа или енума (типа Position.Top)
        /// </summary>
        public void Add<T>(string name, T value)
        {
            // Enums are added as their integer value, so a member with value 2 becomes "2". Other
            // values use ToString and are skipped when that is empty. Duplicate names throw, as
            // the base Add does.
            if (value == null) return;
            if (typeof(T).IsEnum)
            {
                // тут назревает кастинг enum к int
                Add(name, (int) (object) value);
            }
            else
            {
                var valueString = value.ToString();
                if (!string.IsNullOrEmpty(valueString)) base.Add(name, valueString);
            }
        }

        public void Add<T>(string name, IEnumerable<T> collection)
        {
            var stringValue = collection.JoinNonEmpty(",");
            Add(name, stringValue);
        }

        /// <summary>
        /// Without this overload a List argument would bind to Add&lt;T&gt;(name, T value) and be
        /// added as its ToString text instead of as a joined list.
        /// </summary>
        public void Add<T>(string name, List<T> collection)
        {
            Add(name, (IEnumerable<T>)collection);
        }

        public void Add<T>(string name, T? nullableValue) where T : struct
        {
            if (!nullableValue.HasValue) return;
            Add(name, nullableValue.Value);
        }

        public void Add(string name, DateTime? nullableDateTime)
        {
            if (!nullableDateTime.HasValue) return;

            // Converts to seconds since the Unix epoch in UTC, rounded by Convert.ToInt64; one
            // minute after the epoch gives "60".
            var unixTimeSpan = nullableDateTime.Value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var unixTime = Convert.ToInt64(unixTimeSpan.TotalSeconds);
            Add(name, unixTime);
        }

        public void Add(string name, bool? nullableValue)
        {
            // Unlike the bool overload, null and false both add nothing; only true adds "1".
            if (nullableValue ?? false) base.Add(name, "1");
        }

        public void Add(string name, bool value)
        {
            base.Add(name, value ? "1" : "0");
        }
    }
}
