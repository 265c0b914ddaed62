using System.Net;
using System.Text;
using GeoApiLibrary.API;

namespace GeoApiLibrary.Network
{
    public static class NetworkCall
    {
        private static readonly Cookies Cookies = new Cookies();

        /// <summary>
        /// Posts the form data to the url. An HTTP error reply is returned as the response for the
        /// parser to read; no reply at all throws NetworkException.
        /// </summary>
        public static NetworkCallResult PostCall(string url, string data)
        {
            var result = new NetworkCallResult(url, Cookies);
            var request = (HttpWebRequest)WebRequest.Create(result.RequestUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = Cookies.Container;
            HttpWebResponse response;
            try
            {
                var body = Encoding.UTF8.GetBytes(data);
                using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null) throw new NetworkException(e.Message, e);
            }
            using (response)
            {
                result.SaveResponse(response.ResponseUri, response.GetResponseStream(), Encoding.UTF8);
                result.SaveCookies(response.Cookies);
            }
            return result;
        }
    }
}
