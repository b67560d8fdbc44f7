using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ListItemNotesRequest
    /// </summary>
    [DataContract(Name = "ListItemNotesRequest")]
    public partial class ListItemNotesRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemNotesRequest" /> class.
        /// </summary>
        [JsonConstructor]
        public ListItemNotesRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemNotesRequest" /> class.
        /// </summary>
        public ListItemNotesRequest(string itemUri = default(string), long? parentId = default(long?), string continueId = default(string), int? pageSize = default(int?), string filterOnType = default(string), int? filterOnCreatorId = default(int?), string filterValue = default(string), DocListFilterOperator? filterValueOperator = default(DocListFilterOperator?), bool omitChildren = default(bool))
        {
            this.ItemUri = itemUri;
            this.ParentId = parentId;
            this.ContinueId = continueId;
            this.PageSize = pageSize;
            this.FilterOnType = filterOnType;
            this.FilterOnCreatorId = filterOnCreatorId;
            this.FilterValue = filterValue;
            this.FilterValueOperator = filterValueOperator;
            this.OmitChildren = omitChildren;
        }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets ParentId
        /// </summary>
        [DataMember(Name = "parentId", EmitDefaultValue = true)]
        public long? ParentId { get; set; }

        /// <summary>
        /// Gets or Sets ContinueId
        /// </summary>
        [DataMember(Name = "continueId", EmitDefaultValue = true)]
        public string ContinueId { get; set; }

        /// <summary>
        /// Gets or Sets PageSize
        /// </summary>
        [DataMember(Name = "pageSize", EmitDefaultValue = true)]
        public int? PageSize { get; set; }

        /// <summary>
        /// Gets or Sets FilterOnType
        /// </summary>
        [DataMember(Name = "filterOnType", EmitDefaultValue = true)]
        public string FilterOnType { get; set; }

        /// <summary>
        /// Gets or Sets FilterOnCreatorId
        /// </summary>
        [DataMember(Name = "filterOnCreatorId", EmitDefaultValue = true)]
        public int? FilterOnCreatorId { get; set; }

        /// <summary>
        /// Gets or Sets FilterValue
        /// </summary>
        [DataMember(Name = "filterValue", EmitDefaultValue = true)]
        public string FilterValue { get; set; }

        /// <summary>
        /// Gets or Sets FilterValueOperator
        /// </summary>
        [DataMember(Name = "filterValueOperator", EmitDefaultValue = true)]
        public DocListFilterOperator? FilterValueOperator { get; set; }

        /// <summary>
        /// Gets or Sets OmitChildren
        /// </summary>
        [DataMember(Name = "omitChildren", EmitDefaultValue = true)]
        public bool OmitChildren { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ListItemNotesRequest {\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  ParentId: ").Append(ParentId).Append("\n");
            sb.Append("  ContinueId: ").Append(ContinueId).Append("\n");
            sb.Append("  PageSize: ").Append(PageSize).Append("\n");
            sb.Append("  FilterOnType: ").Append(FilterOnType).Append("\n");
            sb.Append("  FilterOnCreatorId: ").Append(FilterOnCreatorId).Append("\n");
            sb.Append("  FilterValue: ").Append(FilterValue).Append("\n");
            sb.Append("  FilterValueOperator: ").Append(FilterValueOperator).Append("\n");
            sb.Append("  OmitChildren: ").Append(OmitChildren).Append("\n");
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
