/*
 * Holds a program version, a numeric database version and a description. Equality and hashing use
 * only the two versions, which are the composite key in its mapping.
 */
using System;

namespace com.rendaria.lorroria.dao
{
    public class AppInfo
    {
        public virtual string ProgrammVersion { get; set; }
        public virtual float DbVersion { get; set; }
        public virtual string Description { get; set; }

        public override bool Equals(object o)
        {
            if (o == null)
            {
                return false;
            }

            var m = o as AppInfo;
            if (m != null)
            {
                // Description is ignored, so rows that differ only in description compare equal.
                return string.Equals(m.ProgrammVersion, ProgrammVersion) && DbVersion.Equals(m.DbVersion);
            }

            return false;
        }

         public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                // A null or empty version adds 0, so starting from 1 this step gives 397 before
                // the database version is mixed in.
                result = (result * 397) ^ (!string.IsNullOrEmpty(ProgrammVersion) ? ProgrammVersion.GetHashCode() : 0);
                result = (result * 397) ^ DbVersion.GetHashCode();

                return result;
            }
        }

    }
}
