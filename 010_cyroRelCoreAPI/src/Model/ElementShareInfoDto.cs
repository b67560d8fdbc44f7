using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ElementShareInfoDto
    /// </summary>
    [DataContract(Name = "ElementShareInfoDto")]
    public partial class ElementShareInfoDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementShareInfoDto" /> class.
        /// </summary>
        [JsonConstructor]
        public ElementShareInfoDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementShareInfoDto" /> class.
        /// </summary>
        public ElementShareInfoDto(int shareId = default(int), string itemUri = default(string), string shareItemUri = default(string), int createdBy = default(int), DateTime createdAt = default(DateTime), DateTime? expiresAt = default(DateTime?), string url = default(string))
        {
            this.ShareId = shareId;
            this.ItemUri = itemUri;
            this.ShareItemUri = shareItemUri;
            this.CreatedBy = createdBy;
            this.CreatedAt = createdAt;
            this.ExpiresAt = expiresAt;
            this.Url = url;
        }

        /// <summary>
        /// Gets or Sets ShareId
        /// </summary>
        [DataMember(Name = "shareId", EmitDefaultValue = true)]
        public int ShareId { get; set; }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets ShareItemUri
        /// </summary>
        [DataMember(Name = "shareItemUri", EmitDefaultValue = true)]
        public string ShareItemUri { get; set; }

        /// <summary>
        /// Gets or Sets CreatedBy
        /// </summary>
        [DataMember(Name = "createdBy", EmitDefaultValue = true)]
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or Sets CreatedAt
        /// </summary>
        [DataMember(Name = "createdAt", EmitDefaultValue = true)]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or Sets ExpiresAt
        /// </summary>
        [DataMember(Name = "expiresAt", EmitDefaultValue = true)]
        public DateTime? ExpiresAt { get; set; }

        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name = "url", EmitDefaultValue = true)]
        public string Url { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ElementShareInfoDto {\n");
            sb.Append("  ShareId: ").Append(ShareId).Append("\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  ShareItemUri: ").Append(ShareItemUri).Append("\n");
            sb.Append("  CreatedBy: ").Append(CreatedBy).Append("\n");
            sb.Append("  CreatedAt: ").Append(CreatedAt).Append("\n");
            sb.Append("  ExpiresAt: ").Append(ExpiresAt).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
