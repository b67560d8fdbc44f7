/*
 * Protobuf-serializable record pairing a Guid with an item URI, which ToString renders as one
 * line.
 */
using System;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract]
    [Serializable]
    public class OfflineItem
    {
        /// <summary>
        /// Tag numbers 1 and 2 identify fields on the wire; renumbering stops earlier data reading
        /// back.
        /// </summary>
        [ProtoMember(1)] public Guid ID { get; set; }
        [ProtoMember(2)] public string ItemUri { get; set; }

        public override string ToString()
        {
            return $"OfflineItem: ID='{ID.ToStringEx()}', ItemUri='{ItemUri.ToStringEx()}'";
        }
    }
}
