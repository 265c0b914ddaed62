namespace GeoApiLibrary.API
{
    /// <summary>
    /// Результат API.
    /// </summary>
    public enum ApiResult
    {
        /// <summary>
        /// Успех.
        /// </summary>
        Success = 0,
        /// <summary>
        /// Ошибка сети.
        /// </summary>
        NetworkError = -1,
        /// <summary>
        /// Ошибка API.
        /// </summary>
        ApiError = -2,
        /// <summary>
        /// Ошибка библиотеки.
        /// </summary>
        LibraryException = -3
    }
}
