/*
 * Names the element columns a caller can pick. Each member has a fixed integer and, through the
 * StringEnumConverter attribute, is serialized in JSON as its EnumMember text, which equals the C#
 * name in every case. Numbering starts at 1, so the default value 0 matches no member, not even
 * NotSet.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Renaming a member in C# leaves its JSON text unchanged because the converter reads the
    /// EnumMember value. Editing that value changes both the JSON text written and the text
    /// accepted when reading.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ElementField : int

    {

        // do not change enum values as these are persisted and loaded by various modules

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        /// <summary>
        /// Id is 2 here as in DocumentField, but the later blocks start lower, so casting through
        /// the integer picks a different member: DocumentField.Text1 (22) becomes
        /// ElementField.Text7.
        /// </summary>
        [EnumMember(Value = "Id")]
        Id = 2,

        [EnumMember(Value = "SiteId")]
        SiteId = 3,

        [EnumMember(Value = "ImportName")]
        ImportName = 4,

        [EnumMember(Value = "Deleted")]
        Deleted = 5,

        [EnumMember(Value = "WebDavName")]
        WebDavName = 6,

        [EnumMember(Value = "ElementType")]
        ElementType = 7,

        [EnumMember(Value = "CreatorId")]
        CreatorId = 8,

        [EnumMember(Value = "CreationDate")]
        CreationDate = 9,

        [EnumMember(Value = "ModifiedDate")]
        ModifiedDate = 10,

        [EnumMember(Value = "Description")]
        Description = 11,

        [EnumMember(Value = "ParentId")]
        ParentId = 12,

        [EnumMember(Value = "ShareId")]
        ShareId = 13,

        [EnumMember(Value = "ImageEID")]
        ImageEID = 14,

        [EnumMember(Value = "FormatId")]
        FormatId = 15,

        /// <summary>
        /// The numbered fields form consecutive blocks: Text1 to Text15 are 16 to 30, Number1 to
        /// Number15 are 31 to 45, and Date1 to Date10 are 46 to 55. For example, Number3 is 31 + 2
        /// = 33.
        /// </summary>
        [EnumMember(Value = "Text1")]
        Text1 = 16,

        [EnumMember(Value = "Text2")]
        Text2 = 17,

        [EnumMember(Value = "Text3")]
        Text3 = 18,

        [EnumMember(Value = "Text4")]
        Text4 = 19,

        [EnumMember(Value = "Text5")]
        Text5 = 20,

        [EnumMember(Value = "Text6")]
        Text6 = 21,

        [EnumMember(Value = "Text7")]
        Text7 = 22,

        [EnumMember(Value = "Text8")]
        Text8 = 23,

        [EnumMember(Value = "Text9")]
        Text9 = 24,

        [EnumMember(Value = "Text10")]
        Text10 = 25,

        [EnumMember(Value = "Text11")]
        Text11 = 26,

        [EnumMember(Value = "Text12")]
        Text12 = 27,

        [EnumMember(Value = "Text13")]
        Text13 = 28,

        [EnumMember(Value = "Text14")]
        Text14 = 29,

        [EnumMember(Value = "Text15")]
        Text15 = 30,

        [EnumMember(Value = "Number1")]
        Number1 = 31,

        [EnumMember(Value = "Number2")]
        Number2 = 32,

        [EnumMember(Value = "Number3")]
        Number3 = 33,

        [EnumMember(Value = "Number4")]
        Number4 = 34,

        [EnumMember(Value = "Number5")]
        Number5 = 35,

        [EnumMember(Value = "Number6")]
        Number6 = 36,

        [EnumMember(Value = "Number7")]
        Number7 = 37,

        [EnumMember(Value = "Number8")]
        Number8 = 38,

        [EnumMember(Value = "Number9")]
        Number9 = 39,

        [EnumMember(Value = "Number10")]
        Number10 = 40,

        [EnumMember(Value = "Number11")]
        Number11 = 41,

        [EnumMember(Value = "Number12")]
        Number12 = 42,

        [EnumMember(Value = "Number13")]
        Number13 = 43,

        [EnumMember(Value = "Number14")]
        Number14 = 44,

        [EnumMember(Value = "Number15")]
        Number15 = 45,

        [EnumMember(Value = "Date1")]
        Date1 = 46,

        [EnumMember(Value = "Date2")]
        Date2 = 47,

        [EnumMember(Value = "Date3")]
        Date3 = 48,

        [EnumMember(Value = "Date4")]
        Date4 = 49,

        [EnumMember(Value = "Date5")]
        Date5 = 50,

        [EnumMember(Value = "Date6")]
        Date6 = 51,

        [EnumMember(Value = "Date7")]
        Date7 = 52,

        [EnumMember(Value = "Date8")]
        Date8 = 53,

        [EnumMember(Value = "Date9")]
        Date9 = 54,

        [EnumMember(Value = "Date10")]
        Date10 = 55,

        /// <summary>
        /// From IconOverlay on, members follow Date10, running from 56 up to CustomStatus at 65. A
        /// member appended at the end would take 66 and leave every existing number in place.
        /// </summary>
        [EnumMember(Value = "IconOverlay")]
        IconOverlay = 56,

        [EnumMember(Value = "ItemUri")]
        ItemUri = 57,

        [EnumMember(Value = "Image")]
        Image = 58,

        [EnumMember(Value = "ImagePath")]
        ImagePath = 59,

        [EnumMember(Value = "CreatorName")]
        CreatorName = 60,

        [EnumMember(Value = "ModifiedId")]
        ModifiedId = 61,

        [EnumMember(Value = "ModifiedName")]
        ModifiedName = 62,

        [EnumMember(Value = "ParentWebDavName")]
        ParentWebDavName = 63,

        [EnumMember(Value = "ItemStatus")]
        ItemStatus = 64,
                
        [EnumMember(Value = "CustomStatus")]
        CustomStatus = 65
    }

}
