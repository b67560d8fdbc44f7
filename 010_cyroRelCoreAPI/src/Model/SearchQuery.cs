using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// SearchQuery
    /// </summary>
    [DataContract(Name = "SearchQuery")]
    public partial class SearchQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchQuery" /> class.
        /// </summary>
        [JsonConstructor]
        public SearchQuery()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchQuery" /> class.
        /// </summary>
        public SearchQuery(string searchText = default(string), bool advancedSearchText = default(bool), string currentItemUri = default(string), SearchScope? scope = default(SearchScope?), HierarchySiteType? siteType = default(HierarchySiteType?), DeletedStatus? delStatus = default(DeletedStatus?))
        {
            this.SearchText = searchText;
            this.AdvancedSearchText = advancedSearchText;
            this.CurrentItemUri = currentItemUri;
            this.Scope = scope;
            this.SiteType = siteType;
            this.DelStatus = delStatus;
        }

        /// <summary>
        /// Gets or Sets SearchText
        /// </summary>
        [DataMember(Name = "searchText", EmitDefaultValue = true)]
        public string SearchText { get; set; }

        /// <summary>
        /// Gets or Sets AdvancedSearchText
        /// </summary>
        [DataMember(Name = "advancedSearchText", EmitDefaultValue = true)]
        public bool AdvancedSearchText { get; set; }

        /// <summary>
        /// Gets or Sets CurrentItemUri
        /// </summary>
        [DataMember(Name = "currentItemUri", EmitDefaultValue = true)]
        public string CurrentItemUri { get; set; }

        /// <summary>
        /// Gets or Sets Scope
        /// </summary>
        [DataMember(Name = "scope", EmitDefaultValue = true)]
        public SearchScope? Scope { get; set; }

        /// <summary>
        /// Gets or Sets SiteType
        /// </summary>
        [DataMember(Name = "siteType", EmitDefaultValue = true)]
        public HierarchySiteType? SiteType { get; set; }

        /// <summary>
        /// Gets or Sets DelStatus
        /// </summary>
        [DataMember(Name = "delStatus", EmitDefaultValue = true)]
        public DeletedStatus? DelStatus { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SearchQuery {\n");
            sb.Append("  SearchText: ").Append(SearchText).Append("\n");
            sb.Append("  AdvancedSearchText: ").Append(AdvancedSearchText).Append("\n");
            sb.Append("  CurrentItemUri: ").Append(CurrentItemUri).Append("\n");
            sb.Append("  Scope: ").Append(Scope).Append("\n");
            sb.Append("  SiteType: ").Append(SiteType).Append("\n");
            sb.Append("  DelStatus: ").Append(DelStatus).Append("\n");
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
