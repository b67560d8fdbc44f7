/*
 * Translates a column type name reported by a SQL Server or Oracle database into the FieldType
 * value used elsewhere by DBAccess, through one static method on this part of the partial class.
 * The caller passes the database kind and the raw type text. The method lowercases the text and
 * looks it up in a switch for that database, so the same name can give different results on each
 * database. Unknown type names and unsupported database kinds get no fallback: both end in an
 * ApplicationException whose message is a Messages resource string formatted with the value that
 * was not accepted.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Xml;

namespace Nornenia.DB
{
    public partial class DBAccess : System.MarshalByRefObject
    {
        // 
        // Intent of method to map database datatype to fieldFypes defined in code generator.
        //
        // Availabe data types for DatabaseType.SQLSERVER
        //   (sources
        //     - https://learn.microsoft.com/en-us/sql/t-sql/data-types/data-types-transact-sql
        //     - https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/sql-server-data-type-mappings)
        // +--------------------+----------------+------------------------------+---------------------+
        // | SQL Server         | T-SQL          | NET Framework (System) type  | .NET classes        |
        // +--------------------+----------------+------------------------------+---------------------+
        // | BINARY             | binary         | Byte[]                       | SqlBinary, SqlBytes |
        // | BINARY             | bit            | Boolean                      | SqlBoolean          |
        // | CHAR               | char           | String, Char[]               | SqlString, SqlChars |
        // | DATE               | date           | DateTime                     | SqlDateTime         |
        // | DATETIME           | datetime       | DateTime                     | SqlDateTime         |
        // | DATETIME2          | datetime2      | DateTime                     | SqlDateTime         |
        // | DATETIMEOFFSET     | datetimeoffset | DateTimeOffset               | SqlDateTimeOffset   |
        // | DECIMAL/NUMERIC    | decimal        | Decimal                      | SqlDecimal          |
        // | FLOAT              | float          | Double                       | SqlDouble           |
        // | IMAGE              | image          | Byte[]                       | SqlBinary, SqlBytes |
        // | INT                | int            | Int32                        | SqlInt32            |
        // | BIGINT             | bigint         | Int64                        | SqlInt64            |
        // | MONEY              | money          | Decimal                      | SqlMoney            |
        // | NCHAR              | nchar          | String, Char[]               | SqlString, SqlChars |
        // | NVARCHAR (SQL       | nvarchar       | String, Char[]               | SqlString, SqlChars |
        // | SERVER 2005)      |                |                              |                     |
        // | NTEXT (see Note    | ntext          | String, Char[]               | SqlString, SqlChars |
        // | 1)                 |                |                              |                     |
        // | REAL               | real           | Single                       | SqlSingle           |
        // | SMALLDATETIME      | smalldatetime  | DateTime                     | SqlDateTime         |
        // | SMALLINT           | smallint       | Int16                        | SqlInt16            |
        // | SMALLMONEY         | smallmoney     | Decimal                      | SqlMoney            |
        // | SQL_VARIANT (see   | sql_variant    | Object                       | SqlBinary, SqlBytes |
        // | Note 2)            |                |                              |                     |
        // | TEXT               | text           | String, Char[]               | SqlString, SqlChars |
        // | TIME               | time           | TimeSpan                     | SqlDateTime         |
        // | TIMESTAMP          | timestamp      | Byte[]                       | SqlBinary, SqlBytes |
        // | TINYINT            | tinyint        | Byte                         | SqlByte             |
        // | UDT (see Note 3)   | udt            | Object                       | SqlBinary, SqlBytes |
        // | UNIQUEIDENTIFIER   | uniqueidentifi | Guid                         | SqlGuid             |
        // |                    | er             |                              |                     |
        // | VARBINARY (SQL-    | varbinary      | Byte[]                       | SqlBinary, SqlBytes |
        // | Server 2005)       |                |                              |                     |
        // | VARCHAR (SQL-      | varchar        | String, Char[]               | SqlString, SqlChars |
        // | Server 2005)       |                |                              |                     |
        // | XML (XmlType) (see | xml            | XmlReader, XmlDocument       | SqlXml              |
        // | Note 4)            |                |                              |                     |
        // +--------------------+----------------+------------------------------+---------------------+
        public static DBAccess.FieldType GetColumnDataType(DatabaseType dbType, string colType)
        {
            // SQL Server is tested first. Every other DatabaseType goes to the else branch, where
            // only the two Oracle kinds are accepted.
            if (dbType == DatabaseType.SQLSERVER)
            {
                // The lookup compares the whole lowercased string, so letter case does not matter
                // but any extra text does. "NVarChar" becomes "nvarchar" and returns NVARCHAR,
                // while "nvarchar(50)" matches no label and reaches the default throw. A null
                // colType throws NullReferenceException here, before any lookup.
                switch (colType.ToLower())
                {
                    case "bit":
                        return DBAccess.FieldType.BOOLEAN;
                    case "datetime":
                        return DBAccess.FieldType.DATE;
                    case "datetime2":
                        return DBAccess.FieldType.DATE;
                    case "date":
                        return DBAccess.FieldType.DATE;
                    case "smalldatetime":
                        return DBAccess.FieldType.SMALLDATE;
                    case "int":
                        return DBAccess.FieldType.INTEGER;
                    // Identity variants are separate strings, so the caller must append "
                    // identity" to the base type for them to match. int, smallint, bigint and the
                    // exact text "numeric() identity" each have their own identity FieldType
                    // value.
                    case "int identity":
                        return  DBAccess.FieldType.INTEGER_IDENTITY;
                    case "tinyint":
                        return DBAccess.FieldType.INTEGER;
                    // Unlike the other identity forms, tinyint identity returns plain INTEGER, the
                    // same result as tinyint.
                    case "tinyint identity":
                        return DBAccess.FieldType.INTEGER;
                    case "smallint identity":
                        return DBAccess.FieldType.SMALLINT_IDENTITY;
                    // Both tinyint and smallint widen to INTEGER, and only bigint gets LONGINT.
                    case "smallint":
                        return DBAccess.FieldType.INTEGER;
                    case "bigint":
                        return DBAccess.FieldType.LONGINT;
                    case "bigint identity":
                        return DBAccess.FieldType.LONGINT_IDENTITY;
                    case "float":
                        return DBAccess.FieldType.FLOAT;
                    // numeric, decimal, money, smallmoney and number all collapse to DECIMAL, so
                    // the result carries neither precision, scale nor the money distinction.
                    case "numeric":
                        return DBAccess.FieldType.DECIMAL;
                    // This label matches only the literal text with empty parentheses.
                    // "numeric(10,0) identity" matches no label and reaches the default throw.
                    case "numeric() identity":
                        return DBAccess.FieldType.NUMERIC_IDENTITY;
                    // real and float both map to FLOAT, so the result does not keep the difference
                    // between single and double precision.
                    case "real":
                        return DBAccess.FieldType.FLOAT;
                    case "varchar":
                        return DBAccess.FieldType.VARCHAR;
                    case "nvarchar":
                        return DBAccess.FieldType.NVARCHAR;
                    case "char":
                        return DBAccess.FieldType.CHAR;
                    case "nchar":
                        return DBAccess.FieldType.NCHAR;
                    case "decimal":
                        return DBAccess.FieldType.DECIMAL;
                    case "money":
                        return DBAccess.FieldType.DECIMAL;
                    case "smallmoney":
                        return DBAccess.FieldType.DECIMAL;
                    case "number":
                        return DBAccess.FieldType.DECIMAL;
                    case "text":
                        return DBAccess.FieldType.TEXT;
                    case "ntext":
                        return DBAccess.FieldType.NTEXT;
                    case "image":
                        return DBAccess.FieldType.BLOB;
                    // sysname is treated as an ordinary variable-length string.
                    case "sysname":
                        return DBAccess.FieldType.VARCHAR;
                    case "uniqueidentifier":
                        return DBAccess.FieldType.GUID;
                    // binary and varbinary share one result. timestamp, further down, also returns
                    // VARBINARY, so this branch treats it as binary data rather than as a date.
                    case "varbinary":
                    case "binary":
                        return DBAccess.FieldType.VARBINARY;
                    case "xml":
                        return DBAccess.FieldType.XML;
                    case "timestamp":
                        return DBAccess.FieldType.VARBINARY;
                    // Any SQL Server type not listed, such as datetimeoffset, time or sql_variant,
                    // ends here. The exception carries colType as passed in, not the lowercased
                    // form.
                    default:
                        throw new ApplicationException(string.Format(Messages.CG99999, (object)colType));
                }
            }
            else
            {
                // Reached for every kind that is not SQL Server. Anything other than ORA_ORACLE or
                // ORACLE is rejected with a message built from dbType before colType is read, so a
                // null colType only fails on the supported databases.
                if (dbType != DatabaseType.ORA_ORACLE && dbType != DatabaseType.ORACLE)
                {
                    throw new ApplicationException(string.Format(Messages.CG99998, (object)dbType));
                }
                // This is the same whole-string lookup with Oracle names. Names that also appear
                // in the SQL Server branch, such as "date", "float" and "timestamp", are resolved
                // separately here.
                switch (colType.ToLower())
                {
                    case "date":
                        return DBAccess.FieldType.DATE;
                    case "decimal":
                        return DBAccess.FieldType.DECIMAL;
                    // number maps to DECIMAL whatever precision the column declares, but only as
                    // the bare word: a suffixed form such as "number(10)" matches no label and
                    // throws.
                    case "number":
                        return DBAccess.FieldType.DECIMAL;
                    case "integer":
                        return DBAccess.FieldType.INTEGER;
                    case "float":
                        return DBAccess.FieldType.FLOAT;
                    case "int":
                        return DBAccess.FieldType.INTEGER;
                    case "varchar":
                        return DBAccess.FieldType.VARCHAR;
                    // varchar and varchar2 give the same VARCHAR result. nvarchar2 and nvarchar
                    // likewise both give NVARCHAR.
                    case "varchar2":
                        return DBAccess.FieldType.VARCHAR;
                    case "nvarchar2":
                        return DBAccess.FieldType.NVARCHAR;
                    case "nvarchar":
                        return DBAccess.FieldType.NVARCHAR;
                    case "char":
                        return DBAccess.FieldType.CHAR;
                    case "nchar":
                        return DBAccess.FieldType.NCHAR;
                    // The character large-object types map to the text types, nclob to NTEXT and
                    // clob to TEXT, matching how the SQL Server branch maps ntext and text.
                    case "nclob":
                        return DBAccess.FieldType.NTEXT;
                    case "clob":
                        return DBAccess.FieldType.TEXT;
                    case "blob":
                        return DBAccess.FieldType.BLOB;
                    // long, bfile, raw and long raw fall through to one return, so long is grouped
                    // with the binary types and yields VARBINARY.
                    case "long":
                    case "bfile":
                    case "raw":
                    case "long raw":
                        return DBAccess.FieldType.VARBINARY;
                    // rowid values are treated as strings.
                    case "rowid":
                        return DBAccess.FieldType.VARCHAR;
                    // Unlike the SQL Server branch, Oracle timestamp maps to DATE. Only the bare
                    // name and the exact text "timestamp(6)" are accepted, so "timestamp(3)"
                    // reaches the default throw.
                    case "timestamp":
                        return DBAccess.FieldType.DATE;
                    case "timestamp(6)":
                        return DBAccess.FieldType.DATE;
                    case "xmltype":
                        return DBAccess.FieldType.XML;
                    // Unlisted Oracle types end here with the same exception form as the SQL
                    // Server default, built from the colType as passed in.
                    default:
                        throw new ApplicationException(string.Format(Messages.CG99999, (object)colType));
                }
            }
        }

    }
}
