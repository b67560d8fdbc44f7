/*
 * Names a user or group by id and RecipientType; two instances are equal when both match, and
 * hashing uses the same pair, so instances work as set or dictionary keys.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A user or group addressed by id (recipients, template owners and target users).</summary>
    [Serializable, ProtoContract, DataContract]
    public class MessageRecipientById : IEquatable<MessageRecipientById>
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public RecipientType Type { get; set; }

        public MessageRecipientById() { }
        public MessageRecipientById(int id, RecipientType type) { Id = id; Type = type; }

        /// <summary>
        /// Id alone is not enough: the same number as a user and as a group are different
        /// recipients.
        /// </summary>
        public bool Equals(MessageRecipientById other) => other is not null && Id == other.Id && Type == other.Type;
        public override bool Equals(object obj) => Equals(obj as MessageRecipientById);
        public override int GetHashCode() => Id.GetHashCode() ^ Type.GetHashCode();
        public override string ToString() => $"MessageRecipientById: Id='{Id}', Type='{Type}'";
    }
}
