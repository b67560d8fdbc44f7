/*
 * Names the document columns a caller can pick. Each member has a fixed integer and, through the
 * StringEnumConverter attribute, is written to JSON as its EnumMember text, which equals the C#
 * name, so JSON carries words such as "CreationDate" rather than numbers. Numbering starts at 1,
 * so the default value 0 of an unassigned DocumentField field or property matches no member, not
 * even NotSet.
 */
using System;



using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// The converter reads the EnumMember text, so renaming a member in C# leaves its JSON text
    /// unchanged. Editing a Value string, however, changes the text that is written and the text
    /// that incoming JSON must contain to map back to that member.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentField : int

    {
        // do not change enum values as these are persisted and loaded by various modules

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        /// <summary>
        /// The same names carry other numbers in ElementField. Id is 2 in both, but Text1 is 22
        /// here and 16 there, so converting between the two enums through their integer values
        /// pairs different fields.
        /// </summary>
        [EnumMember(Value = "Id")]
        Id = 2,

        [EnumMember(Value = "ContentCount")]
        ContentCount = 3,

        [EnumMember(Value = "CreatorName")]
        CreatorName = 4,

        [EnumMember(Value = "CreationDate")]
        CreationDate = 5,

        [EnumMember(Value = "CheckoutStatus")]
        CheckoutStatus = 6,

        [EnumMember(Value = "CheckoutName")]
        CheckoutName = 7,

        [EnumMember(Value = "CheckoutMaschine")]
        CheckoutMaschine = 8,

        [EnumMember(Value = "Version")]
        Version = 9,

        [EnumMember(Value = "ModifiedDate")]
        ModifiedDate = 10,

        [EnumMember(Value = "ModifiedName")]
        ModifiedName = 11,

        [EnumMember(Value = "LastModifiedMachine")]
        LastModifiedMachine = 12,

        [EnumMember(Value = "Deleted")]
        Deleted = 13,

        [EnumMember(Value = "ImportName")]
        ImportName = 14,

        [EnumMember(Value = "Hash")]
        Hash = 15,

        [EnumMember(Value = "RelHash")]
        RelHash = 16,

        [EnumMember(Value = "WebDavName")]
        WebDavName = 17,

        [EnumMember(Value = "CreatorId")]
        CreatorId = 18,

        [EnumMember(Value = "SysType")]
        SysType = 19,

        [EnumMember(Value = "IconOverlay")]
        IconOverlay = 20,

        [EnumMember(Value = "FileSize")]
        FileSize = 21,

        /// <summary>
        /// The numbered fields run in consecutive blocks: Text1 to Text15 are 22 to 36, Number1 to
        /// Number15 are 37 to 51, and Date1 to Date10 are 52 to 61. For example, Text5 is 22 + 4 =
        /// 26.
        /// </summary>
        [EnumMember(Value = "Text1")]
        Text1 = 22,

        [EnumMember(Value = "Text2")]
        Text2 = 23,

        [EnumMember(Value = "Text3")]
        Text3 = 24,

        [EnumMember(Value = "Text4")]
        Text4 = 25,

        [EnumMember(Value = "Text5")]
        Text5 = 26,

        [EnumMember(Value = "Text6")]
        Text6 = 27,

        [EnumMember(Value = "Text7")]
        Text7 = 28,

        [EnumMember(Value = "Text8")]
        Text8 = 29,

        [EnumMember(Value = "Text9")]
        Text9 = 30,

        [EnumMember(Value = "Text10")]
        Text10 = 31,

        [EnumMember(Value = "Text11")]
        Text11 = 32,

        [EnumMember(Value = "Text12")]
        Text12 = 33,

        [EnumMember(Value = "Text13")]
        Text13 = 34,

        [EnumMember(Value = "Text14")]
        Text14 = 35,

        [EnumMember(Value = "Text15")]
        Text15 = 36,

        [EnumMember(Value = "Number1")]
        Number1 = 37,

        [EnumMember(Value = "Number2")]
        Number2 = 38,

        [EnumMember(Value = "Number3")]
        Number3 = 39,

        [EnumMember(Value = "Number4")]
        Number4 = 40,

        [EnumMember(Value = "Number5")]
        Number5 = 41,

        [EnumMember(Value = "Number6")]
        Number6 = 42,

        [EnumMember(Value = "Number7")]
        Number7 = 43,

        [EnumMember(Value = "Number8")]
        Number8 = 44,

        [EnumMember(Value = "Number9")]
        Number9 = 45,

        [EnumMember(Value = "Number10")]
        Number10 = 46,

        [EnumMember(Value = "Number11")]
        Number11 = 47,

        [EnumMember(Value = "Number12")]
        Number12 = 48,

        [EnumMember(Value = "Number13")]
        Number13 = 49,

        [EnumMember(Value = "Number14")]
        Number14 = 50,

        [EnumMember(Value = "Number15")]
        Number15 = 51,

        [EnumMember(Value = "Date1")]
        Date1 = 52,

        [EnumMember(Value = "Date2")]
        Date2 = 53,

        [EnumMember(Value = "Date3")]
        Date3 = 54,

        [EnumMember(Value = "Date4")]
        Date4 = 55,

        [EnumMember(Value = "Date5")]
        Date5 = 56,

        [EnumMember(Value = "Date6")]
        Date6 = 57,

        [EnumMember(Value = "Date7")]
        Date7 = 58,

        [EnumMember(Value = "Date8")]
        Date8 = 59,

        [EnumMember(Value = "Date9")]
        Date9 = 60,

        [EnumMember(Value = "Date10")]
        Date10 = 61,

        /// <summary>
        /// From Extension on, members take the numbers after Date10, from 62 up to CheckoutDate at
        /// 70. A member appended at the end would take 71 without moving any existing number.
        /// </summary>
        [EnumMember(Value = "Extension")]
        Extension = 62,

        [EnumMember(Value = "ItemUri")]
        ItemUri = 63,

        [EnumMember(Value = "Revision")]
        Revision = 64,

        [EnumMember(Value = "RevisionStatus")]
        RevisionStatus = 65,

        [EnumMember(Value = "ModifiedId")]
        ModifiedId = 66,

        [EnumMember(Value = "ItemStatus")]
        ItemStatus = 67,
                
        [EnumMember(Value = "CustomStatus")]
        CustomStatus = 68,
                
        [EnumMember(Value = "CheckoutId")]
        CheckoutId = 69,
                
        [EnumMember(Value = "CheckoutDate")]
        CheckoutDate = 70

    }

}
