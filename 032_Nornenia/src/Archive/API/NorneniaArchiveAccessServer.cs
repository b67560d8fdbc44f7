/*
 * Defines the hook points of an archive server: before and after events around content, document,
 * file and rollback operations, plus events that translate or seed user properties and one that
 * can supply a retention time. Internal On… methods raise them. Each builds a fresh args object,
 * copies the archive and the connection and transaction from OperativeData into it, stamps the
 * event type and invokes the subscribers. Most Before raisers return the final Handled flag to the
 * caller. Some pass ref values so handlers can substitute a result. ClearEventHandlers detaches
 * every subscriber, and concrete servers derive from this class and supply ConfigFile.
 */
using System;
using System.Collections.Generic;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;
using System.Data;

namespace Nornenia.Archive.API
{
    #region using

    #endregion 

    /// <summary>
    /// Abstract base for concrete archive servers; it holds the event surface, and derived classes
    /// add the configuration source through ConfigFile.
    /// </summary>
    public abstract class NorneniaArchiveAccessServer : NorneniaArchiveAccess
    {
        #region Events

        #region Types

        public enum SessionEventType
        {
            connect,
            disconnect
        }
        

        /// <summary>
        /// Members take implicit numbering by position, so inserting or reordering names shifts the
        /// numeric value of every later member; the raisers stamp one of these into
        /// ArchiveEventArgs.Type so a handler attached to several events can tell which one fired.
        /// </summary>
        public enum ArchiveEventType
        {
            BeforeContentCreate,
            AfterContentCreate,
            BeforeContentDelete,
            AfterContentDelete,
            BeforeContentChange,
            AfterContentChange,
            BeforeDocumentCreate,
            AfterDocumentCreate,
            BeforeDocumentChange,
            AfterDocumentChange,
            AfterContentMetaData,
            BeforeContentMetaData,
            BeforeDocumentDelete,
            AfterDocumentDelete,
            BeforeDocumentCheckIn,
            AfterDocumentCheckIn,
            BeforeDocumentCheckOut,
            AfterDocumentCheckOut,
            AfterDocumentRetrieve,
            AfterDocumentListRetrieve,
            BeforeFileRead,
            AfterFileRead,
            BeforeFileSave,
            AfterFileSave,
            BeforeFileDelete,
            AfterFileDelete,
            BeforeFileRollback,
            AfterFileRollback,
            BeforeDocumentPurge,
            AfterDocumentPurge,
            BeforeDocumentDeleteLogical,
            AfterDocumentDeleteLogical,
            BeforeDocumentRestoreLogical,
            AfterDocumentRestoreLogical

        }

        /// <summary>
        /// Carries the database connection and transaction of the operation in progress;
        /// FillArchiveEventArgs copies both into the args so handlers can work inside the same
        /// transaction instead of opening their own.
        /// </summary>
        internal abstract class OperativeData
        {
            public NorneniaDBConnection Connection;
            public IDbTransaction Transaction;

            /// <summary>
            /// Protected so only derived types can be created; callers hand a concrete subclass to
            /// the On… raisers or pass null when no database context exists.
            /// </summary>
            protected OperativeData() { }
        }

        #endregion

        #region Args

        /// <summary>
        /// Passed to the four user-property events; it carries no connection or transaction because
        /// its raisers skip FillArchiveEventArgs.
        /// </summary>
        [Serializable]
		public class UserPropertiesEventArgs : EventArgs
		{
            INorneniaArchive archive;
            /// <summary>
            /// The raisers place the caller's dictionary here rather than a new one, so a handler
            /// edits the properties by changing this dictionary in place.
            /// </summary>
            IDictionary<string, IDescValue> userProps;
            /// <summary>
            /// True when the properties belong to a content item, false when they belong to a
            /// document; the raisers pass the caller's flag through unchanged.
            /// </summary>
            bool forContent;

            public UserPropertiesEventArgs() : base() { }

            public INorneniaArchive Archive
            {
                get { return archive; }
                // Internal setters let only this assembly fill the args; handlers in other
                // assemblies can read these values but not replace them.
                internal set { archive = value; }
            }

            public IDictionary<string, IDescValue> UserProps
            {
                get { return userProps; }
                internal set { userProps = value; }
            }
            public bool ForContent
            {
                get { return forContent; }
                internal set { forContent = value; }
            }
		}

