using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// InlineResponse200
    /// </summary>
    [DataContract(Name = "InlineResponse200")]
    public partial class InlineResponse200
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InlineResponse200" /> class.
        /// </summary>
        [JsonConstructor]
        public InlineResponse200()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InlineResponse200" /> class.
        /// </summary>
        public InlineResponse200(List<FolderFormatResultDTO> folderFormats = default(List<FolderFormatResultDTO>), List<DocumentFormatResultDTO> documentFormats = default(List<DocumentFormatResultDTO>))
        {
            this.FolderFormats = folderFormats;
            this.DocumentFormats = documentFormats;
        }

        /// <summary>
        /// Gets or Sets FolderFormats
        /// </summary>
        [DataMember(Name = "folderFormats", EmitDefaultValue = true)]
        public List<FolderFormatResultDTO> FolderFormats { get; set; }

        /// <summary>
        /// Gets or Sets DocumentFormats
        /// </summary>
        [DataMember(Name = "documentFormats", EmitDefaultValue = true)]
        public List<DocumentFormatResultDTO> DocumentFormats { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InlineResponse200 {\n");
            sb.Append("  FolderFormats: ").Append(FolderFormats).Append("\n");
            sb.Append("  DocumentFormats: ").Append(DocumentFormats).Append("\n");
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
