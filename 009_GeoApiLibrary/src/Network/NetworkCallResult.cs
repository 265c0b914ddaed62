/*
 * Collects one network exchange: the request URL, a shared cookie store, the final response URL
 * and the response body read as text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GeoApiLibrary.Network
{
    public class NetworkCallResult
    {
        public Uri RequestUrl { get; private set; }
        public Cookies Cookies { get; private set; }
        public Uri ResponseUrl { get; set; }
        public string Response { get; private set; }

        public NetworkCallResult(string url, Cookies cookies)
        {
            // Throws for a string that is not a valid absolute URI.
            RequestUrl = new Uri(url);
            Cookies = cookies;
            Response = string.Empty;
        }

        public void SaveCookies(CookieCollection cookies)
        {
            // Uses ResponseUrl, so SaveResponse or the public setter must set it first.
            Cookies.AddFrom(ResponseUrl, cookies);
        }

        public void SaveResponse(Uri responseUrl, Stream stream, Encoding encoding)
        {
            ResponseUrl = responseUrl;
            using (var reader = new StreamReader(stream, encoding))
            {
                Response = reader.ReadToEnd();
            }
        }
    }
}
