using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// UserLocalLoginInfo
    /// </summary>
    [DataContract(Name = "UserLocalLoginInfo")]
    public partial class UserLocalLoginInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserLocalLoginInfo" /> class.
        /// </summary>
        [JsonConstructor]
        public UserLocalLoginInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserLocalLoginInfo" /> class.
        /// </summary>
        public UserLocalLoginInfo(int? id = default(int?), int? userId = default(int?), int? tenantId = default(int?), bool twoFactorEnabled = default(bool), string twoFactorKey = default(string), string loginToken = default(string), bool emailConfirmed = default(bool), string passwordHash = default(string), bool lockoutEnabled = default(bool), DateTime? lockoutEnd = default(DateTime?), int accessFailedCount = default(int), string securityStamp = default(string))
        {
            this.Id = id;
            this.UserId = userId;
            this.TenantId = tenantId;
            this.TwoFactorEnabled = twoFactorEnabled;
            this.TwoFactorKey = twoFactorKey;
            this.LoginToken = loginToken;
            this.EmailConfirmed = emailConfirmed;
            this.PasswordHash = passwordHash;
            this.LockoutEnabled = lockoutEnabled;
            this.LockoutEnd = lockoutEnd;
            this.AccessFailedCount = accessFailedCount;
            this.SecurityStamp = securityStamp;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int? Id { get; set; }

        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [DataMember(Name = "userId", EmitDefaultValue = true)]
        public int? UserId { get; set; }

        /// <summary>
        /// Gets or Sets TenantId
        /// </summary>
        [DataMember(Name = "tenantId", EmitDefaultValue = true)]
        public int? TenantId { get; set; }

        /// <summary>
        /// Gets or Sets TwoFactorEnabled
        /// </summary>
        [DataMember(Name = "twoFactorEnabled", EmitDefaultValue = true)]
        public bool TwoFactorEnabled { get; set; }

        /// <summary>
        /// Gets or Sets TwoFactorKey
        /// </summary>
        [DataMember(Name = "twoFactorKey", EmitDefaultValue = true)]
        public string TwoFactorKey { get; set; }

        /// <summary>
        /// Gets or Sets LoginToken
        /// </summary>
        [DataMember(Name = "loginToken", EmitDefaultValue = true)]
        public string LoginToken { get; set; }

        /// <summary>
        /// Gets or Sets EmailConfirmed
        /// </summary>
        [DataMember(Name = "emailConfirmed", EmitDefaultValue = true)]
        public bool EmailConfirmed { get; set; }

        /// <summary>
        /// Gets or Sets PasswordHash
        /// </summary>
        [DataMember(Name = "passwordHash", EmitDefaultValue = true)]
        public string PasswordHash { get; set; }

        /// <summary>
        /// Gets or Sets LockoutEnabled
        /// </summary>
        [DataMember(Name = "lockoutEnabled", EmitDefaultValue = true)]
        public bool LockoutEnabled { get; set; }

        /// <summary>
        /// Gets or Sets LockoutEnd
        /// </summary>
        [DataMember(Name = "lockoutEnd", EmitDefaultValue = true)]
        public DateTime? LockoutEnd { get; set; }

        /// <summary>
        /// Gets or Sets AccessFailedCount
        /// </summary>
        [DataMember(Name = "accessFailedCount", EmitDefaultValue = true)]
        public int AccessFailedCount { get; set; }

        /// <summary>
        /// Gets or Sets SecurityStamp
        /// </summary>
        [DataMember(Name = "securityStamp", EmitDefaultValue = true)]
        public string SecurityStamp { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserLocalLoginInfo {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  UserId: ").Append(UserId).Append("\n");
            sb.Append("  TenantId: ").Append(TenantId).Append("\n");
            sb.Append("  TwoFactorEnabled: ").Append(TwoFactorEnabled).Append("\n");
            sb.Append("  TwoFactorKey: ").Append(TwoFactorKey).Append("\n");
            sb.Append("  LoginToken: ").Append(LoginToken).Append("\n");
            sb.Append("  EmailConfirmed: ").Append(EmailConfirmed).Append("\n");
            sb.Append("  PasswordHash: ").Append(PasswordHash).Append("\n");
            sb.Append("  LockoutEnabled: ").Append(LockoutEnabled).Append("\n");
            sb.Append("  LockoutEnd: ").Append(LockoutEnd).Append("\n");
            sb.Append("  AccessFailedCount: ").Append(AccessFailedCount).Append("\n");
            sb.Append("  SecurityStamp: ").Append(SecurityStamp).Append("\n");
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
