/*
 * Builds metadata objects for hierarchy documents, identified by an item URI and tagged with the
 * current configuration's environment name when one is available. While online, a thumbnail is
 * fetched synchronously from the hierarchy provider. Any failure or empty result falls back to the
 * file-type icon for FileName. refresh clears the held document, its serialized bytes and the
 * locally set version, file name and author, so later reads go back through the Document lookup. A
 * static helper maps a mailbox item onto a HierarchyDocument and carries the mail headers as extra
 * fields.
 */
using System;
using System.IO;
using Nornenia.Unify.Common;
using cyroRel.API;

namespace cyroRel.Shell.Metadata
{
    [Serializable]
    public partial class DocumentMetadata : BaseMetadata, IDocumentMetadata
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DocumentMetadata));
        private static readonly object locker = new object();

        /// <summary>
        /// Every constructor chains here, so EnvironmentName is assigned only when both the
        /// provider and its configuration exist; otherwise it is left unchanged.
        /// </summary>
        public DocumentMetadata()
        {
            if (Worker.Instance.HierarchyProvider != null && Worker.Instance.HierarchyProvider.Configuration != null)
                EnvironmentName = Worker.Instance.HierarchyProvider.Configuration.EnvironmentName;
        }

        /// <summary>
        /// Taking the URI from doc keeps ItemUri and Document consistent, and a null doc throws
        /// before anything is assigned.
        /// </summary>
        public DocumentMetadata(HierarchyDocument doc)
            : this()
        {
            this.ItemUri = doc.ItemUri;
            this.Document = doc;
        }

        /// <summary>
        /// Only the URI is kept; the document is resolved on the first read of Document.
        /// </summary>
        public DocumentMetadata(string itemUri)
            : this()
        {
            this.ItemUri = itemUri;
        }

        public System.Drawing.Bitmap GetThumbnailPreview()
        {
            // In offline mode the provider is never called and the file icon is returned directly.
            if (!Worker.Instance.IsOffline)
            {
                try
                {
                    // RunSync blocks the caller until the asynchronous provider call has finished.
                    HierarchyProviderResult<byte[]> txResult = AsyncHelpers.RunSync<HierarchyProviderResult<byte[]>>(() => Worker.Instance.HierarchyProvider.Document_GetThumbnailAsync(this.ItemUri));
                    // A failed operation, a null payload or a zero-length array all fall through
                    // to the icon below.
                    if (txResult.OperationResult == HierarchyProviderOperationResult.Success && txResult.Result != null && txResult.Result.Length > 0)
                    {
                        // The decoded image is copied into a new bitmap before the stream is disposed,
                        // because GDI+ reads lazily from the source stream.
                        using (MemoryStream newMStreamImg = new MemoryStream(txResult.Result))
                        {
                            // The copy does not depend on the source stream once it is returned.
                            using (System.Drawing.Image decodedImg = System.Drawing.Image.FromStream(newMStreamImg))
                                return new System.Drawing.Bitmap(decodedImg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the provider call or from decoding the image are logged and
                    // swallowed, so the caller still gets an icon.
                    log.Exception(ex, "GetThumbnailPreview() failed");
                }
            }
            // FileName may come from the document's WebDavName, so this line can itself trigger a
            // Document load.
            return cyroRel.API.IconCreator.GetFileIcon(this.FileName).ToBitmap();
        }

        /// <summary>
        /// Resetting Version to -1 and the name and author to empty makes their getters fall back
        /// to the document again, and clearing _document and the bytes forces the next read to go
        /// back to the cache or provider.
        /// </summary>
        public override void refresh()
        {
            base.refresh();
            _document = null;
            _serializedDocument = null;
            Version = -1;
            FileName = string.Empty;
            Author = string.Empty;
        }

        /// <summary>
        /// Missing received or modified dates become DateTime.MinValue; extension and import name
        /// are split from WebDavName, so report.msg gives .msg and report.
        /// </summary>
        public static HierarchyDocument ConvertMailBoxDocumentToHierarchyDocument(MailBoxDocument mail)
        {
            return new HierarchyDocument
            {
                ItemUri = mail.ItemURI,
                WebDavName = mail.WebDavName,
                FileSize = mail.FileSize,
                CreationDate = mail.Mail_ReceivedDate.HasValue ? mail.Mail_ReceivedDate.Value : DateTime.MinValue,
                Extension = System.IO.Path.GetExtension(mail.WebDavName),
                ImportName = System.IO.Path.GetFileNameWithoutExtension(mail.WebDavName),
                Version = mail.Version,
                ModifiedDate = mail.ModifiedDate.HasValue ? mail.ModifiedDate.Value : DateTime.MinValue,
                ExtraFields = new System.Collections.Generic.Dictionary<DocumentField, HierarchyItemExtraField>
                {
                    { DocumentField.MailFrom, new TextExtraField() { Value = mail.Mail_FROM } },
                    { DocumentField.MailTo, new TextExtraField() { Value = mail.Mail_TO } },
                    { DocumentField.MailCC, new TextExtraField() { Value = mail.Mail_CC } },
                    { DocumentField.MailBCC, new TextExtraField() { Value = mail.Mail_BCC } },
                    { DocumentField.MailSubject, new TextExtraField() { Value = mail.Mail_Subject } },
                    { DocumentField.MailArchiveID, new TextExtraField() { Value = mail.ArchiveID } },
                    { DocumentField.MailAttachmentCount, new NumberExtraField() { Value = mail.AttachmentCount } },
                }
            };
        }
    }
}
