// Stand-in for the Nominatim (/reverse, /search) and Yandex (/1.x/) geocoder HTTP services, answering from a small place table.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GeoServer
{
    public static class Server
    {
        // house, road, city, county, state, country, country code, postcode, lat, lon
        static readonly string[][] Places =
        {
            new[] { "10", "Tverskaya Street", "Moscow", "Tverskoy District", "Moscow", "Russia", "ru", "125009", "55.7606", "37.6094" },
            new[] { "2", "Nevsky Prospect", "Saint Petersburg", "", "Saint Petersburg", "Russia", "ru", "191186", "59.9362", "30.3152" },
            new[] { "221B", "Baker Street", "London", "", "England", "United Kingdom", "gb", "NW1 6XE", "51.5238", "-0.1586" },
            new[] { "1600", "Pennsylvania Avenue NW", "Washington", "", "District of Columbia", "United States", "us", "20500", "38.8977", "-77.0365" }
        };
        const double MaxDistanceKm = 50;

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:18090/";
            Start(prefix);
            Console.WriteLine("Geo stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext context)
        {
            var q = context.Request.QueryString;
            var path = context.Request.Url.AbsolutePath;
            var status = 200;
            JToken body;
            double lat, lon;
            if (path.EndsWith("/reverse"))
            {
                if (!Coordinates(q["lat"], q["lon"], out lat, out lon)) { status = 400; body = new JObject { ["error"] = "Invalid coordinates" }; }
                else
                {
                    var p = Nearest(lat, lon);
                    body = p == null ? new JObject { ["error"] = "Unable to geocode" } : new JObject
                    {
                        ["lat"] = p[8], ["lon"] = p[9], ["display_name"] = Display(p),
                        ["address"] = new JObject { ["house_number"] = p[0], ["road"] = p[1], ["city"] = p[2], ["county"] = p[3],
                            ["state"] = p[4], ["country"] = p[5], ["country_code"] = p[6], ["postcode"] = p[7] }
                    };
                }
            }
            else if (path.EndsWith("/search"))
            {
                Func<string, string, bool> match = (name, value) => string.IsNullOrWhiteSpace(q[name]) || q[name].Trim().Equals(value, StringComparison.OrdinalIgnoreCase);
                body = new JArray(Places.Where(p => (match("street", (p[0] + " " + p[1]).Trim()) || match("street", p[1])) && match("city", p[2])
                        && match("county", p[3]) && match("state", p[4]) && match("country", p[5]) && match("postalCode", p[7]))
                    .Select(p => new JObject { ["lat"] = p[8], ["lon"] = p[9], ["display_name"] = Display(p) }));
            }
            else if (path.EndsWith("/1.x/"))
            {
                var geocode = q["geocode"] ?? "";
                var parts = geocode.Split(',');
                string[][] found;
                if (parts.Length == 2 && parts.All(s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out lat)))
                    found = Coordinates(parts[1], parts[0], out lat, out lon) ? new[] { Nearest(lat, lon) }.Where(p => p != null).ToArray() : null;
                else
                {
                    var words = geocode.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    found = words.Length == 0 ? null : Places.Where(p => words.All(w => p.Take(6).SelectMany(f => f.Split(' '))
                        .Contains(w, StringComparer.OrdinalIgnoreCase))).ToArray();
                }
                int results;
                if (found == null) { status = 400; body = new JObject { ["statusCode"] = 400, ["error"] = "Bad Request", ["message"] = "Invalid geocode" }; }
                else body = new JObject { ["response"] = new JObject { ["GeoObjectCollection"] = new JObject { ["featureMember"] =
                    new JArray(found.Take(int.TryParse(q["results"], out results) ? results : 10).Select(YandexMember)) } } };
            }
            else { status = 404; body = new JObject { ["error"] = "Not found" }; }

            var bytes = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JObject YandexMember(string[] p)
        {
            var country = new JObject { ["CountryNameCode"] = p[6].ToUpperInvariant(), ["CountryName"] = p[5] };
            var node = country;
            foreach (var level in new[] { new[] { "AdministrativeArea", "AdministrativeAreaName", p[4] }, new[] { "SubAdministrativeArea", "SubAdministrativeAreaName", p[3] },
                new[] { "Locality", "LocalityName", p[2] }, new[] { "Thoroughfare", "ThoroughfareName", p[1] }, new[] { "Premise", "PremiseNumber", p[0] } })
            {
                if (level[2] == "") continue;
                var child = new JObject { [level[1]] = level[2] };
                node[level[0]] = child;
                node = child;
            }
            return new JObject { ["GeoObject"] = new JObject
            {
                ["metaDataProperty"] = new JObject { ["GeocoderMetaData"] = new JObject { ["kind"] = "house", ["text"] = Display(p), ["AddressDetails"] = new JObject { ["Country"] = country } } },
                ["Point"] = new JObject { ["pos"] = p[9] + " " + p[8] }
            } };
        }

        static bool Coordinates(string latText, string lonText, out double lat, out double lon)
        {
            lon = 0;
            return double.TryParse(latText, NumberStyles.Float, CultureInfo.InvariantCulture, out lat) && Math.Abs(lat) <= 90
                && double.TryParse(lonText, NumberStyles.Float, CultureInfo.InvariantCulture, out lon) && Math.Abs(lon) <= 180;
        }

        // Nearest place within MaxDistanceKm, or null.
        static string[] Nearest(double lat, double lon)
        {
            return Places.Select(p => new { p, d = Distance(lat, lon, Num(p[8]), Num(p[9])) })
                .Where(x => x.d <= MaxDistanceKm).OrderBy(x => x.d).Select(x => x.p).FirstOrDefault();
        }

        static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            var dx = (lon1 - lon2) * Math.Cos((lat1 + lat2) / 2 * Math.PI / 180) * 111.32;
            return Math.Sqrt(dx * dx + (lat1 - lat2) * (lat1 - lat2) * 110.57 * 110.57);
        }

        static double Num(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        static string Display(string[] p)
        {
            return string.Join(", ", new[] { (p[0] + " " + p[1]).Trim(), p[2], p[3], p[4], p[5] }.Where(s => s != ""));
        }
    }
}
