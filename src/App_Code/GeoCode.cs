/*
 * Asks Google's geocoding service about a country and postal code, optionally narrowed by an
 * address, and turns the JSON answer into one Address per result. CheckAddress only fetches the
 * raw body and GetAddressesFromResponse only parses it, so a caller passes the first one's string
 * to the second. Address fields are found by reflection from the component type names, so a field
 * gets filled only when its name equals a type name, except for "country".
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Google.Services
{
    // Google's geocoding API: looks up a zip code (and address) and reads the address components of the answer.
    public class GeoCode
    {
        /// <summary>
        /// The field names must stay spelled exactly like the geocoder's component types, because
        /// GetAddressesFromResponse finds them with GetField(type); renaming one silently leaves it
        /// null.
        /// </summary>
        public class Address
        {
            public string countrycode;
            public string postal_code;
            public string postal_town;
            public string locality;
            public string sublocality;
            public string administrative_area_level_2;
            public string administrative_area_level_3;
            public string administrative_area_level_4;
            public string administrative_area_level_5;
            public string post_box;
        }

        /// <summary>
        /// The URL comes from the GoogleGeoCodeUrl app setting, or the public endpoint if that
        /// setting is absent. Country and postal code go into one escaped components filter, for
        /// example "country:SE|postal_code:11122". A non-success status gives an empty string, not
        /// an exception.
        /// </summary>
        public static async Task<string> CheckAddress(string key, string countrycode, string zipcode, string address)
        {
            string URL = System.Configuration.ConfigurationManager.AppSettings["GoogleGeoCodeUrl"] ?? "https://maps.googleapis.com/maps/api/geocode/json";
            URL += "?key=" + Uri.EscapeDataString(key) + "&components=" + Uri.EscapeDataString("country:" + countrycode + "|postal_code:" + zipcode);
            if (!string.IsNullOrEmpty(address))
            {
                URL += "&address=" + Uri.EscapeDataString(address);
            }

            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(URL).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : "";
            }
        }

        /// <summary>
        /// A missing "results" array gives an empty list; each result becomes one Address, even one
        /// with no matching components.
        /// </summary>
        public static List<Address> GetAddressesFromResponse(string response)
        {
            List<Address> addresses = new List<Address>();
            foreach (JToken result in (JArray)JObject.Parse(response)["results"] ?? new JArray())
            {
                Address address = new Address();
                foreach (JToken component in result["address_components"])
                {
                    foreach (string type in component["types"].ToObject<string[]>())
                    {
                        // A component of types ["locality","political"] with long_name "Stockholm"
                        // sets locality to "Stockholm"; "political" has no field, so GetField
                        // returns null and it is skipped.
                        var field = typeof(Address).GetField(type == "country" ? "countrycode" : type);
                        // Only the first component of a type is kept; later ones with the same
                        // type do not overwrite it.
                        if (field != null && field.GetValue(address) == null)
                        {
                            // The country keeps its short_name, the two-letter code, and every
                            // other field keeps long_name.
                            field.SetValue(address, (type == "country" ? component["short_name"] : component["long_name"]).ToString());
                        }
                    }
                }
                addresses.Add(address);
            }
            return addresses;
        }
    }
}
