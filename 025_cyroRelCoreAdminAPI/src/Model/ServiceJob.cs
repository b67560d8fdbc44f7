using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJob
    /// </summary>
    [DataContract(Name = "ServiceJob")]
    public partial class ServiceJob
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJob" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJob()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJob" /> class.
        /// </summary>
        public ServiceJob(string id = default(string), string name = default(string), ServiceJobProduct? product = default(ServiceJobProduct?), ServiceJobClassType? classType = default(ServiceJobClassType?), ServiceJobType? type = default(ServiceJobType?), bool enabled = default(bool), ServiceJobTime startTime = default(ServiceJobTime), ServiceJobTime endTime = default(ServiceJobTime), int? interval = default(int?), List<DayOfWeek> daysOfWeek = default(List<DayOfWeek>), Dictionary<string, Object> settings = default(Dictionary<string, Object>), CleanUpJobSettings cleanUpJobSettings = default(CleanUpJobSettings), ServiceJobDescription description = default(ServiceJobDescription))
        {
            this.Id = id;
            this.Name = name;
            this.Product = product;
            this.ClassType = classType;
            this.Type = type;
            this.Enabled = enabled;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Interval = interval;
            this.DaysOfWeek = daysOfWeek;
            this.Settings = settings;
            this.CleanUpJobSettings = cleanUpJobSettings;
            this.Description = description;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Product
        /// </summary>
        [DataMember(Name = "product", EmitDefaultValue = true)]
        public ServiceJobProduct? Product { get; set; }

        /// <summary>
        /// Gets or Sets ClassType
        /// </summary>
        [DataMember(Name = "classType", EmitDefaultValue = true)]
        public ServiceJobClassType? ClassType { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = true)]
        public ServiceJobType? Type { get; set; }

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name = "enabled", EmitDefaultValue = true)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or Sets StartTime
        /// </summary>
        [DataMember(Name = "startTime", EmitDefaultValue = true)]
        public ServiceJobTime StartTime { get; set; }

        /// <summary>
        /// Gets or Sets EndTime
        /// </summary>
        [DataMember(Name = "endTime", EmitDefaultValue = true)]
        public ServiceJobTime EndTime { get; set; }

        /// <summary>
        /// Gets or Sets Interval
        /// </summary>
        [DataMember(Name = "interval", EmitDefaultValue = true)]
        public int? Interval { get; set; }

        /// <summary>
        /// Gets or Sets DaysOfWeek
        /// </summary>
        [DataMember(Name = "daysOfWeek", EmitDefaultValue = true)]
        public List<DayOfWeek> DaysOfWeek { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name = "settings", EmitDefaultValue = true)]
        public Dictionary<string, Object> Settings { get; set; }

        /// <summary>
        /// Gets or Sets CleanUpJobSettings
        /// </summary>
        [DataMember(Name = "cleanUpJobSettings", EmitDefaultValue = true)]
        public CleanUpJobSettings CleanUpJobSettings { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = true)]
        public ServiceJobDescription Description { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJob {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("  ClassType: ").Append(ClassType).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  StartTime: ").Append(StartTime).Append("\n");
            sb.Append("  EndTime: ").Append(EndTime).Append("\n");
            sb.Append("  Interval: ").Append(Interval).Append("\n");
            sb.Append("  DaysOfWeek: ").Append(DaysOfWeek).Append("\n");
            sb.Append("  Settings: ").Append(Settings).Append("\n");
            sb.Append("  CleanUpJobSettings: ").Append(CleanUpJobSettings).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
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
