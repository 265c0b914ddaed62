/*
 * Builds Yandex geocoder requests for reverse and forward lookups, fetches the JSON through the
 * base class, and hands it to YandexAddress or YandexPoint for parsing.
 */
using System.Configuration;
using System.Globalization;
using GeoApiLibrary.API;
using GeoApiLibrary.Network;

namespace GeoApiLibrary.Yandex
{
    class YandexGeocoder : BaseGeoCoder
    {
        private const int MinIntervalBetweenRequest = 1001;
        public YandexGeocoder(string twoLetterIsoLanguageName):base(twoLetterIsoLanguageName)
        {
            // Replaces the base class's minimum interval between requests with this service's
            // value.
            MinInterval = MinIntervalBetweenRequest;
        }

        internal override Address GetAddress(double lat, double lon)
        {
            var param = new Parameters();
            // Longitude goes before latitude, and the invariant culture keeps a dot as the decimal
            // separator, so lat 55.75 and lon 37.62 become "37.62,55.75".
            param.Add("geocode", string.Format("{0},{1}", lon.ToString(CultureInfo.InvariantCulture), lat.ToString(CultureInfo.InvariantCulture)));
            // A single result is requested, matching the parsers, which read only the first
            // feature member.
            param.Add("results", 1);
            if (TwoLetterIsoLanguageName.Length > 0) param.Add("lang", TwoLetterIsoLanguageName);
            param.Add("format", "json");

            // An appSettings value under YandexGeocoderUrl, when present, replaces the built-in
            // endpoint.
            var src = GetApiUrl(ConfigurationManager.AppSettings["YandexGeocoderUrl"] ?? "http://geocode-maps.yandex.ru/1.x/", param);

            var json = GetJson(src);
            return YandexAddress.Parse(json);
        }

        internal override GeoPoint GetGeoPoint(string country, string state, string county, string city, string street, string house, string postalCode)
        {
            var param = new Parameters();
            // Parts run from smallest to largest. Null parts format as empty, so city Moscow and
            // country Russia alone give "  Moscow   Russia,".
            param.Add("geocode", string.Format("{0} {1} {2} {3} {4} {5},",house,street,city,county,state,country));
            param.Add("results", 1);
            if (TwoLetterIsoLanguageName.Length > 0) param.Add("lang", TwoLetterIsoLanguageName);
            param.Add("format", "json");

            var src = GetApiUrl(ConfigurationManager.AppSettings["YandexGeocoderUrl"] ?? "http://geocode-maps.yandex.ru/1.x/", param);

            var json = GetJson(src);
            return YandexPoint.Parse(json);
        }
    }
}
