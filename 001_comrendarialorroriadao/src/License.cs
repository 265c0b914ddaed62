/*
 * Defines the licensing entities License, LicenseType and RecentActivity, together with their
 * Fluent NHibernate mappings to the license, license_type_desc and recent_activity tables. A
 * License carries a key and a machine identifier. Its computed properties take validity from the
 * key's format, trial status from its LicenseType id, expiry from CreatedAt, and overuse from the
 * machine identifiers logged in RecentActivities. LicenseType.GetLicenseTypeId sorts a raw key
 * string by prefix into one of the three type ids. RecentActivity rows point back to their
 * License, and the License side of that relation is mapped as inverse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using FluentNHibernate.Mapping;
using System.Runtime.Serialization;

namespace com.rendaria.lorroria.dao {
	public class License {
		int _Id;
		string _LicenseKey;
		LicenseType _LicenseType;
		string _MachineIdentifier;
		IList<RecentActivity> _RecentActivities;
		DateTime _CreatedAt;


		public virtual int Id{
			get { return _Id; }
			set { _Id = value; }
		}

		/// <summary>
		/// Checked by DataAnnotations validation, which reports this message when the key is
		/// missing or empty.
		/// </summary>
		[Required(ErrorMessage = "Please specify license key value.")]
		public virtual string LicenseKey{
			get { return _LicenseKey; }
			set { _LicenseKey = value; }
		}

		[Required(ErrorMessage = "Please specify license type.")]
		public virtual LicenseType LicenseType{
			get { return _LicenseType; }
			set { _LicenseType = value; }
		}

		public virtual string MachineIdentifier{
			get { return _MachineIdentifier; }
			set { _MachineIdentifier = value; }
		}

		/// <summary>
		/// Excluded from data-contract, XML and JavaScript serialization, so serializing a License
		/// does not walk into its activity rows.
		/// </summary>
		[IgnoreDataMember, XmlIgnore, ScriptIgnore]
		public virtual IList<RecentActivity> RecentActivities{
			get { return _RecentActivities; }
			set { _RecentActivities = value; }
		}

		/// <summary>
		/// Joins with ", " the distinct machine identifiers seen in recent activity that differ
		/// from this license's own; for activities from A, B, B and a license bound to A, the
		/// result is "B". It is an empty string when the collection is null or has no other
		/// machines.
		/// </summary>
		public virtual string Overuse{
			get{
				return string.Join(", ", RecentActivities != null ? RecentActivities.Select(x => x.MachineIdentifier).Distinct()
					.Where(x => x != MachineIdentifier).ToArray() : new string[0]);
			}
		}
        public virtual bool IsValid
        {
            get
            {
                // An empty or null key is invalid without reaching the format check.
                if (!string.IsNullOrEmpty(this.LicenseKey))
                {
					return RegCheck_Ver1(this.LicenseKey);
                }
                return false;
            }
        }
        public virtual bool IsTrial
        {
            get
            {
                if (!string.IsNullOrEmpty(this.LicenseKey))
                {
                    // LicenseType must be set whenever the key is non-empty, since its Id is read
                    // without a null check.
                    if (this.LicenseType.Id == LicenseType.LICENSE_TYPE_TRIAL_ID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public virtual bool IsExpired
        {
            get
            {
                if (this.IsTrial)
                {
                    // Trial licenses expire 30 days after CreatedAt, measured against local time;
                    // non-trial licenses never report expired.
                    if (this.CreatedAt.AddDays(30) < DateTime.Now)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public virtual DateTime CreatedAt
        {
            get { return _CreatedAt; }
            set { _CreatedAt = value; }
        }

		static bool RegCheck_Ver1(string strKey)
		{
			// This exact literal, which is also LICENSE_CODE_TRIAL, is accepted before any length
			// or format rule applies.
			if (strKey == "ENT30 Day Key") {
				return true;
			}

			// The length guard keeps the Substring below in range: even after a three-character
			// prefix is removed, at least five characters remain.
			if (strKey.Length < 8)
				return false;

			//Trim type
			if (strKey.StartsWith("ent".ToUpper()))
				strKey = strKey.Remove(0,"ent".Length);
			else if (strKey.StartsWith("10".ToUpper()))
				strKey = strKey.Remove(0,"10".Length);

			//Registration Check - ver 1
			string invalid =
				//Exe#, Art#, Reg#, Web#, Reg#, Dem#, Lib#, Mus#, Web#, Book#
				"-887-1008-1039-1111-1222-1270-1221-1231-1222-" + //Permenant ENT/RO Keys
					"-888-1009-1040-1112-1223-1271-1222-1232-1223" +  //Read-Only Keys x 10 as needed
					//Unlocked
					"--927"+ "--937" + "--947" + "--957" + "--967" + "-1077" + "-1087" + "-1097" + "-1107" + 
					"-1887" + "-1897" + "-1907" + "-1917" + "-1927" + "-1937" + "-1947" + "-1957" + "-1967" +
					//Demo Keys
					"-4887-5008-5039-5111-5222-5270-5221-5231-5222-" +
					//Read-Only Keys
					"-10888-11009-11040-11112-11223-11271-11222-11232-11223" +
					"-10927"+ "-10937" + "-10947" + "-10957" + "-10967" + "-11077" + "-11087" + "-11097" + "-11107" + 
					"-11887" + "-11897" + "-11907" + "-11917" + "-11927" + "-11937" + "-11947" + "-11957" + "-11967" +
					//Enterprise Keys
					"-20888-21009-21040-21112-21223-21271-21222-21232-21223" +
					"-20927"+ "-20937" + "-20947" + "-20957" + "-20967" + "-21077" + "-21087" + "-21097" + "-21107" + 
					"-21887" + "-21897" + "-21907" + "-21917" + "-21927" + "-21937" + "-21947" + "-21957" + "-21967";
			// Takes the characters from index 3 up to, but not including, the last character as
			// the numeric part of the key.
			string calcs = strKey.Substring(3, strKey.Length - 4);
			int iMod;
			try{
				// Any text that does not parse as an Int32 leaves iMod at 0 instead of throwing.
				iMod = Convert.ToInt32(calcs) - 123;
			}catch {
				iMod = 0;
			}

			// Accepts only when the adjusted number appears with a dash on each side in the list
			// above, and the remaining key starts with "DBG", ends in 'X' or 'T', and is 8 or 9
			// characters long.
			if (invalid.IndexOf("-"+iMod+"-") > -1 && strKey.StartsWith("DBG") && ((strKey[strKey.Length-1]=='X') || (strKey[strKey.Length-1]=='T')) && ((strKey.Length == 8) || (strKey.Length == 9)))
				return true;
			
			return false;
		}

		public override bool Equals(object obj){
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as License);
		}

		/// <summary>
		/// Two licenses are equal when both the key and the machine identifier match; Id, type and
		/// dates are ignored.
		/// </summary>
		public virtual bool Equals(License obj){
			if (obj == null) return false;
			if (!Equals(LicenseKey, obj.LicenseKey)) return false;
			if (!Equals(MachineIdentifier, obj.MachineIdentifier)) return false;

			return true;
		}

		public override int GetHashCode(){
			unchecked {
				var result = 1;

				// The hash treats an empty key the same as a null one; this is still consistent
				// with Equals, since equal objects always share a hash.
				result = (result * 397) ^ (!string.IsNullOrEmpty(LicenseKey) ? LicenseKey.GetHashCode() : 0);
				result = (result * 397) ^ (MachineIdentifier != null ? MachineIdentifier.GetHashCode() : 0);

				return result;
			}
		}
	}

    public class LicenseType
    {
		public const string LICENSE_TYPE_ADMIN = "Administrator";
		public const string LICENSE_TYPE_RO = "Read-Only";
		public const string LICENSE_TYPE_TRIAL = "Trial";
		public const int LICENSE_TYPE_ADMIN_ID = 1;
        public const int LICENSE_TYPE_RO_ID = 2;
		public const int LICENSE_TYPE_TRIAL_ID = 3;

		public const string LICENSE_CODE_ADMIN = "ent";
		public const string LICENSE_CODE_RO = "10";
		public const string LICENSE_CODE_TRIAL = "ENT30 Day Key";

        int _Id;
        string _Description;
        IList<License> _Licenses;
        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public virtual string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        [ScriptIgnore, IgnoreDataMember, XmlIgnore]
        public virtual IList<License> Licenses
        {
            get { return _Licenses; }
            set { _Licenses = value; }
        }

		/// <summary>
		/// Get the license type id 1=Admin, 2=RO, 3=Trial
		/// </summary>
		public static int GetLicenseTypeId(string key){
    		if (!string.IsNullOrEmpty(key))
    		{
    			if (key.ToLower() == LICENSE_CODE_TRIAL.ToLower()){
					return LICENSE_TYPE_TRIAL_ID;
    			}
    			if (key.ToLower().StartsWith(LICENSE_CODE_ADMIN)) {
					return LICENSE_TYPE_ADMIN_ID;
				}
    			if (key.ToLower().StartsWith(LICENSE_CODE_RO)) {
					return LICENSE_TYPE_RO_ID;
				}
    		}
			return LICENSE_TYPE_TRIAL_ID;
    	}

		public override bool Equals(object obj){
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as LicenseType);
		}

		/// <summary>
		/// Equality uses both Id and Description, so a type with a matching Id but a different text
		/// is not equal.
		/// </summary>
		public virtual bool Equals(LicenseType obj){
			if (obj == null) return false;
			if (!Equals(Id, obj.Id)) return false;
			if (!Equals(Description, obj.Description)) return false;

			return true;
		}

		public override int GetHashCode(){
			unchecked {
				var result = 1;

				result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
				result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);

				return result;
			}
		}
	}

    public class LicenseMapping : ClassMap<License> {
        public LicenseMapping(){
            Table("license");
			Id(x => x.Id, "id");
			Map(x => x.LicenseKey, "license_key");
			Map(x => x.MachineIdentifier, "machine_identifier");
            // Generated.Insert makes the database supply created_at on insert and NHibernate read
            // it back, so a value set in code is not written.
            Map(x => x.CreatedAt, "created_at").Not.Nullable().Generated.Insert().CustomSqlType("timestamp");
            References(x => x.LicenseType)
				.Column("license_type_id")
				.Class(typeof(LicenseType))
				.Fetch.Join();
			// Inverse puts the license_id key under RecentActivity.License, so an activity must
			// reference its License to be linked when saved; the collection itself loads lazily.
			HasMany(x => x.RecentActivities)
				.KeyColumn("license_id")
				.Inverse()
				.LazyLoad();
		}
	}

	public class LicenseTypeMapping : ClassMap<LicenseType> {
		public LicenseTypeMapping(){
			Table("license_type_desc");
			Id(x => x.Id, "license_type_id");
			Map(x => x.Description, "license_type_desc");
			HasMany(x => x.Licenses)
				.KeyColumn("license_type_id")
				.Inverse()
				.LazyLoad();
		}
	}

	public class RecentActivity {
		int _Id;
		License _License;
		string _MachineIdentifier;
		DateTime _WhenDate;

		public virtual int Id{
			get { return _Id; }
			set { _Id = value; }
		}

		public virtual License License{
			get { return _License; }
			set { _License = value; }
		}

		public virtual string MachineIdentifier{
			get { return _MachineIdentifier; }
			set { _MachineIdentifier = value; }
		}

		public virtual DateTime WhenDate{
			get { return _WhenDate; }
			set { _WhenDate = value; }
		}

		public override bool Equals(object obj){
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as RecentActivity);
		}

		/// <summary>
		/// Compares every field, including the referenced License, which in turn compares its key
		/// and machine identifier.
		/// </summary>
		public virtual bool Equals(RecentActivity obj){
			if (obj == null) return false;
			if (!Equals(Id, obj.Id)) return false;
			if (!Equals(License, obj.License)) return false;
			if (!Equals(MachineIdentifier, obj.MachineIdentifier)) return false;
			if (!Equals(WhenDate, obj.WhenDate)) return false;

			return true;
		}

		public override int GetHashCode(){
			unchecked {
				var result = 1;

				result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
				result = (result * 397) ^ (License != null ? License.GetHashCode() : 0);
				result = (result * 397) ^ (MachineIdentifier != null ? MachineIdentifier.GetHashCode() : 0);
				// WhenDate is a value type and is always hashed, even when it holds its default
				// value.
				result = (result * 397) ^ WhenDate.GetHashCode();

				return result;
			}
		}
	}

	public class RecentActivityMapping : ClassMap<RecentActivity> {
		public RecentActivityMapping(){
			Table("recent_activity");
			Id(x => x.Id, "id");
			Map(x => x.MachineIdentifier, "machine_identifier");
			Map(x => x.WhenDate, "when_dt");
			// Each activity loads its License in the same query through a join on license_id.
			References(x => x.License)
				.Column("license_id")
				.Class(typeof(License))
				.Fetch.Join();
		}
	}
}
