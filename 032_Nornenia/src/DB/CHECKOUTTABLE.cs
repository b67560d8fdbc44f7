using System;
using System.Data;
using static Nornenia.DB.DBAccess;

namespace Nornenia.DB
{  
    /// <summary>
    /// Each public ColumnInfo field becomes one column when read by
    /// DBTableBuilder.FromNorneniaDBTableInfo; the field name is also the column name via nameof.
    /// </summary>
    public class CHECKOUTTABLE : NorneniaDBTableInfo
    {
        public ColumnInfo AUNIT = new ColumnInfo(nameof(AUNIT), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        public ColumnInfo DOCID = new ColumnInfo(nameof(DOCID), DbType.AnsiString, "VARCHAR2", LenType.len, 28, 0, false);
        public ColumnInfo COUSERID = new ColumnInfo(nameof(COUSERID), DbType.Int32, "NUMBER", LenType.prec, 10, 0, false);
        /// <summary>
        /// Length 23 with scale 3 matches the millisecond precision of TIMESTAMP(3).
        /// </summary>
        public ColumnInfo CODATE = new ColumnInfo(nameof(CODATE), DbType.DateTime, "TIMESTAMP(3)", LenType.none, 23, 3, false);

        /// <summary>
        /// Ctor 
        /// </summary>
        /// <param name="fullName">[OWNER.]TABLENAME</param>
        public CHECKOUTTABLE(string fullName, NorneniaDBConnection dbConn)
            : base(fullName, dbConn)
        {
        }

        /// <summary>
        /// Sets only the name, without a connection, for building the table model.
        /// </summary>
        public CHECKOUTTABLE(string fullName)
        {
            this.TableName = fullName;
        }
       
    }
}