        /// <summary>
        /// Adds a metadata dictionary to the content args; unlike most values here MetaData has a
        /// public setter, so a handler may replace the whole dictionary and not only edit it.
        /// </summary>
        [Serializable]
        public class ContentMetaDataEventArgs : ContentEventArgs
        {
            Dictionary<string, object> metaData;

            public ContentMetaDataEventArgs () : base() { }
            
            public Dictionary<string, object> MetaData
            {
                get { return metaData; }
                set { metaData = value; }
            }
        }

        /// <summary>
        /// Common base for the archive-operation args; the four properties below are filled by
        /// FillArchiveEventArgs plus an explicit Type assignment in each raiser.
        /// </summary>
        [Serializable]
        public class ArchiveEventArgs : EventArgs
        {
            INorneniaArchive archive;
            /// <summary>
            /// Null when the raiser received no OperativeData.
            /// </summary>
            NorneniaDBConnection connection;
            /// <summary>
            /// Null under the same condition as Connection, and also when the OperativeData itself
            /// holds no transaction.
            /// </summary>
            IDbTransaction transaction;
            ArchiveEventType type;


            public ArchiveEventArgs() : base() { }

            public INorneniaArchive Archive
            {
                get { return archive; }
                internal set { archive = value; }
            }

            public NorneniaDBConnection Connection
            {
                get { return connection; }
                internal set { connection = value; }
            }

            public IDbTransaction Transaction
            {
                get { return transaction; }
                internal set { transaction = value; }
            }

            public ArchiveEventType Type
            {
                get { return type; }
                internal set { type = value; }
            }
        }

        /// <summary>
        /// Args for content events; Document and Content are set only inside the assembly, while
        /// Handled is the one value a handler can write back.
        /// </summary>
        [Serializable]
        public class ContentEventArgs : ArchiveEventArgs
        {
            IDocument document;
            IContent content;
            bool handled;

            public ContentEventArgs () : base() { }

            public IDocument Document
            {
                get { return document; }
                internal set { document = value; }
            }

            public IContent Content
            {
                get { return content; }
                internal set { content = value; }
            }

            /// <summary>
            /// Read back by the Before raisers and returned to their caller; the After raisers
            /// never look at it.
            /// </summary>
            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Like DocumentEventArgs but identifies the document only by its EID, which is what the
        /// delete, purge, logical delete/restore and check-in/out raisers receive.
        /// </summary>
        [Serializable]
        public class EidEventArgs : ArchiveEventArgs
        {
            EID document;
            bool handled;

            public EidEventArgs() : base() { }

