namespace GeoApiLibrary.API
{
    /// <summary>
    /// Интерфейс, использующийся для получения географических координат по адресу, а так же для получения адреса
    /// по широте и долготе.
    /// </summary>
    public interface IGeocoder
    {
        /// <summary>
        /// Метод, осуществляющий поиск адреса по координатам.
        /// </summary>
        /// <param name="lat">Широта</param>
        /// <param name="lon">Долгота</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса Address, при ошибке null</returns>
        Address ReverceGeoCode(double lat, double lon, out ApiResult errorCode, out string errorString);
        /// <summary>
        /// Метод, получающий координаты по адресу.
        /// </summary>
        /// <param name="city">Город</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса GeoPoint, при ошибке null</returns>
        GeoPoint GetGeoCode(string city, out ApiResult errorCode, out string errorString);

        /// <summary>
        /// Метод, получающий координаты по адресу.
        /// </summary>
        /// <param name="country">Страна</param>
        /// <param name="city">Город</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса GeoPoint, при ошибке null</returns>
        GeoPoint GetGeoCode(string country, string city, out ApiResult errorCode, out string errorString);

        /// <summary>
        /// Метод, получающий координаты по адресу.
        /// </summary>
        /// <param name="country">Страна</param>
        /// <param name="state">Штат/область</param>
        /// <param name="city">Город</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса GeoPoint, при ошибке null</returns>
        GeoPoint GetGeoCode(string country, string state, string city, out ApiResult errorCode, out string errorString);

        /// <summary>
        /// Метод, получающий координаты по адресу.
        /// </summary>
        /// <param name="country">Страна</param>
        /// <param name="city">Город</param>
        /// <param name="street">Улица</param>
        /// <param name="house">Номер дома</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса GeoPoint, при ошибке null</returns>
        GeoPoint GetGeoCode(string country, string city, string street, string house, out ApiResult errorCode, out string errorString);

        /// <summary>
        /// Метод, получающий координаты по адресу.
        /// </summary>
        /// <param name="country">Страна</param>
        /// <param name="state">Штат/область</param>
        /// <param name="county">Район</param>
        /// <param name="city">Город</param>
        /// <param name="street">Улица</param>
        /// <param name="house">Номер дома</param>
        /// <param name="postalCode">Почтовый код</param>
        /// <param name="errorCode">Код результата поиска.</param>
        /// <param name="errorString">При ошибке содержит информацию об ошибке.</param>
        /// <returns>При успешном поиске объект класса GeoPoint, при ошибке null</returns>
        GeoPoint GetGeoCode(string country, string state, string county, string city, string street, string house, string postalCode, out ApiResult errorCode, out string errorString);

    }
}
