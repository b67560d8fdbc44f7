/*
 * A string-to-string dictionary that can copy a string map or convert an object map.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class LocalizedConfig : Dictionary<string, string>
    {
        public LocalizedConfig()
        {
        }

        public LocalizedConfig(IDictionary<string, string> dic) : base(dic)
        { }


        /// <summary>
        /// Null input yields an empty map. Each value becomes its ToString text, so 5 becomes "5",
        /// and null values stay null.
        /// </summary>
        public LocalizedConfig(IDictionary<string, object> dic)
        {
            if (dic == null)
            {
                return;
            }

            foreach (KeyValuePair<string, object> pair in dic)
            {
                this[pair.Key] = pair.Value?.ToString();
            }
        }
    }
}
