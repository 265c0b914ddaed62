/*
 * Tests the OpenStreetMap and Yandex geocoders against a local server started at Stub for each
 * test. Each call returns its status and message through the code and error fields, which every
 * test reuses. Address text, country code, missing levels and point coordinates are checked, along
 * with null results when nothing matches. API errors come back as ApiError, and calls with no
 * server running come back as NetworkError.
 */
using GeoApiLibrary.API;
using GeoServer;
using Xunit;

public class GeocoderTests
{
    /// <summary>
    /// Fixed loopback address and port of the server that Server.Start runs; the geocoders are
    /// expected to send their requests there.
    /// </summary>
    const string Stub = "http://127.0.0.1:18091/";
    /// <summary>
    /// Out targets shared by every call; each assertion reads the status of the call just before
    /// it.
    /// </summary>
    ApiResult code;
    string error;

    static IGeocoder Osm { get { return GeoService.GetGeocoder(GeoServiceType.OpenStreetMap); } }
    static IGeocoder Yandex { get { return GeoService.GetGeocoder(GeoServiceType.Yandex); } }

    [Fact]
    public void OpenStreetMapReverseGivesAddress()
    {
        using (Server.Start(Stub))
        {
            var address = Osm.ReverceGeoCode(55.76, 37.61, out code, out error);
            Assert.Equal(ApiResult.Success, code);
            Assert.Equal("10 Tverskaya Street, Moscow, Tverskoy District, Moscow, Russia", address.GetFullAddress());
            Assert.Equal("ru", address.GetCountryCode());
        }
    }

    [Fact]
    public void OpenStreetMapGeocodeGivesPoint()
    {
        using (Server.Start(Stub))
        {
            var point = Osm.GetGeoCode("United Kingdom", "London", "Baker Street", "221B", out code, out error);
            Assert.Equal(ApiResult.Success, code);
            // Coordinates are compared to 3 decimal places.
            Assert.Equal(51.5238, point.Lat, 3);
            Assert.Equal(-0.1586, point.Long, 3);
        }
    }

    [Fact]
    public void YandexReverseSkipsMissingLevels()
    {
        using (Server.Start(Stub))
        {
            var address = Yandex.ReverceGeoCode(59.93, 30.31, out code, out error);
            Assert.Equal(ApiResult.Success, code);
            Assert.Equal("2 Nevsky Prospect, Saint Petersburg, Saint Petersburg, Russia", address.GetFullAddress());
            // The Yandex reply has no state or province level: the full address leaves it out, and
            // the property stays null.
            Assert.Null(address.StateProvince);
        }
    }

    [Fact]
    public void YandexGeocodeReadsLongitudeFirst()
    {
        using (Server.Start(Stub))
        {
            // The test name says Yandex gives longitude first; the assertions check that the
            // values still land in Lat and Long the right way round.
            var point = Yandex.GetGeoCode("Russia", "Moscow", out code, out error);
            Assert.Equal(ApiResult.Success, code);
            Assert.Equal(55.7606, point.Lat, 3);
            Assert.Equal(37.6094, point.Long, 3);
        }
    }

    [Fact]
    public void NoMatchGivesNullWithSuccess()
    {
        using (Server.Start(Stub))
        {
            // No match is not an error: the result is null and the status is still Success.
            Assert.Null(Osm.ReverceGeoCode(0, 0, out code, out error));
            Assert.Equal(ApiResult.Success, code);
            Assert.Null(Osm.GetGeoCode("Atlantis", out code, out error));
            Assert.Equal(ApiResult.Success, code);
            Assert.Null(Yandex.ReverceGeoCode(0, 0, out code, out error));
            Assert.Equal(ApiResult.Success, code);
        }
    }

    [Fact]
    public void ErrorReplyGivesApiError()
    {
        using (Server.Start(Stub))
        {
            // A latitude of 100 is out of range. OpenStreetMap returns its error message, and both
            // services report ApiError.
            Assert.Null(Osm.ReverceGeoCode(100, 0, out code, out error));
            Assert.Equal(ApiResult.ApiError, code);
            Assert.Equal("Invalid coordinates", error);
            Assert.Null(Yandex.ReverceGeoCode(100, 0, out code, out error));
            Assert.Equal(ApiResult.ApiError, code);
        }
    }

    [Fact]
    public void NoServerGivesNetworkError()
    {
        // No server is started here, so the request cannot connect and the status is NetworkError.
        Assert.Null(Osm.ReverceGeoCode(55.76, 37.61, out code, out error));
        Assert.Equal(ApiResult.NetworkError, code);
    }
}
