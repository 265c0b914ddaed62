/*
 * Talks to a Nominatim server: reverse lookups go through /reverse and searches through /search.
 * The base URL comes from the OpenStreetMapUrl app setting, or a default when that is missing.
 * Each request passes through GetApiUrl and the throttled GetJson, and replies are handed to the
 * OpenStreetMap parsers.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Threading;
using GeoApiLibrary.API;
using GeoApiLibrary.Network;

namespace GeoApiLibrary.OpenStreetMap
{
    public class OpenStreetMapGeocoder : BaseGeoCoder
    {
        /// <summary>
        /// Assigned to MinInterval so GetJson spaces requests at least this many milliseconds
        /// apart.
        /// </summary>
        private const int MinIntervalBetweenRequest = 1001; // по правилам OSM не чаще, чем 1 в секунду

        public OpenStreetMapGeocoder(string twoLetterIsoLanguageName) : base(twoLetterIsoLanguageName)
        {
            MinInterval = MinIntervalBetweenRequest;
        }

        internal override Address GetAddress(double lat, double lon)
        {
            var parameters = new Parameters();
            // Invariant culture keeps a dot as the decimal mark, so 55.75 stays "55.75" under any
            // system culture.
            parameters.Add("lat", lat.ToString(CultureInfo.InvariantCulture));
            parameters.Add("lon", lon.ToString(CultureInfo.InvariantCulture));
            parameters.Add("format", "json");

            // An empty code sends no language; a null one throws here and is reported as
            // LibraryException.
            if (TwoLetterIsoLanguageName.Length > 0)
                parameters.Add("accept-language", TwoLetterIsoLanguageName);
            
            var urlBuilder = GetApiUrl((ConfigurationManager.AppSettings["OpenStreetMapUrl"] ?? "http://nominatim.openstreetmap.org") + "/reverse", parameters);
            var answer = GetJson(urlBuilder);
            return OpenStreetMapAddress.Parse(answer);
        }

        internal override GeoPoint GetGeoPoint(
            string country,
            string state,
            string county,
            string city,
            string street,
            string house,
            string postalCode)
        {
            var parameters = new Parameters();
            parameters.Add("country", country);
            parameters.Add("state", state);
            parameters.Add("county", county);
            parameters.Add("city", city);
            // House comes first: house "10" and street "Main St" give "10 Main St". With both null
            // the value is a single space, which is still sent.
            parameters.Add("street", $"{house} {street}");
            parameters.Add("postalCode", postalCode);
            parameters.Add("format", "json");
            
            // After this wait the interval has passed, so GetJson normally finds nothing left to
            // wait for.
            if (LastInvokeTime != null)
            {
                var timeSinceLastInvoke = DateTimeOffset.Now - LastInvokeTime.Value;

                if (timeSinceLastInvoke.TotalMilliseconds < MinInterval)
                    Thread.Sleep(MinInterval - (int)timeSinceLastInvoke.TotalMilliseconds);
            }
            var urlBuilder = GetApiUrl((ConfigurationManager.AppSettings["OpenStreetMapUrl"] ?? "http://nominatim.openstreetmap.org") + "/search", parameters);
            var answer = GetJson(urlBuilder);

            LastInvokeTime = DateTimeOffset.Now;
            return OpenStreetMapPoint.Parse(answer);
        }
    }
}
