using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>One choice of a stamp combo field: display name and stored value.</summary>
    [Serializable]
    public class LookupMap
    {
        public LookupMap()
        {
        }

        public LookupMap(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
