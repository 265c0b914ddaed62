/*
 * Builds an Address from an OpenStreetMap reverse-lookup JSON reply. Parse turns the not-found
 * case into null, while other failures propagate as exceptions to ReverceGeoCode. The constructor
 * checks for an "error" field before copying fields from the "address" object.
 */
using System;
using GeoApiLibrary.API;
using Newtonsoft.Json.Linq;

namespace GeoApiLibrary.OpenStreetMap
{
    class OpenStreetMapAddress : Address
    {
        /// <summary>
        /// EntryNotFoundException is thrown for "Unable to geocode" and for replies without an
        /// "address" object. ApiException and JSON parse errors are not caught here.
        /// </summary>
        public static Address Parse(string answer)
        {
            try
            {
                return new OpenStreetMapAddress(answer);
            }
            catch (EntryNotFoundException)
            {
                return null;
            }
        }

        public OpenStreetMapAddress(string answer)
        {
            var successfullyParsed = false;

            if (String.IsNullOrWhiteSpace(answer))
            {
                // если по каким-то причинам пришел хлам - эксепшен
                throw new ApiException("Unkown error");
            }

            var root = JObject.Parse(answer);

            // Any other non-blank error text becomes the ApiException message, which is reported
            // as ApiError.
            var error = (string)root.SelectToken("error");
            if (!String.IsNullOrWhiteSpace(error))
            {
                if (error == "Unable to geocode") // не найдена запись по данным координатам
                {
                    throw new EntryNotFoundException();
                }

                throw new ApiException(error);
            }

            // The reply counts as parsed exactly when this object exists; missing fields inside it
            // just stay null.
            var address = root["address"];
            if (address != null)
            {
                successfullyParsed = true;

                this.Json = answer;
                this.DisplayAddress = (string)root.SelectToken("display_name");
                this.ZipPostalCode = (string)address.SelectToken("postcode");
                this.CountryCode = (string)address.SelectToken("country_code");
                this.Country = (string)address.SelectToken("country");
                this.State = (string)address.SelectToken("state");
                // state_district goes to StateProvince, which GetStateProvince uses only when
                // state is blank.
                this.StateProvince = (string)address.SelectToken("state_district");
                this.County = (string)address.SelectToken("county");

                // Есть пара городов, где "city" определен, но лежит внутри "town" или "village"
                this.City = (string)address.SelectToken("city");
                // City falls back to "town". Village stays separate, and GetCity uses it only when
                // both are blank.
                if (String.IsNullOrEmpty(City))
                {
                    this.City = (string)address.SelectToken("town");
                }

                this.Village = (string)address.SelectToken("village");
                this.Road = (string)address.SelectToken("road");
                this.House = (string)address.SelectToken("house_number");
            }

            if (!successfullyParsed) // т.е. не разобрали ответ
            {
                throw new EntryNotFoundException();
            }
        }
    }
}
