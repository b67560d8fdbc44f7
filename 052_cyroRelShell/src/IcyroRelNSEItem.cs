using System;
using System.IO;

namespace cyroRel.Shell
{
    public enum ItemType
    {
        NotSet = 0,
        /// <summary>
        /// These explicit values may be persisted, so they should not be renumbered.
        /// </summary>
        Root = 101,
        Element = 1122,
        Document = 2233
    }

    public interface IcyroRelNSEItem
    {
        ItemType TypeOfItem { get; }

        // the version of the format of the serialized data. You must
        // increment this number every time you change the data format;
        // that way, your extension can detect when it's receiving data
        // packaged by an older version of your extension, and it can
        // update it or report an error
        Byte SerializeVersion
        {
            get;
        }

        /// <summary>
        /// Writing and reading must use the same field order. The version argument tells the reader
        /// which layout wrote the data.
        /// </summary>
        void SerializeData(BinaryWriter writer);
        void DeserializeData(BinaryReader reader, Byte version);
    }
}
