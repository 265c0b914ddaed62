/*
 * Builds a GeoPoint from an OpenStreetMap search reply, which is a JSON array of matches; only the
 * first match is used. Parse turns an empty array into null.
 */
using System;
using System.Globalization;
using System.Linq;
using GeoApiLibrary.API;
using Newtonsoft.Json.Linq;

namespace GeoApiLibrary.OpenStreetMap
{
    public class OpenStreetMapPoint : GeoPoint
    {
        public static GeoPoint Parse(string answer)
        {
            try
            {
                return new OpenStreetMapPoint(answer);
            }
            catch (EntryNotFoundException)
            {
                return null;
            }
        }

        public OpenStreetMapPoint(string answer)
        {
            var successfullyParsed = false;

            if (String.IsNullOrWhiteSpace(answer))
            {
                // если по каким-то причинам пришел хлам - эксепшен
                throw new ApiException("Unkown error");
            }

            var root = JArray.Parse(answer);

            var error = (string)root.SelectToken("error");
            if (!String.IsNullOrWhiteSpace(error))
            {
                throw new ApiException(error);
            }

            this.Json = answer;
            // A non-empty array counts as parsed even if the first match lacks lat or lon; in that
            // case Lat and Long stay 0.
            if (root.Any())
            {
                successfullyParsed = true;

                var rootObject = root.First();
                var lat = (string)rootObject.SelectToken("lat");
                var lon = (string)rootObject.SelectToken("lon");
                if ((lat != null) && (lon != null))
                {
                    // The coordinates are parsed as float under invariant culture, which expects a
                    // dot as the decimal mark, then widened to double.
                    this.Lat = float.Parse(lat, CultureInfo.InvariantCulture);
                    this.Long = float.Parse(lon, CultureInfo.InvariantCulture);

                }
            }

            if (!successfullyParsed) // т.е. не разобрали ответ
            {
                throw new EntryNotFoundException();
            }
        }
    }
}
