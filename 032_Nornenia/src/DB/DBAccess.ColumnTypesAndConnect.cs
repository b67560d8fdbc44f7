/*
 * Translates column types between the two supported database families and .NET, and provides
 * static factory entry points for connections. GetColumnDbType reads a vendor type name, as found
 * in schema metadata, and returns a System.Data.DbType. GetColumnDataType goes the other way, from
 * the generic FieldType enumeration to a vendor type name, and the two are not exact inverses.
 * Both branch on DatabaseType, treat ORACLE, ORA_ORACLE and MS_ORACLE alike, and throw
 * ApplicationException for any database type or column type they do not list. The remaining
 * methods only construct objects: an Oracle managed-driver connection, a NorneniaDBConnection, or
 * a DBConnectionLogger through overloads that all forward to one ConnectDBLogger call carrying the
 * caller's assembly.
 */
using Oracle.ManagedDataAccess.Client;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

namespace Nornenia.DB
{
    /// <summary>
    /// Classe de gestion de l'accès aux bases de données, avec les fonctionnalités de gestion des
    /// commandes qui peuvent être annulées, si elles dépassent un certain délai.
    /// </summary>
    public partial class DBAccess : MarshalByRefObject
    {
        #region public static methods
        /// <summary>
        /// Retourne le type DbType du framework .Net des colonnes fournies par SchemaTable.
        /// </summary>
        /// <param name="dbType">Type de base de données</param>
        /// <param name="colType">Type dans la base de données</param>
        /// <returns>Type DbType .NET</returns>
        public static DbType GetColumnDbType(DatabaseType dbType, string colType)
        {
            // SQL Server names. A null colType throws NullReferenceException at ToLower before any
            // case is tested.
            if (dbType == DatabaseType.SQLSERVER)
            {
                // The name is lower-cased first, so 'NVarChar' and 'nvarchar' both give
                // DbType.String. Only bare names match: 'varchar(50)' reaches the default and
                // throws, and the ' identity' forms are matched as whole strings.
                switch (colType.ToLower())
                {
                    case "bit":
                        return DbType.Boolean;
                    case "date":
                        return DbType.DateTime;
                    case "datetime":
                        return DbType.DateTime;
                    case "smalldatetime":
                        return DbType.DateTime;
                    case "datetime2":
                        return DbType.DateTime2;
                    case "int":
                    // The int, smallint, numeric and bigint identity names map like their base
                    // type, so the identity names produced by GetColumnDataType can be read back
                    // here.
                    case "int identity":
                        return DbType.Int32;
                    case "tinyint":
                        return DbType.Byte;
                    case "smallint":
                    case "smallint identity":
                        return DbType.Int16;
                    // Unlike plain tinyint, which gives Byte, the identity form returns Int16.
                    case "tinyint identity":
                        return DbType.Int16;
                    case "numeric":
                    case "numeric identity":
                        return DbType.Decimal;
                    case "bigint":
                    case "bigint identity":
                        return DbType.Int64;
                    case "decimal":
                        return DbType.Decimal;
                    case "float":
                        return DbType.Double;
                    // varchar, text and sysname are treated as non-Unicode (AnsiString), while
                    // nvarchar and ntext are treated as Unicode (String).
                    case "varchar":
                        return DbType.AnsiString;
                    case "nvarchar":
                        return DbType.String;
                    case "char":
                        return DbType.AnsiStringFixedLength;
                    case "nchar":
                        return DbType.StringFixedLength;
                    // real maps to Double, the same as float.
                    case "real":
                        return DbType.Double;
                    case "smallmoney":
                        return DbType.Currency;
                    case "money":
                        return DbType.Currency;
                    case "number":
                        return DbType.Decimal;
                    case "text":
                        return DbType.AnsiString;
                    case "ntext":
                        return DbType.String;
                    case "varbinary":
                        return DbType.Binary;
                    case "sysname":
                        return DbType.AnsiString;
                    case "uniqueidentifier":
                        return DbType.Guid;
                    case "binary":
                        return DbType.Binary;
                    case "image":
                        return DbType.Binary;
                    case "xml":
                        return DbType.Xml;
                    // On SQL Server, timestamp is read as Binary, whereas the Oracle branch below
                    // reads timestamp as DateTime.
                    case "timestamp":
                        return DbType.Binary;
                    default:
                        throw new ApplicationException(string.Format("GetColumnDbType : Le type de SQLSERVER {0} n'est pas reconnu.",colType));
                }
            }
            else if (dbType == DatabaseType.ORACLE || dbType == DatabaseType.ORA_ORACLE || dbType == DatabaseType.MS_ORACLE)
            {
                // Oracle names, for any of the three Oracle DatabaseType values. The name is again
                // lower-cased, so 'VARCHAR2' matches 'varchar2'.
                switch (colType.ToLower())
                {
                    case "date":
                        return DbType.DateTime;
                    case "int":
                        return DbType.Int32;
                    case "integer":
                        return DbType.Int32;
                    case "float":
                        return DbType.Double;
                    case "varchar2":
                        return DbType.AnsiString;
                    case "varchar":
                        return DbType.AnsiString;
                    case "nvarchar2":
                        return DbType.String;
                    case "nvarchar":
                        return DbType.String;
                    case "char":
                        return DbType.AnsiStringFixedLength;
                    case "nchar":
                        return DbType.StringFixedLength;
                    // number maps to Decimal whatever its scale. A column created from
                    // FieldType.INTEGER, which GetColumnDataType names 'number', therefore comes
                    // back here as Decimal, not Int32.
                    case "number":
                        return DbType.Decimal;
                    case "decimal":
                        return DbType.Decimal;
                    case "nclob":
                        return DbType.String;
                    case "blob":
                        return DbType.Binary;
                    // long, long raw, raw, blob and bfile all yield Binary.
                    case "long":
                        return DbType.Binary;
                    case "long raw":
                        return DbType.Binary;
                    case "clob":
                        return DbType.AnsiString;
                    case "rowid":
                        return DbType.AnsiString;
                    case "raw":
                        return DbType.Binary;
                    case "bfile":
                        return DbType.Binary;
                    case "timestamp":
                        return DbType.DateTime;
                    // 'timestamp(6)' is the only entry with a precision suffix, so 'timestamp(3)'
                    // matches nothing and throws.
                    case "timestamp(6)":
                        return DbType.DateTime;
                    case "xmltype":
                        return DbType.Xml;
                    default:
                        throw new ApplicationException(string.Format("GetColumnDbType : Le type de SQLSERVER {0} n'est pas reconnu.", colType));
                }
            }
            else
                throw new ApplicationException(string.Format("GetColumnDbType : type de base de données non géré {0}", dbType));
        }
        /// <summary>
        /// Retourne le nom du type de colonne, propre à la base de données, qui correspond
        /// au type de champ générique fourni.
        /// </summary>
        /// <param name="dbType">Type de base de données</param>
        /// <param name="colType">Type de champ générique</param>
        /// <returns>Nom du type dans la base de données</returns>
        public static string GetColumnDataType(DatabaseType dbType, FieldType colType)
        {
            // Each FieldType maps to one name, without length or precision. Several FieldType
            // values share a name: VARCHAR and LONGVARCHAR both give 'varchar', so a round trip
            // through GetColumnDbType cannot tell them apart.
            if (dbType == DatabaseType.SQLSERVER)
            {
                switch (colType)
                {
                    case FieldType.BOOLEAN:
                        return "bit";

                    case FieldType.DATE:
                        return "datetime";

                    case FieldType.SMALLDATE:
                        return "smalldatetime";

                    case FieldType.INTEGER:
                        return "int";

                    case FieldType.INTEGER_IDENTITY:
                        return "int identity";

                    case FieldType.SMALLINT_IDENTITY:
                        return "smallint identity";

                    case FieldType.LONGINT:
                        return "bigint";

                    case FieldType.LONGINT_IDENTITY:
                        return "bigint identity";

                    case FieldType.FLOAT:
                        return "float";

                    // Identity types return a name with the ' identity' suffix, which
                    // GetColumnDbType also accepts.
                    case FieldType.NUMERIC_IDENTITY:
                        return "numeric identity";

                    case FieldType.VARCHAR:
                        return "varchar";

                    case FieldType.LONGVARCHAR:
                        return "varchar";

                    case FieldType.NVARCHAR:
                        return "nvarchar";

                    case FieldType.CHAR:
                        return "char";

                    case FieldType.NCHAR:
                        return "nchar";

                    // DECIMAL becomes 'numeric' here but 'decimal' on Oracle, and both read back
                    // as DbType.Decimal.
                    case FieldType.DECIMAL:
                        return "numeric";

                    case FieldType.SMALLINT:
                        return "smallint";

                    case FieldType.XML:
                        return "xml";

                    case FieldType.TEXT:
                        return "text";

                    case FieldType.VARBINARY:
                        return "varbinary";

                    // BLOB becomes 'image' and VARBINARY becomes 'varbinary', and both read back
                    // as DbType.Binary.
                    case FieldType.BLOB:
                        return "image";

                    case FieldType.NTEXT:
                        return "ntext";

                    case FieldType.GUID:
                        return "uniqueidentifier";

                    default:
                        throw new ApplicationException(string.Format("GetColumnDbType : Le type de SQLSERVER {0} n'est pas reconnu.",colType));
                }
            }
            else if (dbType == DatabaseType.ORACLE || dbType == DatabaseType.ORA_ORACLE || dbType == DatabaseType.MS_ORACLE)
            {
                // The Oracle branch has fewer cases. BOOLEAN, SMALLDATE, SMALLINT, LONGINT, GUID,
                // LONGVARCHAR and every identity type fall to the default and throw.
                switch (colType)
                {
                    case FieldType.DATE:
                        return "date";

                    // INTEGER becomes 'number', and reading that back through GetColumnDbType
                    // gives Decimal.
                    case FieldType.INTEGER:
                        return "number";

                    case FieldType.FLOAT:
                        return "float";

                    case FieldType.VARCHAR:
                        return "varchar2";

                    case FieldType.NVARCHAR:
                        return "nvarchar2";

                    case FieldType.CHAR:
                        return "char";

                    case FieldType.NCHAR:
                        return "nchar";

                    case FieldType.DECIMAL:
                        return "decimal";

                    case FieldType.NTEXT:
                        return "nclob";

                    case FieldType.TEXT:
                        return "clob";

                    case FieldType.BLOB:
                        return "blob";

                    case FieldType.VARBINARY:
                        return "raw";

                    // XML is stored as 'varchar2', so a round trip returns AnsiString rather than
                    // Xml. On SQL Server, by contrast, 'xml' reads back as DbType.Xml.
                    case FieldType.XML:
                        return "varchar2";

                    default:
                        throw new ApplicationException(string.Format("GetColumnDbType : Le type de SQLSERVER {0} n'est pas reconnu.",colType));
                }
            }
            else
                throw new ApplicationException(string.Format("GetColumnDbType : type de base de données non géré {0}", dbType));
        }
        /// <summary>
        /// Retourne un objet DbConnection Oracle (Oracle.ManagedDataAccess)
        /// </summary>
        /// <param name="connectionString">Chaine de connexion</param>
        /// <returns>DbConnection</returns>
        static DbConnection CreateOracleConnectionForDefaultProvider(string connectionString)
        {
            // A null or empty string yields a connection with no connection string, which must be
            // assigned before the connection is opened.
            return string.IsNullOrEmpty(connectionString) ? new OracleConnection() : new OracleConnection(connectionString);
        }
        /// <summary>
        /// This only constructs the connection object; whatever opening it does happens in
        /// NorneniaDBConnection.
        /// </summary>
        public static NorneniaDBConnection ConnectNorneniaDB(string connectionString, DatabaseType typeOfDb)
        {
            return new NorneniaDBConnection(connectionString, typeOfDb);
        }
        /// <summary>
        /// Overloads taking SetupType pass its enum name through ToString, so they reach the same
        /// path as a string overload given that name. Assembly.GetCallingAssembly is evaluated in
        /// each public overload so that it reports the caller's assembly rather than this one.
        /// Moving the call into a shared helper would change the assembly it returns.
        /// </summary>
        public static DBConnectionLogger ConnectDBLogger(SetupType setupType, int major, int minor, int build, int revision, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(setupType.ToString(), connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), major, minor, build, revision, false);
        }

