/*
 * Shared base for geocoders. Its public entry points wrap the abstract lookups supplied by
 * subclasses and turn thrown exceptions into an ApiResult code plus a message instead of letting
 * them escape. The shorter GetGeoCode overloads fill absent fields with null and forward to the
 * full overload, which calls GetGeoPoint; ReverceGeoCode calls GetAddress. Subclasses build
 * request URLs with GetApiUrl and fetch text with GetJson. GetJson throttles calls using
 * LastInvokeTime and the MinInterval a subclass sets, so one instance spaces out its own requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using GeoApiLibrary.Network;

namespace GeoApiLibrary.API
{
    /// <summary>
    /// Общий базовый класс для всех библиотек nuget
    /// </summary>
    public abstract class BaseGeoCoder : IGeocoder
    {
        /// <summary>
        /// Language code passed in by the constructor; subclasses decide how to send it.
        /// </summary>
        protected string TwoLetterIsoLanguageName;
        /// <summary>
        /// Time the last GetJson call completed; it is null until the first call, so the first
        /// request never waits.
        /// </summary>
        protected DateTimeOffset? LastInvokeTime;
        /// <summary>
        /// Minimum number of milliseconds between requests; it stays 0, meaning no wait, unless a
        /// subclass assigns it.
        /// </summary>
        protected int MinInterval;

        protected BaseGeoCoder(string twoLetterIsoLanguageName = "en")
        {
            TwoLetterIsoLanguageName = twoLetterIsoLanguageName;
        }

        /// <summary>
        /// Get address by GPS data
        /// </summary>    
        public Address ReverceGeoCode(double lat, double lon, out ApiResult errorCode, out string errorString)
        {
            // Catch order matters: the two library exceptions are matched before the general
            // Exception, so network and API failures keep their own codes. A null return with
            // Success means GetAddress itself returned null.
            Address result = null;
            var error = ApiResult.Success;
            string errorDesc = null;

            try
            {
                result = GetAddress(lat, lon);
            }
            catch (NetworkException networkException)
            {
                error = ApiResult.NetworkError;
                errorDesc = networkException.Message;
            }
            catch (ApiException apiException)
            {
                error = ApiResult.ApiError;
                errorDesc = apiException.Message;
            }
            catch (Exception exception)
            {
                error = ApiResult.LibraryException;
                errorDesc = exception.Message;
            }
            finally
            {
                // Assigning in finally sets both out parameters on every path, including after a
                // catch.
                errorCode = error;
                errorString = errorDesc;
            }

            return result;
        }

        internal abstract Address GetAddress(double lat, double lon);

        /// <summary>
        /// Get GPS data by address (city is required; rest is optional).
        /// passing null or empty string as parameter means "no data"/
        /// </summary>   
        public GeoPoint GetGeoCode(
            string city,
            out ApiResult errorCode,
            out string errorString)
        {
            return GetGeoCode(null, null, null, city, null, null, null, out errorCode, out errorString);
        }

        public GeoPoint GetGeoCode(
            string country,
            string city,
            out ApiResult errorCode,
            out string errorString)
        {
            return GetGeoCode(country, null, null, city, null, null, null, out errorCode, out errorString);
        }

        public GeoPoint GetGeoCode(
            string country,
            string state,
            string city,
            out ApiResult errorCode,
            out string errorString)
        {
            return GetGeoCode(country, state, null, city, null, null, null, out errorCode, out errorString);
        }

        public GeoPoint GetGeoCode(
            string country,
            string city,
            string street,
            string house,
            out ApiResult errorCode,
            out string errorString)
        {
            return GetGeoCode(country, null, null, city, street, house, null, out errorCode, out errorString);
        }

        public GeoPoint GetGeoCode(
            string country,
            string state,
            string county,
            string city,
            string street,
            string house,
            string postalCode,
            out ApiResult errorCode,
            out string errorString)
        {
            GeoPoint result = null;
            var error = ApiResult.Success;
            string errorDesc = null;

            try
            {
                // Errors are mapped exactly as in ReverceGeoCode.
                result = GetGeoPoint(country, state, county, city, street, house, postalCode);
            }
            catch (NetworkException networkException)
            {
                error = ApiResult.NetworkError;
                errorDesc = networkException.Message;
            }
            catch (ApiException apiException)
            {
                error = ApiResult.ApiError;
                errorDesc = apiException.Message;
            }
            catch (Exception exception)
            {
                error = ApiResult.LibraryException;
                errorDesc = exception.Message;
            }
            finally
            {
                errorCode = error;
                errorString = errorDesc;
            }
            return result;
        }

        internal abstract GeoPoint GetGeoPoint(
              string country,
              string state,
              string county,
              string city,
              string street,
              string house,
              string postalCode);


        /// <summary>
        /// Appends each pair as key=value&amp; after "url?", then drops the last character: url
        /// "x/search" with {format=json, city=Oslo} gives "x/search?format=json&amp;city=Oslo".
        /// With no pairs the dropped character is the '?', giving just "x/search".
        /// </summary>
        internal string GetApiUrl(string url, IDictionary<string, string> values)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("{0}?", url);

            foreach(var parameter in values)
            {
                builder.AppendFormat("{0}={1}&", parameter.Key, parameter.Value);
            }

            // в конце будет оставлен лишний символ '&'. Здесь мы его удаляем
            builder.Remove(builder.Length - 1, 1);

            return builder.ToString();
        }

        public string GetJson(string url)
        {
            // Waits out the rest of MinInterval: with MinInterval 1001 and 300 ms since the last
            // call, it sleeps 701 ms.
            if (LastInvokeTime != null)
            {
                var timeSinceLastInvoke = DateTimeOffset.Now - LastInvokeTime.Value;

                if (timeSinceLastInvoke.TotalMilliseconds < MinInterval)
                    Thread.Sleep(MinInterval - (int)timeSinceLastInvoke.TotalMilliseconds);
            }

            // The text after the first '?' is sent as the POST data while the full URL is also
            // passed; a URL without '?' sends empty data.
            var i = url.IndexOf('?');
            var data = (i < 0) ? String.Empty : url.Substring(i + 1);

            var ret = NetworkCall.PostCall(url, data).Response;

            // Updated only after PostCall returns, so a call that throws does not reset the wait.
            LastInvokeTime = DateTimeOffset.Now;
            return ret;
        }
    }
}
