/*
 * A list of strings that can be built from another list or from comma-separated text, and that
 * yields each entry as a trimmed key/value pair.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[TypeConverter(typeof(StringConverter))]
public class StringValuesCollection : List<string>
{
    #region Constructors (3) 

    public StringValuesCollection() : base()
    {
    }

    public StringValuesCollection(IList<string> list)
    {
        AddRange(list);
    }

    /// <summary>
    /// Splits on commas and trims each part, keeping empty entries: "a, b,,c" gives "a", "b", ""
    /// and "c".
    /// </summary>
    public StringValuesCollection(string csvList)
    {
        foreach (var item in csvList.Split(','))
        {
            Add(item.Trim());
        }
    }

    #endregion Constructors (3) 

    #region Methods (2) 

    // Public Methods (2) 

    public IEnumerable<KeyValuePair<string, string>> GetKeyValuePairs()
    {
        foreach (var item in this)
        {
            var tmpStr = item.Trim();
            yield return new KeyValuePair<string, string>(tmpStr, tmpStr);
        }
    }

    public override string ToString()
    {
        return "Total Values: " + this.Count;
    }

    #endregion Methods (2) 
}