        /// <summary>
        /// Without version arguments, the four version parts are passed as null.
        /// </summary>
        public static DBConnectionLogger ConnectDBLogger(SetupType setupType, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(setupType.ToString(), connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), null, null, null, null, false);
        }

        /// <summary>
        /// Same as the overload above, except that the final argument is true instead of false.
        /// </summary>
        public static DBConnectionLogger ConnectDBLoggerIgnoreExistingInvalidScripts(SetupType setupType, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(setupType.ToString(), connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), null, null, null, null, true);
        }

        /// <summary>
        /// customSetupType is passed on as given, together with the four version numbers.
        /// </summary>
        public static DBConnectionLogger ConnectDBLogger(string customSetupType, int major, int minor, int build, int revision, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(customSetupType, connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), major, minor, build, revision, false);
        }

        /// <summary>
        /// String counterpart of the SetupType overload without version numbers, so the version
        /// parts are again null.
        /// </summary>
        public static DBConnectionLogger ConnectDBLogger(string customSetupType, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(customSetupType, connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), null, null, null, null, false);
        }

        /// <summary>
        /// Same as the string overload above, except that the final argument is true instead of
        /// false.
        /// </summary>
        public static DBConnectionLogger ConnectDBLoggerIgnoreExistingInvalidScripts(string customSetupType, string connectionString, DatabaseType typeOfDb, string defaultSchema)
        {
            return ConnectDBLogger(customSetupType, connectionString, typeOfDb, defaultSchema, Assembly.GetCallingAssembly(), null, null, null, null, true);
        }
        #endregion
    }
}
