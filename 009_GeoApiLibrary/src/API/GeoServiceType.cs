namespace GeoApiLibrary.API
{
    /// <summary>
    /// Тип сервиса, формирующего ответ на запрос.
    /// </summary>
    public enum GeoServiceType
    {
        /// <summary>
        /// Service that produces the answer.
        /// </summary>
        OpenStreetMap,
        Yandex
    }
}
