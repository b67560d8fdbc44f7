/*
 * Defines data classes for archive options, retrieve options, storage schemes and documents, each
 * marked for both DataContract and protobuf-net serialization. The option and scheme classes
 * convert implicitly to and from their Nornenia.WCF or Nornenia.Archive counterparts, copying each
 * field and mapping null to null. The extension methods only return their argument, so that
 * conversion is what runs. NorneniaDocument carries its EID on the wire as text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using ProtoBuf;
using Nornenia.Archive;
using Nornenia.Unify.CommonItemURI;
using EID = Nornenia.Unify.CommonItemURI.EID;

namespace cyroRel.Archive_copy.API
{
    #region types

    /// <summary>
    /// ProtoMember numbers identify fields in serialized protobuf data. Changing or reusing a
    /// number breaks reading data written before the change, so new members need unused numbers.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ArchiveOptions
    {
        [DataMember]
        [ProtoMember(1)]
        public int? ExplicitRetentionTimeMonths { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ExplicitStorageSchemeId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public bool RawMode { get; set; }

        /// <summary>
        /// Each conversion builds a new object with copied values; a null
        /// ExplicitRetentionTimeMonths stays null in both directions.
        /// </summary>
        public static implicit operator ArchiveOptions(Nornenia.WCF.ArchiveOptions options)
        {
            if (options == null)
            {
                return null;
            }
            return new ArchiveOptions()
            {
                ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths,
                ExplicitStorageSchemeId = options.ExplicitStorageSchemeId,
                RawMode = options.RawMode
            };
        }

        public static implicit operator Nornenia.WCF.ArchiveOptions(ArchiveOptions options)
        {
            if (options == null)
            {
                return null;
            }
            return new Nornenia.WCF.ArchiveOptions()
            {
                ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths,
                ExplicitStorageSchemeId = options.ExplicitStorageSchemeId,
                RawMode = options.RawMode
            };
        }
     }

    public static class ArchiveOptionsExtension
    {
        /// <summary>
        /// Returning the argument invokes the implicit operator, so the result is a new object, or
        /// null for null input.
        /// </summary>
        public static ArchiveOptions FromApiArchiveOptions(this Nornenia.WCF.ArchiveOptions options)
        {
            return options;
        }

        public static Nornenia.WCF.ArchiveOptions ToApiArchiveOptions(this ArchiveOptions options)
        {
            return options;
        }
    }

    [DataContract]
    [ProtoContract]
    public class RetrieveOptions
    {
        [DataMember]
        [ProtoMember(1)]
        public bool RawMode { get; set; }

        /// <summary>
        /// Only RawMode is copied, in either direction.
        /// </summary>
        public static implicit operator RetrieveOptions(Nornenia.WCF.RetrieveOptions options)
        {
            if (options == null)
            {
                return null;
            }
            return new RetrieveOptions()
            {
                RawMode = options.RawMode
            };
        }

        public static implicit operator Nornenia.WCF.RetrieveOptions(RetrieveOptions options)
        {
            if (options == null)
            {
                return null;
            }
            return new Nornenia.WCF.RetrieveOptions()
            {
                RawMode = options.RawMode
            };
        }
    }

    public static class RetrieveOptionsExtension
    {
        public static RetrieveOptions FromApiRetrieveOptions(this Nornenia.WCF.RetrieveOptions options)
        {
            return options;
        }

        /// <summary>
        /// Converts to Nornenia.WCF.RetrieveOptions through the implicit operator.
        /// </summary>
        public static Nornenia.WCF.RetrieveOptions ToApiArchiveOptions(this RetrieveOptions options)
        {
            return options;
        }
    }

    [DataContract]
    [ProtoContract]
    public class StorageSchemeInfo
    {
        [DataMember]
        [ProtoMember(1)]
        public int Id { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public string Description { get; set; }

        /// <summary>
        /// For example, Id 3, Name A and Description B give StorageSchemeInfo(3, A, B).
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(StorageSchemeInfo)}({Id}, {Name}, {Description})";
        }

        /// <summary>
        /// Copies Id, Name and Description into a new object; null returns null.
        /// </summary>
        public static implicit operator StorageSchemeInfo(Nornenia.Archive.StorageSchemeInfo info)
        {
            if (info == null)
            { 
                return null;
            }
            return new StorageSchemeInfo()
                {
                    Id = info.Id,
                    Name = info.Name,
                    Description = info.Description,
                };
        }

        public static implicit operator Nornenia.Archive.StorageSchemeInfo(StorageSchemeInfo info)
        {
            if (info == null)
            {
                return null;
            }
            return new Nornenia.Archive.StorageSchemeInfo()
            {
                Id = info.Id,
                Name = info.Name,
                Description = info.Description,
            };
        }
    }

    [Obsolete("TODO This is a clone from cyroRel.API.Service.NorneniaDocument which is a clone of cyroRel.Archive.API.NorneniaDocument")]
    [DataContract]
    [ProtoContract]
    public class NorneniaDocument
    {
        /// <summary>
        /// Not serialized itself; EidText carries the value, so Eid is rebuilt from text on
        /// deserialization.
        /// </summary>
        [IgnoreDataMember]
        public EID Eid { get; set; }
        
        /// <summary>
        /// Serialized under the name Eid, which does not clash because the Eid property is ignored.
        /// The getter returns null for a null Eid. The setter parses non-empty text into a new EID
        /// and maps null or empty text to a null Eid.
        /// </summary>
        [DataMember(Name = "Eid")]
        [ProtoMember(1)]
        public string EidText 
        { 
            get => Eid?.TextEid;
            set => Eid = value == null || string.IsNullOrEmpty(value) ? null : new EID(value);
        }

        [DataMember]
        [ProtoMember(2)]
        public int Version { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public string Name { get; set; }
        [DataMember]
        [ProtoMember(4)]
        public List<NameValue> Desc { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public List<NorneniaContent> Contents { get; set; }
        [DataMember]
        [ProtoMember(6)]
        public CheckOutStatus CheckOutStatus { get; set; }
        [DataMember]
        [ProtoMember(7)]
        public string CheckOutUser { get; set; }
        [DataMember]
        [ProtoMember(8)]
        public string CheckOutMachine { get; set; }
        [DataMember]
        [ProtoMember(9)]
        public int? CheckOutUserId { get; set; }
        [DataMember]
        [ProtoMember(10)]
        public DateTime? CheckOutDate { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public string LastModifiedMachine { get; set; }
        [DataMember]
        [ProtoMember(12)]
        public string LastModifiedUser { get; set; }
        [DataMember]
        [ProtoMember(13)]
        public int LastModifiedId { get; set; }
        [DataMember]
        [ProtoMember(14)]
        public DateTime LastModifiedDate { get; set; }

        [DataMember]
        [ProtoMember(15)]
        public string CreatorName { get; set; }
        [DataMember]
        [ProtoMember(16)]
        public int CreatorId { get; set; }
        [DataMember]
        [ProtoMember(17)]
        public DateTime CreationDate { get; set; }
        [DataMember]
        [ProtoMember(18)]
        public bool IsShelvedVersion { get; set; }
        [DataMember]
        [ProtoMember(19)]
        public int DeletedState { get; set; }
        [DataMember]
        [ProtoMember(20)]
        public DocumentType DocumentType { get; set; }
        [DataMember]
        [ProtoMember(21)]
        public int ContentCount { get; set; }

        /// <summary>
        /// For example, a document with no Eid and Version 0 prints NorneniaDocument:&lt;new&gt;|0.
        /// </summary>
        public override string ToString()
        {
            return string.Format("NorneniaDocument:{0}|{1}", Eid == null ? "<new>" : Eid.ToString(), Version);
        }
    }
    #endregion
}