            public EID Document
            {
                get { return document; }
                internal set { document = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Document has a public setter here, but none of the raisers reads it back after invoking
        /// the handlers, so replacing it does not reach the caller.
        /// </summary>
        [Serializable]
        public class DocumentEventArgs : ArchiveEventArgs
        {
            IDocument document;
            bool handled;

            public DocumentEventArgs() : base() { }

            public IDocument Document
            {
                get { return document; }
                set { document = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Used only for AfterDocumentListRetrieve; its raiser does not read Documents or Handled
        /// back.
        /// </summary>
        [Serializable]
        public class DocumentListEventArgs : ArchiveEventArgs
        {
            IList<IDocument> documents;
            bool handled;

            public DocumentListEventArgs() : base() { }

            public IList<IDocument> Documents
            {
                get { return documents; }
                set { documents = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// The save raisers copy the HSM scheme and retention values in; the three have public
        /// setters, but the raisers return only Handled, so a handler's changes to them are not
        /// passed back to the caller.
        /// </summary>
        [Serializable]
        public class FileSaveEventArgs : ArchiveEventArgs
        {
            bool handled;
            INorneniaFileInfo info;
            int hsmScheme;
            int retentionTimeMonths;
            /// <summary>
            /// Null is allowed, and the raisers pass the caller's value through as is.
            /// </summary>
            DateTime? retentionDate;

            public FileSaveEventArgs() : base() { }

            public INorneniaFileInfo Info
            {
                get { return info; }
                internal set { info = value; }
            }

            public int HsmScheme
            {
                get { return hsmScheme; }
                set { hsmScheme = value; }
            }

            public int RetentionTimeMonths
            {
                get { return retentionTimeMonths; }
                set { retentionTimeMonths = value; }
            }

            public DateTime? RetentionDate
            {
                get { return retentionDate; }
                set { retentionDate = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Shared by BeforeFileRead and AfterFileRead; FileOut is the one value both raisers copy
        /// back to the caller's ref argument.
        /// </summary>
        [Serializable]
        public class FileReadEventArgs : ArchiveEventArgs
        {
            FileID fileId;
            FileOut fileOut;
            bool handled;

            public FileReadEventArgs() : base() { }

            public FileID FileId
            {
                get { return fileId; }
                set { fileId = value; }
            }

            public FileOut FileOut
            {
                get { return fileOut; }
                set { fileOut = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Identifies a single file for the file-delete events.
        /// </summary>
        [Serializable]
        public class FileDeleteEventArgs : ArchiveEventArgs
        {
            FileID file;
            bool handled;

            public FileDeleteEventArgs() : base() { }

            public FileID File
            {
                get { return file; }
                set { file = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

        /// <summary>
        /// Holds a list of files for the rollback events; the raisers pass the caller's list
        /// itself.
        /// </summary>
        [Serializable]
        public class FilesDeleteEventArgs : ArchiveEventArgs
        {
            IList<FileID> files;
            bool handled;

            public FilesDeleteEventArgs() : base() { }

            public IList<FileID> Files
            {
                get { return files; }
                set { files = value; }
            }

            public bool Handled
            {
                get { return handled; }
                set { handled = value; }
            }
        }

		/// <summary>
		/// Extends DocumentEventArgs with a month count; OnRetrievingRetentionTime copies the count
		/// back only when a handler sets Handled.
		/// </summary>
		[Serializable]
		public class RetentionTimeEventArgs : DocumentEventArgs
		{
            int retentionTimeMonths;

			public RetentionTimeEventArgs() : base() { }

            public int RetentionTimeMonths
            {
                get { return retentionTimeMonths; }
                set { retentionTimeMonths = value; }
            }
		}
		#endregion

		#region Delegates

		/// <summary>
		/// All of these delegates take only the args object and no sender; handlers reach the
		/// archive through args.Archive.
		/// </summary>
		public delegate void TranslateUserPropsEventHandler(UserPropertiesEventArgs args);

		public delegate void ReadRetentionTimeEventHandler(RetentionTimeEventArgs args);

        public delegate void ContentEventHandler(ContentEventArgs args);

        public delegate void DocumentEventHandler(DocumentEventArgs args);

        public delegate void DocumentEidEventHandler(EidEventArgs args);

        public delegate void FileSaveEventHandler(FileSaveEventArgs args);

        public delegate void FileReadEventHandler(FileReadEventArgs args);

        public delegate void FileDeleteEventHandler(FileDeleteEventArgs args);

        public delegate void FilesDeleteEventHandler(FilesDeleteEventArgs args);

        public delegate void DocumentListRetrieveEventHandler(DocumentListEventArgs args);

		#endregion
        

		#region Event Handlers

		/// <summary>
		/// Raised without a connection, transaction or event type; handlers change the properties
		/// inside args.UserProps.
		/// </summary>
		public event TranslateUserPropsEventHandler TranslateUserPropsForServer;

		public event TranslateUserPropsEventHandler TranslateUserPropsForClient;

		/// <summary>
		/// Raised like the translate events, with the same args shape.
		/// </summary>
		public event TranslateUserPropsEventHandler DocumentTemplateUserProps;

		public event TranslateUserPropsEventHandler ContentTemplateUserProps;

		/// <summary>
		/// The handler can override the retention time by setting RetentionTimeMonths and Handled.
		/// </summary>
		public event ReadRetentionTimeEventHandler ReadingRetentionTime;

		/// <summary>
		/// For the Before events with a bool raiser, all subscribers share one args object and run
		/// in order, so the Handled value left by the last one to touch it is what the raiser
		/// returns.
		/// </summary>
		public event ContentEventHandler BeforeContentMetaData;

		public event ContentEventHandler AfterContentMetaData;

		public event ContentEventHandler BeforeContentCreate;

		public event ContentEventHandler AfterContentCreate;

		public event ContentEventHandler BeforeContentDelete;

		public event ContentEventHandler AfterContentDelete;

		public event ContentEventHandler BeforeContentChange;

		public event ContentEventHandler AfterContentChange;

		public event DocumentEventHandler BeforeDocumentCreate;

		public event DocumentEventHandler AfterDocumentCreate;

		public event DocumentEventHandler BeforeDocumentChange;

		public event DocumentEventHandler AfterDocumentChange;

		public event DocumentEidEventHandler BeforeDocumentDelete;

		public event DocumentEidEventHandler AfterDocumentDelete;

        public event DocumentEidEventHandler BeforeDocumentPurge;

        public event DocumentEidEventHandler AfterDocumentPurge;

        public event DocumentEidEventHandler BeforeDocumentDeleteLogical;

        public event DocumentEidEventHandler AfterDocumentDeleteLogical;

        public event DocumentEidEventHandler BeforeDocumentRestoreLogical;

        public event DocumentEidEventHandler AfterDocumentRestoreLogical;

		public event DocumentEidEventHandler BeforeDocumentCheckIn;

		public event DocumentEidEventHandler AfterDocumentCheckIn;

		public event DocumentEidEventHandler BeforeDocumentCheckOut;

		public event DocumentEidEventHandler AfterDocumentCheckOut;

		public event DocumentEventHandler AfterDocumentRetrieve;

		public event DocumentListRetrieveEventHandler AfterDocumentListRetrieve;

		public event FileReadEventHandler BeforeFileRead;

		public event FileReadEventHandler AfterFileRead;

		public event FileSaveEventHandler BeforeFileSave;

		public event FileSaveEventHandler AfterFileSave;

		public event FileDeleteEventHandler BeforeFileDelete;

		public event FileDeleteEventHandler AfterFileDelete;

		public event FilesDeleteEventHandler BeforeFileRollback;

		public event FilesDeleteEventHandler AfterFileRollback;

		#endregion

		#region Event Handler Methods

        /// <summary>
        /// Field-like events can be set to null only inside the declaring class, so this is the one
        /// way to drop all subscribers at once; it covers all 39 events declared above.
        /// </summary>
        internal void ClearEventHandlers()
        {
            TranslateUserPropsForServer = null;
            TranslateUserPropsForClient = null;
            DocumentTemplateUserProps = null;
            ContentTemplateUserProps = null;
            ReadingRetentionTime = null;
            BeforeContentMetaData = null;
            AfterContentMetaData = null;
            BeforeContentCreate = null;
            AfterContentCreate = null;
            BeforeContentDelete = null;
            AfterContentDelete = null;
            BeforeContentChange = null;
            AfterContentChange = null;
            BeforeDocumentCreate = null;
            AfterDocumentCreate = null;
            BeforeDocumentChange = null;
            AfterDocumentChange = null;
            BeforeDocumentDelete = null;
            AfterDocumentDelete = null;
            BeforeDocumentPurge = null;
            AfterDocumentPurge = null;
            BeforeDocumentDeleteLogical = null;
            AfterDocumentDeleteLogical = null;
            BeforeDocumentRestoreLogical = null;
            AfterDocumentRestoreLogical = null;
            BeforeDocumentCheckIn = null;
            AfterDocumentCheckIn = null;
            BeforeDocumentCheckOut = null;
            AfterDocumentCheckOut = null;
            AfterDocumentRetrieve = null;
            AfterDocumentListRetrieve = null;
            BeforeFileRead = null;
            AfterFileRead = null;
            BeforeFileSave = null;
            AfterFileSave = null;
            BeforeFileDelete = null;
            AfterFileDelete = null;
            BeforeFileRollback = null;
            AfterFileRollback = null;
        }

        /// <summary>
        /// Shared by all raisers except the four user-property ones; a null operativeData yields
        /// null Connection and Transaction rather than an exception.
        /// </summary>
        private static void FillArchiveEventArgs(INorneniaArchive archive, OperativeData operativeData, ArchiveEventArgs resArgs)
        {
            resArgs.Archive = archive;
            resArgs.Connection = operativeData == null ? null : operativeData.Connection;
            resArgs.Transaction = operativeData == null ? null : operativeData.Transaction;
        }

        /// <summary>
        /// Returns false when nobody is subscribed; otherwise returns whatever Handled ends up as
        /// after every handler has run.
        /// </summary>
        internal bool OnBeforeContentCreate(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IContent cont)
        {
            bool res = false;
            if (BeforeContentCreate != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeContentCreate;
                args.Document = doc;
                args.Content = cont;
                BeforeContentCreate(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// One args object is reused for the whole list, with only Content changing per iteration;
        /// a handler that keeps a reference to args sees it change on the next call.
        /// </summary>
        internal void OnAfterContentCreate(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IList<InternalCont> addedConts)
        {
            if (AfterContentCreate != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterContentCreate;
                args.Document = doc;
                // An empty list raises no event at all, and a null list throws a
                // NullReferenceException here because foreach enumerates it.
                foreach (IContent cont in addedConts)
                {
                    args.Content = cont;
                    AfterContentCreate(args);
                }
            }
        }

        /// <summary>
        /// metaData is replaced by args.MetaData only when Handled is true. For example, if a
        /// handler adds a key to the dictionary but leaves Handled false, the caller still sees the
        /// key because the same dictionary object is shared; if the handler assigns a new
        /// dictionary with Handled false, the new one is discarded.
        /// </summary>
        internal bool OnBeforeContentMetaData(INorneniaArchive archive, OperativeData operativeData, IDocument doc, 
            IContent cont, ref Dictionary<string, object> metaData)
        {
            bool res = false;
            if (BeforeContentMetaData != null)
            {
                ContentMetaDataEventArgs args = new ContentMetaDataEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeContentMetaData;
                args.Document = doc;
                args.Content = cont;
                args.MetaData = metaData;
                BeforeContentMetaData(args);
                res = args.Handled;
                if (res)
                    metaData = args.MetaData;
            }
            return res;
        }

        /// <summary>
        /// Passes the final metadata to handlers with no return channel; changes are visible to the
        /// caller only through the dictionary object itself.
        /// </summary>
        internal void OnAfterContentMetaData(INorneniaArchive archive, OperativeData operativeData, IDocument doc,
            IContent cont, Dictionary<string, object> metaData)
        {
            if (AfterContentMetaData != null)
            {
                ContentMetaDataEventArgs args = new ContentMetaDataEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterContentMetaData;
                args.Document = doc;
                args.Content = cont;
                args.MetaData = metaData;
                AfterContentMetaData(args);
            }
        }

        /// <summary>
        /// Returns the final Handled value of the shared args, or false with no subscribers.
        /// </summary>
        internal bool OnBeforeContentDelete(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IContent cont)
        {
            bool res = false;
            if (BeforeContentDelete != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeContentDelete;
                args.Document = doc;
                args.Content = cont;
                BeforeContentDelete(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// Fires once for the single content item passed in, unlike the create and change After
        /// raisers, which loop over a list.
        /// </summary>
        internal void OnAfterContentDelete(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IContent cont)
        {
            if (AfterContentDelete != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterContentDelete;
                args.Document = doc;
                args.Content = cont;
                AfterContentDelete(args);
            }
        }

        /// <summary>
        /// Returns the final Handled value, or false when no handler is attached.
        /// </summary>
        internal bool OnBeforeContentChange(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IContent cont)
        {
            bool res = false;
            if (BeforeContentChange != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeContentChange;
                args.Document = doc;
                args.Content = cont;
                BeforeContentChange(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// Works like OnAfterContentCreate: one shared args object, one invocation per changed
        /// content item, and no invocation for an empty list.
        /// </summary>
        internal void OnAfterContentChange(INorneniaArchive archive, OperativeData operativeData, IDocument doc, IList<InternalCont> changedConts)
        {
            if (AfterContentChange != null)
            {
                ContentEventArgs args = new ContentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterContentChange;
                args.Document = doc;
                foreach (IContent cont in changedConts)
                {
                    args.Content = cont;
                    AfterContentChange(args);
                }
            }
        }

        /// <summary>
        /// Returns the Handled flag after all handlers have run, or false with no subscribers.
        /// </summary>
        internal bool OnBeforeDocumentCreate(INorneniaArchive archive, OperativeData operativeData, IDocument doc)
        {
            bool res = false;
            if (BeforeDocumentCreate != null)
            {
                DocumentEventArgs args = new DocumentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentCreate;
                args.Document = doc;
                BeforeDocumentCreate(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// Document is set before the invocation, but the args are not read afterwards, so a
        /// handler that replaces it has no effect here.
        /// </summary>
        internal void OnAfterDocumentCreate(INorneniaArchive archive, OperativeData operativeData, IDocument doc)
        {
            if (AfterDocumentCreate != null)
            {
                DocumentEventArgs args = new DocumentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentCreate;
                args.Document = doc;
                AfterDocumentCreate(args);
            }
        }

        /// <summary>
        /// Returns false when no handler is attached, else the last Handled value.
        /// </summary>
        internal bool OnBeforeDocumentChange(INorneniaArchive archive, OperativeData operativeData, IDocument doc)
        {
            bool res = false;
            if (BeforeDocumentChange != null)
            {
                DocumentEventArgs args = new DocumentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentChange;
                args.Document = doc;
                BeforeDocumentChange(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentChange(INorneniaArchive archive, OperativeData operativeData, IDocument doc)
        {
            if (AfterDocumentChange != null)
            {
                DocumentEventArgs args = new DocumentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentChange;
                args.Document = doc;
                AfterDocumentChange(args);
            }
        }

        /// <summary>
        /// The delete-family raisers below take an EID rather than an IDocument, so handlers get
        /// only the document's identifier.
        /// </summary>
        internal bool OnBeforeDocumentDelete(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentDelete != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentDelete;
                args.Document = doc;
                BeforeDocumentDelete(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentDelete(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentDelete != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentDelete;
                args.Document = doc;
                AfterDocumentDelete(args);
            }
        }

        /// <summary>
        /// Same shape as OnBeforeDocumentDelete but stamps BeforeDocumentPurge, letting a shared
        /// handler tell a purge from an ordinary delete.
        /// </summary>
        internal bool OnBeforeDocumentPurge(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentPurge != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentPurge;
                args.Document = doc;
                BeforeDocumentPurge(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentPurge(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentPurge != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentPurge;
                args.Document = doc;
                AfterDocumentPurge(args);
            }
        }

        /// <summary>
        /// Returns Handled for the logical delete, or false with no subscribers.
        /// </summary>
        internal bool OnBeforeDocumentDeleteLogical(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentDeleteLogical != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentDeleteLogical;
                args.Document = doc;
                BeforeDocumentDeleteLogical(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentDeleteLogical(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentDeleteLogical != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentDeleteLogical;
                args.Document = doc;
                AfterDocumentDeleteLogical(args);
            }
        }

        /// <summary>
        /// Returns Handled for the logical restore, or false with no subscribers.
        /// </summary>
        internal bool OnBeforeDocumentRestoreLogical(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentRestoreLogical != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentRestoreLogical;
                args.Document = doc;
                BeforeDocumentRestoreLogical(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentRestoreLogical(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentRestoreLogical != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentRestoreLogical;
                args.Document = doc;
                AfterDocumentRestoreLogical(args);
            }
        }

        /// <summary>
        /// Returns Handled for check-in, or false when nothing is attached.
        /// </summary>
        internal bool OnBeforeDocumentCheckIn(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentCheckIn != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentCheckIn;
                args.Document = doc;
                BeforeDocumentCheckIn(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentCheckIn(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentCheckIn != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentCheckIn;
                args.Document = doc;
                AfterDocumentCheckIn(args);
            }
        }

        /// <summary>
        /// Returns Handled for check-out, or false when nothing is attached.
        /// </summary>
        internal bool OnBeforeDocumentCheckOut(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            bool res = false;
            if (BeforeDocumentCheckOut != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeDocumentCheckOut;
                args.Document = doc;
                BeforeDocumentCheckOut(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterDocumentCheckOut(INorneniaArchive archive, OperativeData operativeData, EID doc)
        {
            if (AfterDocumentCheckOut != null)
            {
                EidEventArgs args = new EidEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentCheckOut;
                args.Document = doc;
                AfterDocumentCheckOut(args);
            }
        }

        /// <summary>
        /// Raised after a single document is read; there is no matching Before event for retrieval.
        /// </summary>
        internal void OnAfterDocumentRetrieve(INorneniaArchive archive, OperativeData operativeData, IDocument doc)
        {
            if (AfterDocumentRetrieve != null)
            {
                DocumentEventArgs args = new DocumentEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentRetrieve;
                args.Document = doc;
                AfterDocumentRetrieve(args);
            }
        }

        /// <summary>
        /// docs is passed through Helper.ConvertList to present the list as IList&lt;IDocument&gt;;
        /// Documents and Handled are not read back afterwards.
        /// </summary>
        internal void OnAfterDocumentListRetrieve(INorneniaArchive archive, OperativeData operativeData, List<InternalDoc> docs)
        {
            if (AfterDocumentListRetrieve != null)
            {
                DocumentListEventArgs args = new DocumentListEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterDocumentListRetrieve;
                args.Documents = Helper.ConvertList<IDocument, InternalDoc>(docs);
                AfterDocumentListRetrieve(args);
            }
        }

        /// <summary>
        /// Unlike the metadata raiser, fileOut is written back whether or not Handled is set, so
        /// any handler that assigns args.FileOut changes what the caller receives. With no
        /// subscribers, fileOut and the false result are left untouched.
        /// </summary>
        internal bool OnBeforeFileRead(INorneniaArchive archive, OperativeData operativeData, FileID fileId, 
            ref FileOut fileOut)
        {
            bool res = false;
            if (BeforeFileRead != null)
            {
                FileReadEventArgs args = new FileReadEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeFileRead;
                args.FileId = fileId;
                args.FileOut = fileOut;
                BeforeFileRead(args);
                res = args.Handled;
                fileOut = args.FileOut;
            }
            return res;
        }

        /// <summary>
        /// Also writes args.FileOut back to the caller unconditionally, so a handler can substitute
        /// the file output after it has been read.
        /// </summary>
        internal void OnAfterFileRead(INorneniaArchive archive, OperativeData operativeData, FileID fileId, ref FileOut fileOut)
        {
            if (AfterFileRead != null)
            {
                FileReadEventArgs args = new FileReadEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterFileRead;
                args.FileId = fileId;
                args.FileOut = fileOut;
                AfterFileRead(args);
                fileOut = args.FileOut;
            }
        }

        /// <summary>
        /// Only Handled comes back from here; HsmScheme, RetentionTimeMonths and RetentionDate go
        /// to the handlers as inputs only.
        /// </summary>
        internal bool OnBeforeFileSave(INorneniaArchive archive, OperativeData operativeData, INorneniaFileInfo fileInfo, 
            int hsmScheme, int retentionTimeMonths, DateTime? retentionDate)
        {
            bool res = false;
            if (BeforeFileSave != null)
            {
                FileSaveEventArgs args = new FileSaveEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeFileSave;
                args.HsmScheme = hsmScheme;
                args.Info = fileInfo;
                args.RetentionTimeMonths = retentionTimeMonths;
                args.RetentionDate = retentionDate;
                BeforeFileSave(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// Receives the same values as the Before raiser; nothing is read back from the args.
        /// </summary>
        internal void OnAfterFileSave(INorneniaArchive archive, OperativeData operativeData, INorneniaFileInfo fileInfo,
            int hsmScheme, int retentionTimeMonths, DateTime? retentionDate)
        {
            if (AfterFileSave != null)
            {
                FileSaveEventArgs args = new FileSaveEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterFileSave;
                args.HsmScheme = hsmScheme;
                args.Info = fileInfo;
                args.RetentionTimeMonths = retentionTimeMonths;
                args.RetentionDate = retentionDate;
                AfterFileSave(args);
            }
        }

        /// <summary>
        /// Returns Handled for a single file delete, or false with no subscribers.
        /// </summary>
        internal bool OnBeforeFileDelete(INorneniaArchive archive, OperativeData operativeData, FileID fileId)
        {
            bool res = false;
            if (BeforeFileDelete != null)
            {
                FileDeleteEventArgs args = new FileDeleteEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeFileDelete;
                args.File = fileId;
                BeforeFileDelete(args);
                res = args.Handled;
            }
            return res;
        }

        internal void OnAfterFileDelete(INorneniaArchive archive, OperativeData operativeData, FileID fileId)
        {
            if (AfterFileDelete != null)
            { 
                FileDeleteEventArgs args = new FileDeleteEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterFileDelete;
                args.File = fileId;
                AfterFileDelete(args);
            }
        }

        /// <summary>
        /// Raises the BeforeFileRollback event with the whole list in a single invocation, unlike
        /// the content After raisers, which loop per item.
        /// </summary>
        internal bool OnBeforeFilesRollback(INorneniaArchive archive, OperativeData operativeData, IList<FileID> fileIds)
        {
            bool res = false;
            if (BeforeFileRollback != null)
            {
                FilesDeleteEventArgs args = new FilesDeleteEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.BeforeFileRollback;
                args.Files = fileIds;
                BeforeFileRollback(args);
                res = args.Handled;
            }
            return res;
        }

        /// <summary>
        /// One invocation for the whole list; the list object is shared with the caller.
        /// </summary>
        internal void OnAfterFilesRollback(INorneniaArchive archive, OperativeData operativeData, IList<FileID> fileIds)
        {
            if (AfterFileRollback != null)
            {
                FilesDeleteEventArgs args = new FilesDeleteEventArgs();
                FillArchiveEventArgs(archive, operativeData, args);
                args.Type = ArchiveEventType.AfterFileRollback;
                args.Files = fileIds;
                AfterFileRollback(args);
            }
        }

		/// <summary>
		/// Does not call FillArchiveEventArgs, so handlers see a null Connection and Transaction;
		/// the result comes back only through in-place edits to userProps.
		/// </summary>
		internal void OnTranslateUserPropsForServer(INorneniaArchive archive, IDictionary<string, IDescValue> userProps,
			bool forContent)
		{
			if (TranslateUserPropsForServer != null)
			{
				UserPropertiesEventArgs args = new UserPropertiesEventArgs();
				args.Archive = archive;
				args.UserProps = userProps;
				args.ForContent = forContent;
				TranslateUserPropsForServer(args);
			}
		}

		/// <summary>
		/// Same mechanism as the server translation: the caller's dictionary is edited in place by
		/// the handlers.
		/// </summary>
		internal void OnTranslateUserPropsForClient(INorneniaArchive archive, IDictionary<string, IDescValue> userProps,
			bool forContent)
		{
			if (TranslateUserPropsForClient != null)
			{
				UserPropertiesEventArgs args = new UserPropertiesEventArgs();
				args.Archive = archive;
				args.UserProps = userProps;
				args.ForContent = forContent;
				TranslateUserPropsForClient(args);
			}
		}

		/// <summary>
		/// Raised with the caller's dictionary, so any properties a handler adds or changes stay in
		/// it after the call.
		/// </summary>
		internal void OnDocumentTemplateUserProps(INorneniaArchive archive, IDictionary<string, IDescValue> userProps,
			bool forContent)
		{
			if (DocumentTemplateUserProps != null)
			{
				UserPropertiesEventArgs args = new UserPropertiesEventArgs();
				args.Archive = archive;
				args.UserProps = userProps;
				args.ForContent = forContent;
				DocumentTemplateUserProps(args);
			}
		}

		/// <summary>
		/// Identical mechanism to OnDocumentTemplateUserProps, raising ContentTemplateUserProps
		/// instead.
		/// </summary>
		internal void OnContentTemplateUserProps(INorneniaArchive archive, IDictionary<string, IDescValue> userProps,
			bool forContent)
		{
			if (ContentTemplateUserProps != null)
			{
				UserPropertiesEventArgs args = new UserPropertiesEventArgs();
				args.Archive = archive;
				args.UserProps = userProps;
				args.ForContent = forContent;
				ContentTemplateUserProps(args);
			}
		}

		/// <summary>
		/// Example: called with retentionTimeInMonths 12, a handler that sets RetentionTimeMonths
		/// to 24 and Handled to true makes the caller see 24 and a true result; if the handler
		/// leaves Handled false, the value stays 12 and the result is false.
		/// </summary>
		internal bool OnRetrievingRetentionTime(INorneniaArchive archive, OperativeData operativeData,
            IDocument doc, ref int retentionTimeInMonths)
		{
            bool res = false;
			if (ReadingRetentionTime != null)
			{
				RetentionTimeEventArgs args = new RetentionTimeEventArgs();
				FillArchiveEventArgs(archive, operativeData, args);
				args.Document = doc;
                args.RetentionTimeMonths = retentionTimeInMonths;
                ReadingRetentionTime(args);
                res = args.Handled;
                if (res)
                    retentionTimeInMonths = args.RetentionTimeMonths;
			}
            return res;
		}

        internal bool OnSessionEvent(INorneniaArchive archive, SessionEventType eventType)
        {
            return false;
        }
		#endregion

		#endregion

        #region ConfigFile

        /// <summary>
        /// Each concrete server supplies this value; the class itself never reads it.
        /// </summary>
        public abstract string ConfigFile { get; }

        #endregion
    }
}
