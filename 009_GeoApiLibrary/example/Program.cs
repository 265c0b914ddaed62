using System;
using GeoApiLibrary.API;

namespace GeoApiExample
{
    class Program
    {
        static void Main()
        {
            foreach (var type in new[] { GeoServiceType.OpenStreetMap, GeoServiceType.Yandex })
            {
                var geocoder = GeoService.GetGeocoder(type);
                ApiResult code;
                string error;
                var address = geocoder.ReverceGeoCode(55.76, 37.61, out code, out error);
                Console.WriteLine("{0} reverse 55.76,37.61: {1} {2}", type, code, address == null ? error : address.GetFullAddress());
                var point = geocoder.GetGeoCode("United Kingdom", "London", "Baker Street", "221B", out code, out error);
                Console.WriteLine("{0} geocode 221B Baker Street, London: {1} {2}", type, code, point == null ? error : point.Lat + "," + point.Long);
            }
        }
    }
}
