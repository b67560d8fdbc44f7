/*
 * Defines three serializable archive exceptions and two plain holder classes. Each exception
 * passes its values to the base class through MakeArgs and reads them back by position in typed
 * properties. All three exceptions return the same resource path. FileDeniedException also builds
 * its own message from a resource string and a readable file size. DocumentArchiveOptions keeps a
 * retention month count and a retention date mutually exclusive, and can copy its choices onto a
 * document description.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    /// <summary>
    /// Исключение, возникающее, когда из интерфейса к документу, имеющему статус Removed, запрашиваются бизнес-данные
    /// </summary>
    [Serializable]
    public class DocumentDeletedLogicalException: NorneniaException
    {
        #region Constructors

        public DocumentDeletedLogicalException(SerializationInfo info, StreamingContext context): base(info, context)
        {
        }

        /// <summary>
        /// The EID becomes the only packed argument, at index 0, which Eid and EidString read.
        /// </summary>
        public DocumentDeletedLogicalException(object thrower, EID eid): base(thrower, MakeArgs(eid))
        {
        }

        #endregion Constructors

        public EID Eid {
            get {
                // The cast uses as, so a first argument that is not an EID yields null rather than
                // an exception.
                return args[0] as EID;
            }
        }
        
        public string EidString {
            get {
                return args[0].ToString();
            }
        }

        protected override string ResourcePath () {
            return "cyroRel.Archive.Resources.exceptions";
        }
    }

    /// <summary>
    /// Класс исключений доступа к архиву
    /// </summary>
    [Serializable]
    public class NorneniaConnectionRefused : NorneniaException
    {
        #region Constructors
        public NorneniaConnectionRefused(SerializationInfo info, StreamingContext context): base(info, context)
        {
        }

        /// <summary>
        /// The user and machine are packed in that order as arguments 0 and 1; this class adds no
        /// properties to read them back.
        /// </summary>
        public NorneniaConnectionRefused(object thrower, string user, string machine) : base (thrower, MakeArgs(user, machine))
        {
        }
        #endregion Constructors

        protected override string ResourcePath () {
            return "cyroRel.Archive.Resources.exceptions";
        }
    }

    /// <summary>
    /// Описывает исключение отказа от загрузки файла в архив.
    /// </summary>
    [Serializable]
    public class FileDeniedException : NorneniaException
    {
        #region Constructors
        public FileDeniedException (SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }

        /// <summary>
        /// Создать исключение с заполненными аргументами
        /// </summary>
        public FileDeniedException(object thrower, string fileName, long fileSize) : base (thrower, MakeArgs(fileName, fileSize))
        {
        }
        #endregion Constructors

        public string FileName {
            get {
                return Convert.ToString(args[0]);
            }
        }

        public long FileSize {
            get {
                return Convert.ToInt64(args[1]);
            }
        }

        /// <summary>
        /// Below 10240 bytes the exact byte count is shown. Above that, the value is divided by
        /// 1024 until it falls under 4096 or reaches terabytes, then rounded. For example, 10240
        /// gives "10 кБ" and 5242880 gives 5120 kB, which is not under 4096, so it becomes "5 МБ".
        /// Math.Round uses banker's rounding by default.
        /// </summary>
        public static string FormatSize (long size) {
            if (size < 1024 * 10) {
                return string.Format("{0} Б", size);
            } else {
                double d = size / 1024.0;
                if (d < 4 * 1024) {
                    return string.Format("{0} кБ", Math.Round(d));
                } else {
                    d /= 1024;
                    if (d < 4 * 1024) {
                        return string.Format("{0} МБ", Math.Round(d));
                    } else {
                        d /= 1024;
                        if (d < 4 * 1024) {
                            return string.Format("{0} ГБ", Math.Round(d));
                        } else {
                            d /= 1024;
                            return string.Format("{0} ТБ", Math.Round(d));
                        }
                    }
                }
            }
        }

        protected override string ResourcePath () {
            return "cyroRel.Archive.Resources.exceptions";
        }

        public override string Message {
            get {
                // The resource base name is the assembly name, then ".Resources.", then
                // ResourcePath(). Entry ex1000010 is formatted with the file name as {0} and the
                // FormatSize text as {1}. A new ResourceManager is created on every read.
                return string.Format(new System.Resources.ResourceManager(this.GetType().Assembly.GetName().Name + ".Resources." + ResourcePath(), this.GetType().Assembly).GetString("ex1000010"), FileName, FormatSize(FileSize));
            }
        }
    }

    /// <summary>
    /// Holds the storage choices that SetToDocument applies to a document description.
    /// </summary>
    public class DocumentArchiveOptions {
        private int? explicitRetentionTimeMonths;
        private DateTime? explicitRetentionDate;
        private int explicitStorageSchemeId;

        public DocumentArchiveOptions () {
        }

        public int? ExplicitRetentionTimeMonths {
            get {
                return explicitRetentionTimeMonths;
            }
            // Setting the months clears the date, even when the new value is null, so at most one
            // retention form is held.
            set {
                explicitRetentionTimeMonths = value;
                explicitRetentionDate = null;
            }
        }

        public DateTime? ExplicitRetentionDate {
            get {
                return explicitRetentionDate;
            }
            // Mirrors the months setter: assigning a date, or null, clears the month count.
            set {
                explicitRetentionDate = value;
                explicitRetentionTimeMonths = null;
            }
        }

        public int ExplicitStorageSchemeId {
            get {
                return explicitStorageSchemeId;
            }
            set {
                explicitStorageSchemeId = value;
            }
        }

        /// <summary>
        /// The scheme id is always copied, including the default 0. A retention value is copied
        /// only when set, so a value the document already holds is kept when neither is set here.
        /// </summary>
        public void SetToDocument (IDocumentDescription doc) {
            doc.ExplicitStorageSchemeId = ExplicitStorageSchemeId;
            if (ExplicitRetentionDate.HasValue)
                doc.ExplicitRetentionDate = ExplicitRetentionDate;
            if (ExplicitRetentionTimeMonths.HasValue)
                doc.ExplicitRetentionTimeMonths = ExplicitRetentionTimeMonths;
        }
    }

    /// <summary>
    /// Describes one file in a purge, with Error holding any failure for that file and null
    /// otherwise.
    /// </summary>
    public class PurgeFileInfo {
        private FileID file;
        private string name;
        private long size;
        private DateTime modified;
        private Exception error;

        public PurgeFileInfo () {
        }

        public FileID File {
            get {
                return file;
            }
            set {
                file = value;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public long Size {
            get {
                return size;
            }
            set {
                size = value;
            }
        }

        public DateTime Modified {
            get {
                return modified;
            }
            set {
                modified = value;
            }
        }

        public Exception Error {
            get {
                return error;
            }
            set {
                error = value;
            }
        }
    }
}
