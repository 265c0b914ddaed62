/*
 * Loads and saves reverse-geocoding options kept in the configsettings table, and turns them into
 * values the geocoding library accepts. ReadGeocodingReverseSettings fills the public fields from
 * the first row. WriteGeocodingReverseSettings issues an UPDATE with no WHERE clause, so it writes
 * those fields to every row. GetServiceProvider and GetLanguageCode translate the stored integer
 * codes. The fields start at provider 0, language 0 and all flags true, and keep those values
 * until a read succeeds.
 */
using System;
using System.Data;
using System.Globalization; // For Current Culture

using PhotoGlobals;
using PhotoDataAccess;
using GeoApiLibrary.API;


namespace PhotoMidTier
{
	public class GeocodingReverseAdvancedSettings
	{
		public enum ServiceProvider
		{
			OpenStreetMap = 0,
			Yandex = 1
		} // enum ServiceProvider

		/// <summary>
		/// The value is compared against the ServiceProvider codes, and GetServiceProvider treats
		/// any value other than 0 as Yandex.
		/// </summary>
		public int m_iServiceProvider = 0;

		public enum Language
		{
			MachineLocale = 0,
			English = 1,
			WherePhotoTaken = 2
		} // enum Language

		/// <summary>
		/// The codes follow the Language enum. GetLanguageCode maps 0 to the machine's two-letter
		/// culture code, 1 to en, and any other value, including 2, to an empty string.
		/// </summary>
		public int m_iLanguage = 0;

		public bool m_bStreet = true;
		public bool m_bStreetNameOnly = true;
		public bool m_bCity = true;
		public bool m_bState = true;
		public bool m_bCountry = true;
		public bool m_bCountryCode = true;
		public bool m_bOverrideExisting = true;


		public void ReadGeocodingReverseSettings()
		{
			string strSQL = @"SELECT rgc_sp, rgc_language, rgc_loc_street, rgc_loc_st_only, rgc_loc_city, rgc_loc_state,"
				+ " rgc_loc_country, rgc_loc_country_code, rgc_override_existing FROM configsettings;";

			// Retrieve the data
			try
			{
				DataAccess dataAccess = new DataAccess();
				DataView dv = dataAccess.GenericDataViewRetrieval(strSQL, "GeocodeReverseSettings");

				// Only the first row is read. The fields are set in order, so if a later column
				// fails to convert, the earlier fields keep their new values and the rest keep
				// their old ones.
				this.m_iServiceProvider = Convert.ToInt32(dv[0]["rgc_sp"]);
				this.m_iLanguage = Convert.ToInt32(dv[0]["rgc_language"]);
				this.m_bStreet = Convert.ToBoolean(dv[0]["rgc_loc_street"]);
				this.m_bStreetNameOnly = Convert.ToBoolean(dv[0]["rgc_loc_st_only"]);
				this.m_bCity = Convert.ToBoolean(dv[0]["rgc_loc_city"]);
				this.m_bState = Convert.ToBoolean(dv[0]["rgc_loc_state"]);
				this.m_bCountry = Convert.ToBoolean(dv[0]["rgc_loc_country"]);
				this.m_bCountryCode = Convert.ToBoolean(dv[0]["rgc_loc_country_code"]);
				this.m_bOverrideExisting = Convert.ToBoolean(dv[0]["rgc_override_existing"]);
			}
			catch (Exception exThrown)
			{
				// With no rows, dv[0] throws before any field is set, so every field keeps its
				// prior value.
				DBGLogging.Log("Exception in ReadGeocodingReverseSettings: " + exThrown.Message);
			}
		} // ReadGeocodingReverseSettings()


		public void WriteGeocodingReverseSettings()
		{
			string strSQL = @"UPDATE configsettings SET " +
				" rgc_sp = " + this.m_iServiceProvider
				+ ", rgc_language = " + this.m_iLanguage
				+ ", rgc_loc_street = " + this.m_bStreet
				+ ", rgc_loc_st_only = " + this.m_bStreetNameOnly
				+ ", rgc_loc_city = " + this.m_bCity
				+ ", rgc_loc_state = " + this.m_bState
				+ ", rgc_loc_country = " + this.m_bCountry
				+ ", rgc_loc_country_code = " + this.m_bCountryCode
				+ ", rgc_override_existing = " + this.m_bOverrideExisting;

			DataAccess dataAccess = new DataAccess();
			dataAccess.GenericUpdate(strSQL);
				
		} // WriteGeocodingReverseSettings()



		public GeoServiceType GetServiceProvider()
		{
			if (m_iServiceProvider == 0)
				return GeoServiceType.OpenStreetMap;
			else
				return GeoServiceType.Yandex;
		}

		public string GetLanguageCode()
		{
			if (m_iLanguage == 0)
				return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			else if (m_iLanguage == 1)
				return "en";
			else
				return "";

		}



	} // class GeocodingReverseAdvancedSettings
} // namespace
