using System;
using System.IO;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.Metadata;
using cyroRel.Shell.Common.Sync;
using LogicNP.EZNamespaceExtensions;
using Serilog;

namespace cyroRel.Shell
{
    /// <summary>
    /// The shell item of one archived document inside an Element folder (Element creates, serializes, downloads and
    /// opens it). Its id-list data is header + ItemUri + FileName (the same scheme as Element's); its mirror entry is
    /// the placeholder file + ".remote" companion that Syncer keeps next to the mirror folder of the parent.
    /// </summary>
    public class Document : NSEItem, IcyroRelNSEItem
    {
        internal static readonly ILogger log = Log.ForContext<Document>();

        internal DocumentMetadata documentMetadata;

        Worker Worker => (Worker)Common.Worker.Instance;

        public ItemType TypeOfItem => ItemType.Document;
        public byte SerializeVersion => 1;

        /// <summary>For DeserializeChild: the data follows through DeserializeData.</summary>
        public Document()
        {
        }

        public Document(DocumentMetadata metadata, Element parent)
        {
            documentMetadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
            ParentFolder = parent;
        }

        public override string GetDisplayName() => documentMetadata?.FileName ?? string.Empty;

        public override NSEItemAttributes GetAttributes(NSEItemAttributes attributes) =>
            attributes | NSEItemAttributes.CanCopy | NSEItemAttributes.CanLink | NSEItemAttributes.CanDelete | NSEItemAttributes.CanRename;

        public override void Serialize(BinaryWriter writer)
        {
            ItemSerializeHeader.WriteHeader(writer, this);
            SerializeData(writer);
        }

        /// <summary>Payload: ItemUri, FileName.</summary>
        public void SerializeData(BinaryWriter writer)
        {
            ItemSerializeHeader.WriteString(writer, documentMetadata?.ItemUri);
            ItemSerializeHeader.WriteString(writer, documentMetadata?.FileName);
        }

        public void DeserializeData(BinaryReader reader, byte version)
        {
            if (version != 1)
                throw new ArgumentOutOfRangeException(nameof(version), $"The version '{version}' is not supported!");
            var uri = ItemSerializeHeader.ReadString(reader);
            var name = ItemSerializeHeader.ReadString(reader);
            documentMetadata = new DocumentMetadata(uri) { FileName = name };
        }

        private string MirrorPath => Worker.GetMirrorPath((NSEFolder)ParentFolder, documentMetadata.FileName);

        /// <summary>Creates the placeholder and its ".remote" companion (no download); returns the mirror path, or null on failure.</summary>
        internal string EnsureMirrorItemCreated()
        {
            try
            {
                var mirrorPath = MirrorPath;
                if (!File.Exists(mirrorPath + Common.Worker.RemoteSuffix))
                {
                    Syncer.CreateMirrorFile(mirrorPath, 0);
                    Syncer.MarkFileSynced(mirrorPath, documentMetadata);
                }
                return mirrorPath;
            }
            catch (Exception ex)
            {
                log.Error(ex, "EnsureMirrorItemCreated({FileName}) failed", documentMetadata?.FileName);
                return null;
            }
        }

        /// <summary>Fetches the content into the mirror (see DocumentMetadata.DownloadItem); the path, or null on cancel/failure.</summary>
        internal string DownloadItem()
        {
            try
            {
                return documentMetadata.DownloadItem(MirrorPath);
            }
            catch (Exception ex)
            {
                log.Error(ex, "DownloadItem({FileName}) failed", documentMetadata?.FileName);
                return null;
            }
        }

        public override string ToString() => $"Document: {documentMetadata?.FileName} ({documentMetadata?.ItemUri})";
    }
}
