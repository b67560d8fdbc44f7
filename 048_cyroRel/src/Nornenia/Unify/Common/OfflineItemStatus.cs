/*
 * Holds one item's sync state, keyed by Guid, with an optional last sync time and a SyncStatus,
 * and converts it to and from bytes through BaseMetadata helpers.
 */
using System;

namespace Nornenia.Unify.Common
{
    [Serializable]
    public class OfflineItemStatus
    {
        public Guid ID { get; set; }
        public DateTime? LastSync { get; set; }
        public SyncStatus SyncStatus { get; set; }

        /// <summary>
        /// Takes bytes in the form Serialize produces, since both go through the same BaseMetadata
        /// pair.
        /// </summary>
        public static OfflineItemStatus Deserialize(byte[] raw)
        {
            return BaseMetadata.DeserializeByte<OfflineItemStatus>(raw);
        }

        public byte[] Serialize()
        {
            return BaseMetadata.SerializeByte(this);
        }

        public override string ToString()
        {
            return $"OfflineItemStatus: ID='{ID.ToStringEx()}', LastSync='{LastSync.ToStringEx()}', SyncStatus='{SyncStatus.ToStringEx()}'";
        }
    }
}
