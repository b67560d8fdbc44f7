using System;

using System.Collections.Generic;


using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Unlike the other lists, these members select where fields are shown.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentVisibility : int

    {
        /// <summary>
        /// The first five members share their text with ElementVisibility. Only member 4 differs:
        /// DocumentToolTip here, ElementToolTip there.
        /// </summary>
        [EnumMember(Value = "NewClassification")]
        NewClassification = 1,

        [EnumMember(Value = "EditClassification")]
        EditClassification = 2,

        [EnumMember(Value = "Properties")]
        Properties = 3,

        [EnumMember(Value = "DocumentToolTip")]
        DocumentToolTip = 4,

        [EnumMember(Value = "SearchResult")]
        SearchResult = 5,

        /// <summary>
        /// This flag controls if a Document column will be present also in the VersionGrid. It is independent from the DocumentGrid mode.
        /// </summary>
        [EnumMember(Value = "VersionGrid")]
        VersionGrid = 6,

        /// <summary>
        /// This mode controls if the list is displayed as a Document- or Version-List.
        /// </summary>
        [EnumMember(Value= "DocumentGrid")]
        DocumentGrid = 7,

        /// <summary>
        /// This mode selects all fields except Text4 to Text6, Number4 to Number6 and the IconColumn.
        /// </summary>
        [EnumMember(Value = "Default")]
        Default = 8

    }

}
