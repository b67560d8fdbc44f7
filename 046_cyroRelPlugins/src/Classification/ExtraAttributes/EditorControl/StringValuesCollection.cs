/*
 * A list of strings that can be built empty, from another list or from comma-separated text, and
 * that can pair each entry with itself as key and value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [TypeConverter(typeof (StringConverter))]
    public class StringValuesCollection : List<string>
    {
        public StringValuesCollection()
        {
        }

        public StringValuesCollection(IList<string> list)
        {
            AddRange(list);
        }

        public StringValuesCollection(string csvList)
        {
            // For example, "a, b ,c" gives "a", "b" and "c"; an empty string gives one empty
            // entry, and null throws.
            foreach (string value in csvList.Split(','))
            {
                Add(value.Trim());
            }
        }

        public IEnumerable<KeyValuePair<string, string>> GetKeyValuePairs()
        {
            foreach (string value in this)
            {
                string val = value.Trim();
                // Key and value are the same trimmed text.
                yield return new KeyValuePair<string, string>(val, val);
            }
        }

        public override string ToString()
        {
            // For example, three entries print "Total Values: 3".
            return $"Total Values: {Count}";
        }
    }
}
