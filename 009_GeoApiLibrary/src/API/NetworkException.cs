using System;

namespace GeoApiLibrary.API
{
    /// <summary>
    /// В этих исключениях рассказывается о том, что проблемы возникли с сетью, подключением к сети интернет, не нашло сервера или др.
    /// </summary>
    [Serializable]
    public class NetworkException : Exception
    {
        /// <summary>
        /// BaseGeoCoder reports this type as ApiResult.NetworkError, with its Message as the error
        /// text.
        /// </summary>
        public NetworkException()
        {
        }

        public NetworkException(string message) : base(message)
        {
        }

        public NetworkException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
