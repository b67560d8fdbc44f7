using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// UserNote
    /// </summary>
    [DataContract(Name = "UserNote")]
    public partial class UserNote
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserNote" /> class.
        /// </summary>
        [JsonConstructor]
        public UserNote()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNote" /> class.
        /// </summary>
        public UserNote(long commentId = default(long), long parentId = default(long), DateTime postedDate = default(DateTime), DateTime modifiedDate = default(DateTime), int createdBy = default(int), string picture = default(string), string fullname = default(string), string text = default(string), List<UserNote> childrens = default(List<UserNote>), string type = default(string), string format = default(string), Dictionary<string, Object> extras = default(Dictionary<string, Object>))
        {
            this.CommentId = commentId;
            this.ParentId = parentId;
            this.PostedDate = postedDate;
            this.ModifiedDate = modifiedDate;
            this.CreatedBy = createdBy;
            this.Picture = picture;
            this.Fullname = fullname;
            this.Text = text;
            this.Childrens = childrens;
            this.Type = type;
            this.Format = format;
            this.Extras = extras;
        }

        /// <summary>
        /// Gets or Sets CommentId
        /// </summary>
        [DataMember(Name = "comment_id", EmitDefaultValue = true)]
        public long CommentId { get; set; }

        /// <summary>
        /// Gets or Sets ParentId
        /// </summary>
        [DataMember(Name = "parent_id", EmitDefaultValue = true)]
        public long ParentId { get; set; }

        /// <summary>
        /// Gets or Sets PostedDate
        /// </summary>
        [DataMember(Name = "posted_date", EmitDefaultValue = true)]
        public DateTime PostedDate { get; set; }

        /// <summary>
        /// Gets or Sets ModifiedDate
        /// </summary>
        [DataMember(Name = "modified_date", EmitDefaultValue = true)]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or Sets CreatedBy
        /// </summary>
        [DataMember(Name = "created_by", EmitDefaultValue = true)]
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or Sets Picture
        /// </summary>
        [DataMember(Name = "picture", EmitDefaultValue = true)]
        public string Picture { get; set; }

        /// <summary>
        /// Gets or Sets Fullname
        /// </summary>
        [DataMember(Name = "fullname", EmitDefaultValue = true)]
        public string Fullname { get; set; }

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name = "text", EmitDefaultValue = true)]
        public string Text { get; set; }

        /// <summary>
        /// Gets or Sets Childrens
        /// </summary>
        [DataMember(Name = "childrens", EmitDefaultValue = true)]
        public List<UserNote> Childrens { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = true)]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets Format
        /// </summary>
        [DataMember(Name = "format", EmitDefaultValue = true)]
        public string Format { get; set; }

        /// <summary>
        /// Gets or Sets Extras
        /// </summary>
        [DataMember(Name = "extras", EmitDefaultValue = true)]
        public Dictionary<string, Object> Extras { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserNote {\n");
            sb.Append("  CommentId: ").Append(CommentId).Append("\n");
            sb.Append("  ParentId: ").Append(ParentId).Append("\n");
            sb.Append("  PostedDate: ").Append(PostedDate).Append("\n");
            sb.Append("  ModifiedDate: ").Append(ModifiedDate).Append("\n");
            sb.Append("  CreatedBy: ").Append(CreatedBy).Append("\n");
            sb.Append("  Picture: ").Append(Picture).Append("\n");
            sb.Append("  Fullname: ").Append(Fullname).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            sb.Append("  Childrens: ").Append(Childrens).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  Format: ").Append(Format).Append("\n");
            sb.Append("  Extras: ").Append(Extras).Append("\n");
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
