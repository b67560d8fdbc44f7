using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// SearchResultDTO
    /// </summary>
    [DataContract(Name = "SearchResultDTO")]
    public partial class SearchResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public SearchResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResultDTO" /> class.
        /// </summary>
        public SearchResultDTO(int pageNum = default(int), int pageSize = default(int), int totalCount = default(int), bool autoBrowseToItem = default(bool), List<Dictionary<string, Object>> items = default(List<Dictionary<string, Object>>))
        {
            this.PageNum = pageNum;
            this.PageSize = pageSize;
            this.TotalCount = totalCount;
            this.AutoBrowseToItem = autoBrowseToItem;
            this.Items = items;
        }

        /// <summary>
        /// Gets or Sets PageNum
        /// </summary>
        [DataMember(Name = "pageNum", EmitDefaultValue = true)]
        public int PageNum { get; set; }

        /// <summary>
        /// Gets or Sets PageSize
        /// </summary>
        [DataMember(Name = "pageSize", EmitDefaultValue = true)]
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or Sets TotalCount
        /// </summary>
        [DataMember(Name = "totalCount", EmitDefaultValue = true)]
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets or Sets AutoBrowseToItem
        /// </summary>
        [DataMember(Name = "autoBrowseToItem", EmitDefaultValue = true)]
        public bool AutoBrowseToItem { get; set; }

        /// <summary>
        /// Gets or Sets Items
        /// </summary>
        [DataMember(Name = "items", EmitDefaultValue = true)]
        public List<Dictionary<string, Object>> Items { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SearchResultDTO {\n");
            sb.Append("  PageNum: ").Append(PageNum).Append("\n");
            sb.Append("  PageSize: ").Append(PageSize).Append("\n");
            sb.Append("  TotalCount: ").Append(TotalCount).Append("\n");
            sb.Append("  AutoBrowseToItem: ").Append(AutoBrowseToItem).Append("\n");
            sb.Append("  Items: ").Append(Items).Append("\n");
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
