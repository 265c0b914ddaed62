using GeoApiLibrary.OpenStreetMap;
using GeoApiLibrary.Yandex;
using System;

namespace GeoApiLibrary.API
{
    /// <summary>
    /// API сервиса (OpenStreetMap, Google, Bing, HERE, Yandex и т.п.)
    /// </summary>
    public class GeoService
    {
        /// <summary>
        /// Возвращает экземпляр Geocoder-а выбранного сервиса
        /// </summary>
        public static IGeocoder GetGeocoder(GeoServiceType serviceType, string twoLetterIsoLanguageName = "en")
        {
            // The language code is passed through unchanged. Any service type not listed throws
            // NotImplementedException.
            switch (serviceType)
            {
                case GeoServiceType.OpenStreetMap:
                    return new OpenStreetMapGeocoder(twoLetterIsoLanguageName);
                case GeoServiceType.Yandex:
                    return new YandexGeocoder(twoLetterIsoLanguageName);
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
