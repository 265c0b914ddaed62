/*
 * Fills a PhotoInfo's location fields from its GPS coordinates through a reverse-geocoding service
 * chosen by GeocodingReverseAdvancedSettings, and checks whether the fields those settings enable
 * already hold data. GetReverseGeoCodeAddress takes the provider and language from the settings
 * and calls the service only when both coordinates are present. It then copies each returned
 * component that is non-null and enabled. AddressDataAlreadyExistForImage tests the same enable
 * flags, so both methods agree on which fields count.
 */
using System;
using System.Globalization;

using PhotoHelpers;
using PhotoGlobals;
using GeoApiLibrary.API;

namespace PhotoMidTier
{
	/// <summary>
	/// Summary description for GeocodingReverseUtils.
	/// </summary>
	public class GeocodingReverseUtils
	{
	
		public bool GetReverseGeoCodeAddress(PhotoInfo pi, GeocodingReverseAdvancedSettings geoSettings)
		{
			bool bRetVal = true;
			// An OpenStreetMap geocoder is built first and is replaced only when the stored
			// provider equals Yandex, so any other stored value uses OpenStreetMap.
			IGeocoder geocoder = GeoService.GetGeocoder(GeoServiceType.OpenStreetMap, geoSettings.GetLanguageCode());
			
			if (geoSettings.m_iServiceProvider == (int) GeocodingReverseAdvancedSettings.ServiceProvider.Yandex)
				geocoder = GeoService.GetGeocoder(GeoServiceType.Yandex, geoSettings.GetLanguageCode());

			ApiResult status = default(ApiResult);
			string message = null;
			// If we don't have lat/long, don't even try the service
			if (pi.strLatitude.Length > 0 && pi.strLongitude.Length > 0)
			{
				
				// Coordinates are parsed with the invariant culture, so a value such as 48.85
				// reads the same under locales that use a comma for decimals. A non-numeric string
				// throws here and leaves this method.
				Address address = geocoder.ReverceGeoCode(Convert.ToDouble(pi.strLatitude, CultureInfo.InvariantCulture),
					Convert.ToDouble(pi.strLongitude, CultureInfo.InvariantCulture), ref status, ref message);

				// If the service is up, but we have some sort of failure getting a valid result 
				if (status == ApiResult.NoError) 
				{
					if (address != null)
					{
						// The full street form is tested for null even when the name-only form is
						// the one then stored.
						if (address.GetStreetAddress(true) != null && geoSettings.m_bStreet)
						{
							if (geoSettings.m_bStreetNameOnly)
								pi.strImgLocation = address.GetStreetAddress(false);
							else
								pi.strImgLocation = address.GetStreetAddress(true);
						}

						if (address.GetCity() != null && geoSettings.m_bCity)
							pi.strImgCity = address.GetCity();

						if (address.GetStateProvince() != null && geoSettings.m_bState)
							pi.strImgStateProvince = address.GetStateProvince();

						if (address.GetCountry() != null && geoSettings.m_bCountry)
							pi.strImgCountry = address.GetCountry();

						if (address.GetCountryCode() != null && geoSettings.m_bCountryCode)
							pi.strImgISOCountryCode = address.GetCountryCode();
					}
				}
				else if (status == ApiResult.NoRouteError) 
				{
					DBGLogging.Log("Error: Unable to access network to retrieve address information based on GPS coordinates.");
					// Only these three statuses return false. Missing coordinates or a null
					// address return true and leave the PhotoInfo unchanged.
					bRetVal = false;;
				}
				else if (status == ApiResult.ApiError) 
				{
					DBGLogging.Log("Error: ApiError in attempt to retrieve address information based on GPS coordinates.");
					bRetVal = false;;
				}
				else if (status == ApiResult.UnknownError) 
				{
					DBGLogging.Log("Error: Unknown error in attempt to retrieve address information based on GPS coordinates.");
					bRetVal = false;;
				}
			}

			return bRetVal;
		}


		public bool AddressDataAlreadyExistForImage(PhotoInfo pi, GeocodingReverseAdvancedSettings geoSettings)
		{
			int iInboundDataLen = 0;

			// Sums the lengths of the enabled fields only. For example, with just City enabled, a
			// city of Paris gives 5 and returns true, while a filled Country is ignored;
			// m_bStreetNameOnly plays no part.
			if (geoSettings.m_bStreet)
				iInboundDataLen += pi.strImgLocation.Length;

			if (geoSettings.m_bCity)
				iInboundDataLen += pi.strImgCity.Length;

			if (geoSettings.m_bState)
				iInboundDataLen += pi.strImgStateProvince.Length;

			if (geoSettings.m_bCountry)
				iInboundDataLen += pi.strImgCountry.Length;

			if (geoSettings.m_bCountryCode)
				iInboundDataLen += pi.strImgISOCountryCode.Length;


			return iInboundDataLen > 0;
		}




		public string ReverseGeoCodingQuickHelpText()
		{
			return "\r\nCalled Reverse GeoCoding, this will automatically retrieve address information from a trusted internet "
				+ "service for images which have a GPS stamp.  GPS stamps are placed in images by the camera at time of "
				+ "shooting, and is quite common in modern digital cameras and almost all smart phones.\r\n\r\n"
				+ "It will place the street name in the IPTC Location field, city in the City field, and the same with "
				+ "State, Country and Country Code.\r\n\r\nUse the Advanced Setting button to select which fields are "
				+ "added as well as other automatic address tagging options.\r\n";
		}
	}
}
