/*
 * Shapes one activity entry for JSON output with Newtonsoft.Json: who did what to an item, with
 * optional field changes, note extras, retention data and nested replies of the same type. Members
 * marked to ignore null are left out of the JSON when unset, so clients must treat their absence
 * as null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using cyroRel.Web.Domain.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class ActivityDTO : IItemUri
    {
        /// <summary>
        /// Kept out of the JSON entirely, so only server code sees this value.
        /// </summary>
        [JsonIgnore]
        public DateTime Date { get; set; }
        public long  Id { get; set; }
        public long? ParentId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ItemUri { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string On { get; set; }
        /// <summary>
        /// The second converter argument makes StringEnumConverter write the enum name in camel
        /// case rather than as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), true)]
        public ActivityType What { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? UserId { get; set; }
        public string UserName { get; set; }
        public string Text { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<ActivityFieldDTO> Changes { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IItemNoteExtras Extras { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RetentionInfoDTO Retention { get; set; }
        /// <summary>
        /// Each reply is itself an ActivityDTO, so replies can hold replies of their own.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<ActivityDTO> Replies { get; set; }
    }

    /// <summary>
    /// One changed field: its caption with the values after and before the change, both as text.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ActivityFieldDTO
    {
        public string Caption { get; set; }
        public string NewVal { get; set; }
        public string OldVal { get; set; }
    }
}
