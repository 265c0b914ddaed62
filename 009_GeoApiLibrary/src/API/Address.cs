/*
 * Holds one parsed reverse-geocoding result and derives display strings from it. Subclasses fill
 * the properties through their protected setters. The getters choose between overlapping fields,
 * preferring City over Village and State over StateProvince. GetFullAddress chains those getters
 * into one comma-separated line running from street to country.
 */
using System;
using System.Text;


namespace GeoApiLibrary.API
{
    public class Address
    {
        private const string StreetAddressSeparator = " "; // Разделитель компонентов адреса: типа улицы и номера дома
        private const string AddressSeparator = ", "; // Разделитель компонентов адреса: страны, области и пр.

        public string Json { get; protected set; } // Json с полным форматированным адресом
        public string DisplayAddress { get; protected set; } // Полный адрес (одной строкой)
        public string Country { get; protected set; }
        public string State { get; protected set; }
        public string StateProvince { get; protected set; }
        public string County { get; protected set; }
        public string City { get; protected set; }
        public string Village { get; protected set; }
        public string Road { get; protected set; }
        public string House { get; protected set; }
        public string ZipPostalCode { get; protected set; }
        public string CountryCode { get; protected set; }


        /// <summary>
        /// Получить улицу (и номер дома, если это необходимо)
        /// </summary>
        public string GetStreetAddress(bool bIncludeHouseNumber)
        {
            // With the house number included, house and road are joined by one space: House "12"
            // and Road "Main St" give "12 Main St". A blank house yields just the road, and false
            // returns Road unchanged even when House is set.
            return bIncludeHouseNumber ? $"{(String.IsNullOrWhiteSpace(House) ? String.Empty : House)}{(String.IsNullOrWhiteSpace(House) ? String.Empty : StreetAddressSeparator)}{Road}" : Road;
        }

        public string GetCity()
        {
            // Returns null when both City and Village are blank; whitespace-only values count as
            // blank.
            string ret = null;

            if (!String.IsNullOrWhiteSpace(City))
            {
                ret = City;
            }
            else if (!String.IsNullOrWhiteSpace(Village))
            {
                ret = Village;
            }

            return ret;
        }

        public string GetCounty()
        {
            return County;
        }

        public string GetStateProvince()
        {
            // State wins over StateProvince when both are set; the result is null when neither is.
            string ret = null;

            if (!String.IsNullOrWhiteSpace(State))
            {
                ret = State;
            }
            else if (!String.IsNullOrWhiteSpace(StateProvince))
            {
                ret = StateProvince;
            }

            return ret;
        }

        public string GetCountry()
        {
            return Country;
        }

        public string GetZipPostalCode()
        {
            return ZipPostalCode;
        }

        public string GetCountryCode()
        {
            return CountryCode;
        }

        public string GetFullAddress()
        {
            // Each non-blank part is followed by ", ": street "12 Main St", city "Springfield", no
            // county or state and country "Canada" give "12 Main St, Springfield, Canada".
            var sb = new StringBuilder();

            var streetAddress = GetStreetAddress(true);
            if (!String.IsNullOrWhiteSpace(streetAddress))
            {
                sb.AppendFormat("{0}{1}", streetAddress, AddressSeparator);
            }

            var city = GetCity();
            if (!String.IsNullOrWhiteSpace(city))
            {
                sb.AppendFormat("{0}{1}", city, AddressSeparator);
            }

            var county = GetCounty();
            if (!String.IsNullOrWhiteSpace(county))
            {
                sb.AppendFormat("{0}{1}", county, AddressSeparator);
            }

            var stateProvince = GetStateProvince();
            if (!String.IsNullOrWhiteSpace(stateProvince))
            {
                sb.AppendFormat("{0}{1}", stateProvince, AddressSeparator);
            }

            var country = GetCountry();
            if (!String.IsNullOrWhiteSpace(country))
            {
                // Country gets no trailing separator because it closes the string.
                sb.AppendFormat("{0}", country);
            }

            return sb.ToString();
        }
    }
}
