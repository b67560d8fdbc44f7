using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobFilterSort
    /// </summary>
    [DataContract(Name = "ServiceJobFilterSort")]
    public partial class ServiceJobFilterSort
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobFilterSort" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobFilterSort()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobFilterSort" /> class.
        /// </summary>
        public ServiceJobFilterSort(ServiceJobFilter filter = default(ServiceJobFilter), ServiceJobSort sort = default(ServiceJobSort))
        {
            this.Filter = filter;
            this.Sort = sort;
        }

        /// <summary>
        /// Gets or Sets Filter
        /// </summary>
        [DataMember(Name = "filter", EmitDefaultValue = true)]
        public ServiceJobFilter Filter { get; set; }

        /// <summary>
        /// Gets or Sets Sort
        /// </summary>
        [DataMember(Name = "sort", EmitDefaultValue = true)]
        public ServiceJobSort Sort { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobFilterSort {\n");
            sb.Append("  Filter: ").Append(Filter).Append("\n");
            sb.Append("  Sort: ").Append(Sort).Append("\n");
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
