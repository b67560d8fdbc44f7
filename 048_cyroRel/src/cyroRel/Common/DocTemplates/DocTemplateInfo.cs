/*
 * Carries template changes together with either the whole template (DocTemplateInfoFull) or only
 * its id (DocTemplateInfo). Both share the abstract base, whose ProtoInclude tags let protobuf-net
 * send either subtype through a base-typed member. DocTemplateInfo.Create turns either kind into
 * the id-only form.
 */
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates
{
    [DataContract]
    [ProtoContract]
    [ProtoInclude(100, typeof(DocTemplateInfoFull))]
    [ProtoInclude(200, typeof(DocTemplateInfo))]
    public abstract class DocTemplateInfoBase
    {
        [DataMember]
        [ProtoMember(1)]
        public DocTemplateChanges Changes { get; set; }

        /// <summary>
        /// Has no serializer attributes here; each subtype decides how the id is stored.
        /// </summary>
        public abstract string TemplateId { get; set; }
    }
    
    [DataContract]
    [ProtoContract]
    public class DocTemplateInfoFull : DocTemplateInfoBase
    {
        [DataMember]
        [ProtoMember(1)]
        public DocTemplate Template { get; set; }
        
        /// <summary>
        /// Read from and written to the wrapped template. With no Template, it reads null and a set
        /// value is dropped.
        /// </summary>
        public override string TemplateId
        {
            get => Template?.Id;
            set
            {
                if (Template != null)
                {
                    Template.Id = value;
                }
            }
        }
        
        public static DocTemplateInfoFull Create(DocTemplateChanges changes, DocTemplate template = null)
        {
            return new DocTemplateInfoFull
            {
                Changes = changes,
                Template = template
            };
        }

        /// <summary>
        /// The Changes part is always present, even when Changes is null.
        /// </summary>
        public override string ToString()
        {
            var parts = string.Join(", ", new[]
            {
                Template == null ? null : $"Template={Template}",
                $"Changes({Changes})"
            }.Where(a => a != null));
            return GetType().Name + "(" + parts + ")";
        }
    }
    
    [DataContract]
    [ProtoContract]
    public class DocTemplateInfo : DocTemplateInfoBase
    {
        [DataMember]
        [ProtoMember(1)]
        public override string TemplateId { get; set; }

        /// <summary>
        /// Create would fail on a null argument; this returns null instead.
        /// </summary>
        public static DocTemplateInfo CreateOrDefault(DocTemplateInfoBase docTemplateInfoFull)
        {
            if (docTemplateInfoFull == null) return null;
            return Create(docTemplateInfoFull);
        }

        /// <summary>
        /// Changes is assigned as the same reference, and the id is read through the source's
        /// TemplateId override.
        /// </summary>
        public static DocTemplateInfo Create(DocTemplateInfoBase docTemplateInfoFull)
        {
            return new DocTemplateInfo
            {
                Changes = docTemplateInfoFull.Changes,
                TemplateId = docTemplateInfoFull.TemplateId
            };
        }

        public static DocTemplateInfo Create(DocTemplateChanges changes, DocTemplate template = null)
        {
            return new DocTemplateInfo
            {
                Changes = changes,
                TemplateId = template?.Id
            };
        }

        public override string ToString()
        {
            var parts = string.Join(", ", new[]
            {
                string.IsNullOrEmpty(TemplateId) ? null : "TemplateId='" + TemplateId + "'",
                $"Changes={Changes}"
            }.Where(a => a != null));
            return GetType().Name + "(" + parts + ")";
        }
    }
}
