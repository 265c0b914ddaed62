/*
 * Turns a Yandex geocoder JSON answer into a GeoPoint by following the same response path as
 * YandexAddress to the first GeoObject and reading its Point.pos string. Parse wraps the
 * constructor and returns null when no position is found, while error answers and unparsable
 * numbers still throw.
 */
using System.Globalization;
using System.Linq;
using GeoApiLibrary.API;
using Newtonsoft.Json.Linq;

namespace GeoApiLibrary.Yandex
{
    class YandexPoint : GeoPoint
    {
        /// <summary>
        /// Only EntryNotFoundException is caught here. An ApiException, a JSON parse error or a
        /// FormatException from float.Parse reaches the caller.
        /// </summary>
        public static GeoPoint Parse(string answer)
        {
            try
            {
                return new YandexPoint(answer);
            }
            catch (EntryNotFoundException)
            {
                return null;
            }
        }

        public YandexPoint(string answer)
        {
            var isParsed = false;
            // Blank input and a top-level error value are reported as ApiException, not as "not
            // found".
            if (string.IsNullOrWhiteSpace(answer)) throw new ApiException("Unkown error");
            var obj = JObject.Parse(answer);
            var errorString = (string)obj.SelectToken("error");
            if (!string.IsNullOrWhiteSpace(errorString)) throw new ApiException(errorString);

            Json = answer;
            var responseNode = obj["response"];
            if (responseNode != null)
            {
                var geoObjectCollectionNode = responseNode.SelectToken("GeoObjectCollection");
                if (geoObjectCollectionNode != null)
                {
                    var featureMembers = geoObjectCollectionNode.SelectToken("featureMember");
                    var arr = featureMembers as JArray;
                    if (arr != null && arr.Any())
                    {
                        var geoObject = featureMembers.First.SelectToken("GeoObject");
                        if (geoObject != null)
                        {
                            var point = geoObject.SelectToken("Point");
                            if (point != null)
                            {
                                // pos holds two whitespace-separated numbers, longitude first.
                                var pos = (string) point.SelectToken("pos");
                                if (pos != null)
                                {
                                    var arr2 = pos.Split(new[] {' '}, System.StringSplitOptions.RemoveEmptyEntries);
                                    // The split drops repeated spaces, but any count other than
                                    // two parts leaves isParsed false.
                                    if (arr2.Count() == 2)
                                    {
                                        if (arr2[0]!=null && arr2[1]!=null)
                                        {
                                            // The second part is latitude and the first is
                                            // longitude, so "37.62 55.75" gives Lat 55.75 and Long
                                            // 37.62. Parsing as float keeps about seven
                                            // significant digits.
                                            Lat = float.Parse(arr2[1], CultureInfo.InvariantCulture);
                                            Long = float.Parse(arr2[0], CultureInfo.InvariantCulture);
                                            isParsed = true;    
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached whenever a node on the path is missing or pos is not exactly two parts;
            // Parse turns this into null.
            if (!isParsed) throw new EntryNotFoundException();
        }
    }
}
