/*
 * Turns a Yandex geocoder JSON answer into an Address by walking from the response root to the
 * first GeoObject and reading its address details. The static Parse runs the constructor and turns
 * a "nothing found" outcome into null, while error answers still surface as ApiException. Once the
 * country fields are set, a fixed queue of token associations drives a descent through nested
 * address levels. Each level's name is copied into a matching Address property by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using GeoApiLibrary.API;
using Newtonsoft.Json.Linq;

namespace GeoApiLibrary.Yandex
{
    class YandexAddress : Address
    {
        /// <summary>
        /// Order matters, because each entry is looked up under the node found for the previous
        /// one, from region down to house number. Each third string must name a public property of
        /// the runtime type, since it is resolved with GetProperty. The constructor empties the
        /// queue, so each instance's copy is walked only once.
        /// </summary>
        readonly Queue<YandexAnswerAssosiation> _tokenOrderedPostion = new Queue<YandexAnswerAssosiation>(
            new List<YandexAnswerAssosiation>
                {
                    new YandexAnswerAssosiation("AdministrativeArea", "AdministrativeAreaName", "State"),
                    new YandexAnswerAssosiation("SubAdministrativeArea", "SubAdministrativeAreaName", "StateProvince"),
                    new YandexAnswerAssosiation("Locality", "LocalityName", "City"),
                    new YandexAnswerAssosiation("Thoroughfare", "ThoroughfareName", "Road"),
                    new YandexAnswerAssosiation("Premise", "PremiseNumber", "House")
                });

        /// <summary>
        /// Returns null only when the answer holds no country entry on the expected path. Blank
        /// input, an "error" field and malformed JSON still throw.
        /// </summary>
        public static Address Parse(string answer)
        {
            try
            {
                return new YandexAddress(answer);
            }
            catch (EntryNotFoundException)
            {
                return null;
            }
        }

        public YandexAddress(string answer)
        {
            var isParsed = false;
            // A blank answer raises ApiException rather than EntryNotFoundException, so Parse lets
            // it through instead of returning null.
            if(string.IsNullOrWhiteSpace(answer))throw new ApiException("Unkown error");
            var obj = JObject.Parse(answer);
            // A non-blank top-level "error" value becomes the exception message.
            var errorString = (string)obj.SelectToken("error");
            if (!string.IsNullOrWhiteSpace(errorString)) throw new ApiException(errorString);

            Json = answer;
            var responseNode = obj["response"];
            if (responseNode != null)
            {
                var geoObjectCollectionNode = responseNode.SelectToken("GeoObjectCollection");
                if (geoObjectCollectionNode != null)
                {
                    var featureMembers = geoObjectCollectionNode.SelectToken("featureMember");
                    var arr = featureMembers as JArray;
                    // Only the first feature member is read, which matches the single result the
                    // geocoder requests.
                    if (arr != null && arr.Any())
                    {
                        var geoObject = featureMembers.First.SelectToken("GeoObject");
                        if (geoObject != null)
                        {
                            var metaDataProperty = geoObject.SelectToken("metaDataProperty");
                            if (metaDataProperty != null)
                            {
                                var geocoderMetaData = metaDataProperty.SelectToken("GeocoderMetaData");
                                if (geocoderMetaData != null)
                                {
                                    var kind = geocoderMetaData.SelectToken("kind");
                                    if (kind != null )
                                    {
                                        var addressDetails = geocoderMetaData.SelectToken("AddressDetails");
                                        if ( addressDetails != null)
                                        {
                                            var country = addressDetails.SelectToken("Country");
                                            if (country != null)
                                            {
                                                Json = answer;
                                                DisplayAddress = (string)geocoderMetaData.SelectToken("text");
                                                CountryCode = (string)country.SelectToken("CountryNameCode");
                                                Country = (string)country.SelectToken("CountryName");
                                                // Reaching the Country node is the sole success
                                                // condition; every deeper level is optional.
                                                isParsed = true;
                                                var node = country;
                                                // The walk descends only through levels that exist.
                                                // A missing token leaves node unchanged, so the next
                                                // token is searched under the same parent. For
                                                // example, with no SubAdministrativeArea, Locality
                                                // is looked up directly under AdministrativeArea.
                                                while (_tokenOrderedPostion.Any())
                                                {
                                                    var currentToken = _tokenOrderedPostion.Dequeue();
                                                    var localNode = node.SelectToken(currentToken.TokenName);
                                                    if (localNode != null)
                                                    {
                                                        var value = (string)localNode.SelectToken(currentToken.TokenProperty);
                                                        // For example, ThoroughfareName goes into Road. A
                                                        // level token that lacks its name field sets that
                                                        // property to null.
                                                        GetType().GetProperty(currentToken.AddressProperty).SetValue(this,value,null);
                                                        node = localNode;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                        
                                }
                            }
                        }
                    }
                }
            }
            // Any break in the path from response to Country ends here, and Parse converts this
            // into a null result.
            if (!isParsed) throw new EntryNotFoundException();
        }

        /// <summary>
        /// Maps one nesting level of the answer: the token to descend into, the field holding its
        /// value, and the Address property that receives it.
        /// </summary>
        private class YandexAnswerAssosiation
        {
            public YandexAnswerAssosiation(string token,string tokenProperty,string addressProperty)
            {
                TokenName = token;
                TokenProperty = tokenProperty;
                AddressProperty = addressProperty;
            }
            public string TokenName { get; private set; }
            public string TokenProperty { get; private set; }
            public string AddressProperty { get; private set; }
        }
    }
}
