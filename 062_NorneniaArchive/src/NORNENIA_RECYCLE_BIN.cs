/*
 * Describes the columns of a recycle-bin table as ColumnInfo objects, one public field each, and
 * gathers them in a read-only lookup keyed by name. The field initializers run for both
 * constructors. Only the two-argument constructor passes the name and connection to
 * NorneniaDBTableInfo and builds AllColumns. The one-argument constructor just sets TableName and
 * leaves AllColumns null.
 */
using Nornenia.DB;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace Nornenia.Archive
{
   	public class NORNENIA_RECYCLE_BIN : NorneniaDBTableInfo
        {
           /// <summary>
           /// Maps each column's Name to its ColumnInfo; it is null when the object came from the
           /// one-argument constructor.
           /// </summary>
           public readonly IReadOnlyDictionary<string, ColumnInfo> AllColumns;

		public  ColumnInfo RECYCLE_ID = new ColumnInfo("RECYCLE_ID", DbType.Int32, "Int", LenType.Command, 10, 0, false);
		public  ColumnInfo USER_ID = new ColumnInfo("USER_ID", DbType.Int32, "Int", LenType.Command, 10, 0, true);
		public  ColumnInfo USER_NAME = new ColumnInfo("USER_NAME", DbType.String, "NVarChar", LenType.Fixed, 255, 0, true);
		public  ColumnInfo DELETION_DATE = new ColumnInfo("DELETION_DATE", DbType.DateTime, "DateTime", LenType.None, 23, 3, true);
		public  ColumnInfo NAME = new ColumnInfo("NAME", DbType.String, "NVarChar", LenType.Fixed, 255, 0, true);
		public  ColumnInfo BREADCRUMB = new ColumnInfo("BREADCRUMB", DbType.String, "NVarChar", LenType.Fixed, 2000, 0, true);
		public  ColumnInfo EID = new ColumnInfo("EID", DbType.AnsiString, "Char", LenType.Fixed, 50, 0, true);
		public  ColumnInfo ITEM_URI = new ColumnInfo("ITEM_URI", DbType.String, "NVarChar", LenType.Fixed, 2000, 0, true);
		public  ColumnInfo ERROR_CODE = new ColumnInfo("ERROR_CODE", DbType.Int32, "Int", LenType.Command, 10, 0, true);
		public  ColumnInfo ERROR_TEXT = new ColumnInfo("ERROR_TEXT", DbType.String, "NVarChar", LenType.Fixed, 2000, 0, true);
		public  ColumnInfo NEXT_RETRY = new ColumnInfo("NEXT_RETRY", DbType.DateTime, "DateTime", LenType.None, 23, 3, true);
		/// <summary>
		/// TENANT_ID and RECYCLE_ID are the only columns whose last constructor argument is false.
		/// </summary>
		public  ColumnInfo TENANT_ID = new ColumnInfo("TENANT_ID", DbType.Int32, "Int", LenType.Command, 10, 0, false);
		public  ColumnInfo HIERARCHY_ID = new ColumnInfo("HIERARCHY_ID", DbType.Int32, "Int", LenType.Command, 10, 0, true);
		public  ColumnInfo FOLDER_ID = new ColumnInfo("FOLDER_ID", DbType.Int32, "Int", LenType.Command, 10, 0, true);
		public  ColumnInfo DOCID = new ColumnInfo("DOCID", DbType.AnsiString, "Char", LenType.Fixed, 28, 0, true);
		
		public NORNENIA_RECYCLE_BIN(string fullName, DBAccess.NorneniaDBConnection dbConn) : base(fullName, dbConn)
		{
            // The collection initializer calls Add, so two columns with the same Name would throw
            // ArgumentException here. The wrapped Dictionary is referenced nowhere else, so the
            // lookup cannot change after construction.
            AllColumns = new ReadOnlyDictionary<string, ColumnInfo>(new Dictionary<string, ColumnInfo>()
            {
                {RECYCLE_ID.Name, RECYCLE_ID},
                {USER_ID.Name, USER_ID},
                {USER_NAME.Name, USER_NAME},
                {DELETION_DATE.Name, DELETION_DATE},
                {NAME.Name, NAME},
                {BREADCRUMB.Name, BREADCRUMB},
                {EID.Name, EID},
                {ITEM_URI.Name, ITEM_URI},
                {ERROR_CODE.Name, ERROR_CODE},
                {ERROR_TEXT.Name, ERROR_TEXT},
                {NEXT_RETRY.Name, NEXT_RETRY},
                {TENANT_ID.Name, TENANT_ID},
                {HIERARCHY_ID.Name, HIERARCHY_ID},
                {FOLDER_ID.Name, FOLDER_ID},
                {DOCID.Name, DOCID},
            });
		}
		
		/// <summary>
		/// Uses the base class's parameterless constructor and receives no connection.
		/// </summary>
		public NORNENIA_RECYCLE_BIN(string fullName)
		{
		    TableName = fullName;
		}
	}
}
