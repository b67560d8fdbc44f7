/*
 * Selects the element field set for a given view and is serialized in JSON as the EnumMember text,
 * which equals each member's name.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;

namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ElementVisibility : int

    {

        /// <summary>
        /// Values 1 to 5 carry the same names as in DocumentVisibility, but Default is 6 here and 8
        /// there, so only the first five keep their name when converted between the two enums by
        /// integer.
        /// </summary>
        [EnumMember(Value = "NewClassification")]
        NewClassification = 1,

        [EnumMember(Value = "EditClassification")]
        EditClassification = 2,

        [EnumMember(Value = "Properties")]
        Properties = 3,

        [EnumMember(Value = "ElementToolTip")]
        ElementToolTip = 4,

        [EnumMember(Value = "SearchResult")]
        SearchResult = 5,

        /// <summary>
        /// This flag selects all fields except IconOverlay, ItemUri, Image
        /// and ImagePath.
        /// </summary>
        [EnumMember(Value = "Default")]
        Default = 6

    }

}
