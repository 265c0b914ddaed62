using System;

namespace GeoApiLibrary.API
{
    /// <summary>
    /// В этих исключениях рассказывается о том, что что-то не так с тем, что мы отправили серверу
    /// </summary>
    [Serializable]
    public class ApiException : Exception
    {
        /// <summary>
        /// Message text meaning that no entry matched.
        /// </summary>
        public const string EntryNotFound = "Entry not found";

        public ApiException()
        {
        }

        public ApiException(string message)
            : base(message)
        {
        }

        public ApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
