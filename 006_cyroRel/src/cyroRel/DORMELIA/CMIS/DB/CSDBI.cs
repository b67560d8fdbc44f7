/*
 * Describes six database tables as column metadata, one class per table, each deriving from
 * NorneniaDBTableInfo and exposing one public ColumnInfo field per column. Each ColumnInfo is
 * built from the column name, its DbType, a quoted type token, a LenType saying how the size is
 * expressed, a size, a scale and a flag that is true for columns such as ParentId and Data. Each
 * class offers two constructors: one hands the table name and a NorneniaDBConnection to the base
 * class, the other calls the parameterless base constructor and sets only TableName, with no
 * connection.
 */
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System.Data;

namespace cyroRel.DORMELIA.CMIS.DB
{
    public class IP_CSSC_X_TYPE : NorneniaDBTableInfo
    {
        /// <summary>
        /// For Int32 columns declared with LenType.Precision, the size 10 equals the digit count of
        /// int.MaxValue, 2147483647. The Int64 columns below use 19, the digit count of
        /// 9223372036854775807, and Int16 uses 5, the digit count of 32767.
        /// </summary>
        public ColumnInfo Id = new ColumnInfo("Id", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo TypeId = new ColumnInfo("TypeId", DbType.String, "%nvarchar%", LenType.Length, 50, 0, false);
        /// <summary>
        /// DbType.AnsiString is non-Unicode text and is paired with the varchar token, while TypeId
        /// above uses DbType.String, which is Unicode text, with nvarchar. For both, LenType.Length
        /// makes 25 or 50 a length rather than a digit count.
        /// </summary>
        public ColumnInfo BaseId = new ColumnInfo("BaseId", DbType.AnsiString, "%varchar%", LenType.Length, 25, 0, false);
        public ColumnInfo ParentId = new ColumnInfo("ParentId", DbType.Int32, "%int32%", LenType.Precision, 10, 0, true);
        public ColumnInfo CreatedBy = new ColumnInfo("CreatedBy", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        /// <summary>
        /// The DateTime columns use LenType.None with size 23 and scale 3, and they are the only
        /// columns in this file with a nonzero scale.
        /// </summary>
        public ColumnInfo CreationDate = new ColumnInfo("CreationDate", DbType.DateTime, "%date%", LenType.None, 23, 3, false);
        public ColumnInfo ModifiedBy = new ColumnInfo("ModifiedBy", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo ModifiedDate = new ColumnInfo("ModifiedDate", DbType.DateTime, "%date%", LenType.None, 23, 3, false);
        /// <summary>
        /// Here Data is Binary with int.MaxValue as its length, whereas the folder and document
        /// tables declare Data as Xml.
        /// </summary>
        public ColumnInfo Data = new ColumnInfo("Data", DbType.Binary, "%varbinary%", LenType.Length, int.MaxValue, 0, true);

        public IP_CSSC_X_TYPE(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        /// <summary>
        /// Because this overload skips the base constructor that takes a connection, the object
        /// holds only the table name set here.
        /// </summary>
        public IP_CSSC_X_TYPE(string fullName) : base() { this.TableName = fullName; }
    }

    /// <summary>
    /// Id, ParentId and Data use wider or different types than in IP_CSSC_X_TYPE: Id and ParentId
    /// are Int64 here, and Data is Xml.
    /// </summary>
    public class IP_CSSC_X_FOLDER : NorneniaDBTableInfo
    {
        public ColumnInfo Id = new ColumnInfo("Id", DbType.Int64, "%int64%", LenType.Precision, 19, 0, false);
        public ColumnInfo Name = new ColumnInfo("Name", DbType.String, "%nvarchar%", LenType.Length, 250, 0, false);
        public ColumnInfo ParentId = new ColumnInfo("ParentId", DbType.Int64, "%int64%", LenType.Precision, 19, 0, true);
        public ColumnInfo Description = new ColumnInfo("Description", DbType.String, "%nvarchar%", LenType.Length, 2000, 0, true);
        public ColumnInfo ObjectTypeId = new ColumnInfo("ObjectTypeId", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo CreatedBy = new ColumnInfo("CreatedBy", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo CreationDate = new ColumnInfo("CreationDate", DbType.DateTime, "%date%", LenType.None, 23, 3, false);
        public ColumnInfo ModifiedBy = new ColumnInfo("ModifiedBy", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo ModifiedDate = new ColumnInfo("ModifiedDate", DbType.DateTime, "%date%", LenType.None, 23, 3, false);
        /// <summary>
        /// FullPath is required and allows 2000 characters, the same size as the optional
        /// Description.
        /// </summary>
        public ColumnInfo FullPath = new ColumnInfo("FullPath", DbType.String, "%nvarchar%", LenType.Length, 2000, 0, false);
        public ColumnInfo Data = new ColumnInfo("Data", DbType.Xml, "%xml%", LenType.None, int.MaxValue, 0, true);
        public ColumnInfo BaseTypeId = new ColumnInfo("BaseTypeId", DbType.Int16, "%int16%", LenType.Precision, 5, 0, false);

        public IP_CSSC_X_FOLDER(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        public IP_CSSC_X_FOLDER(string fullName) : base() { this.TableName = fullName; }
    }

    /// <summary>
    /// FolderId is Int64 and TypeId is Int32, the same types as IP_CSSC_X_FOLDER.Id and
    /// IP_CSSC_X_TYPE.Id.
    /// </summary>
    public class IP_CSSC_X_FOLDER_TYPES : NorneniaDBTableInfo
    {
        public ColumnInfo Id = new ColumnInfo("Id", DbType.Int64, "%int64%", LenType.Precision, 19, 0, false);
        public ColumnInfo FolderId = new ColumnInfo("FolderId", DbType.Int64, "%int64%", LenType.Precision, 19, 0, false);
        public ColumnInfo TypeId = new ColumnInfo("TypeId", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);

        public IP_CSSC_X_FOLDER_TYPES(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        public IP_CSSC_X_FOLDER_TYPES(string fullName) : base() { this.TableName = fullName; }
    }

    public class IP_CSSC_X_DOC : NorneniaDBTableInfo
    {
        public ColumnInfo Id = new ColumnInfo("Id", DbType.Int64, "%int64%", LenType.Precision, 19, 0, false);
        /// <summary>
        /// Docid is non-Unicode text of up to 30 characters, separate from the Int64 Id.
        /// </summary>
        public ColumnInfo Docid = new ColumnInfo("Docid", DbType.AnsiString, "%varchar%", LenType.Length, 30, 0, false);
        public ColumnInfo Version = new ColumnInfo("Version", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo ParentId = new ColumnInfo("ParentId", DbType.Int64, "%int64%", LenType.Precision, 19, 0, true);
        public ColumnInfo ObjectTypeId = new ColumnInfo("ObjectTypeId", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo Data = new ColumnInfo("Data", DbType.Xml, "%xml%", LenType.None, int.MaxValue, 0, true);
        /// <summary>
        /// The Boolean is declared with the int1 token and precision 1.
        /// </summary>
        public ColumnInfo HasContent = new ColumnInfo("HasContent", DbType.Boolean, "%int1%", LenType.Precision, 1, 0, false);

        public IP_CSSC_X_DOC(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        public IP_CSSC_X_DOC(string fullName) : base() { this.TableName = fullName; }
    }

    /// <summary>
    /// This class repeats the Id, Version, Data and HasContent columns of IP_CSSC_X_DOC with the
    /// same types, but it has no Docid, ParentId or ObjectTypeId.
    /// </summary>
    public class IP_CSSC_X_DOC_VER : NorneniaDBTableInfo
    {
        public ColumnInfo Id = new ColumnInfo("Id", DbType.Int64, "%int64%", LenType.Precision, 19, 0, false);
        public ColumnInfo Version = new ColumnInfo("Version", DbType.Int32, "%int32%", LenType.Precision, 10, 0, false);
        public ColumnInfo Data = new ColumnInfo("Data", DbType.Xml, "%xml%", LenType.None, int.MaxValue, 0, true);
        public ColumnInfo HasContent = new ColumnInfo("HasContent", DbType.Boolean, "%int1%", LenType.Precision, 1, 0, false);

        public IP_CSSC_X_DOC_VER(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        public IP_CSSC_X_DOC_VER(string fullName) : base() { this.TableName = fullName; }
    }

    /// <summary>
    /// Column names here are upper case, and every column except DOCID is declared with the flag
    /// set to true.
    /// </summary>
    public class PAMAU_X_DESC : NorneniaDBTableInfo
    {
        public ColumnInfo DOCID = new ColumnInfo("DOCID", DbType.AnsiString, "%varchar%", LenType.Length, 28, 0, false);
        public ColumnInfo WEBDAVNAME = new ColumnInfo("WEBDAVNAME", DbType.String, "%nvarchar%", LenType.Length, 255, 0, true);
        public ColumnInfo DOCNAME = new ColumnInfo("DOCNAME", DbType.String, "%nvarchar%", LenType.Length, 255, 0, true);
        public ColumnInfo DOCCREATORID = new ColumnInfo("DOCCREATORID", DbType.Int32, "%int32%", LenType.Precision, 10, 0, true);
        public ColumnInfo DOCCREATIONDATE = new ColumnInfo("DOCCREATIONDATE", DbType.DateTime, "%date%", LenType.None, 23, 3, true);
        public ColumnInfo DOCLASTMODIFIEDID = new ColumnInfo("DOCLASTMODIFIEDID", DbType.Int32, "%int32%", LenType.Precision, 10, 0, true);
        public ColumnInfo DOCLASTMODIFIEDDATE = new ColumnInfo("DOCLASTMODIFIEDDATE", DbType.DateTime, "%date%", LenType.None, 23, 3, true);
        public ColumnInfo DOCCHECKOUTSTATUS = new ColumnInfo("DOCCHECKOUTSTATUS", DbType.Int16, "%int16%", LenType.Precision, 5, 0, true);
        public ColumnInfo DOCCHECKOUTNAME = new ColumnInfo("DOCCHECKOUTNAME", DbType.String, "%nvarchar%", LenType.Length, 150, 0, true);
        /// <summary>
        /// Unlike the Int64 Id columns above, this column uses LenType.None while still giving 19
        /// as its size.
        /// </summary>
        public ColumnInfo DOCFILESIZE = new ColumnInfo("DOCFILESIZE", DbType.Int64, "%int64%", LenType.None, 19, 0, true);

        public PAMAU_X_DESC(string fullName, NorneniaDBConnection dbConn) : base(fullName, dbConn) { }
        public PAMAU_X_DESC(string fullName) : base() { this.TableName = fullName; }
    }
}
