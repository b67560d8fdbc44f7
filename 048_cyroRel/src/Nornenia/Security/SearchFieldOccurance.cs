using System.Runtime.Serialization;

namespace Nornenia.Security
{
    /// <summary>How a rule parameter takes part in the search (same meaning as SearchOccurance).</summary>
    [DataContract]
    public enum SearchFieldOccurance
    {
        [EnumMember] NotSet = 0,
        [EnumMember] Must = 1,
        [EnumMember] Should = 2,
        [EnumMember] MustNot = 3,
    }
}
