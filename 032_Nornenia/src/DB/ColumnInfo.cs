/*
 * Describes one table column (name, type text, length kind, two length numbers, nullability,
 * default) and turns it into the SQL text that defines that column. The two conversion methods
 * rewrite Type, LenType and sometimes Len1 in place. TypeReplaceByDBType maps generic type names
 * to the SQL Server branch or to the other branch. ReplaceFromDBTypeToGeneric maps dialect names
 * back to generic ones. ToSqlDefinition only reads these fields, so a conversion must run before
 * it for the rendered type to match the target database. A Len1 of int.MaxValue with the len
 * length kind stands for an unbounded length, which ToSqlDefinition renders as (max) on the SQL
 * Server path.
 */
using static Nornenia.DB.DBAccess;
using System;
using System.Data;
using System.Xml.Serialization;

namespace Nornenia.DB
{
    [Serializable]
    public partial class ColumnInfo
    {
        public string Name;//字段名
        public string Type;//类型(可以直接反应数据库类型。例如SQLServer的字段类型：Int,NVarChar)
        /// <summary>
        /// Only the second constructor sets this; with the first it keeps the enum's default, and
        /// nothing else in this class reads it.
        /// </summary>
        public DbType DataType;
        /// <summary>
        /// Chooses how the lengths print in ToSqlDefinition: precAndScale gives (Len1,Len2), prec
        /// and len give (Len1), any other value prints no parentheses.
        /// </summary>
        public LenType LenType;//长度类型
        /// <summary>
        /// Len1 is length or precision and Len2 is scale; Len1 == int.MaxValue together with
        /// LenType.len means an unbounded length.
        /// </summary>
        public int Len1, Len2;//长度
        public bool Nullable;//是否Null
        /// <summary>
        /// Neither constructor sets this; ToSqlDefinition falls back to it when no default is
        /// passed, and adds the "DEFAULT " prefix if it is missing.
        /// </summary>
        public string DefaultValue;//默认值

        /// <summary>
        /// DataType keeps its default value and DefaultValue stays null until assigned directly.
        /// </summary>
        public ColumnInfo(string name, string type, LenType lenType, int len1, int len2, bool nullable)
        {
            this.Type = type;
            this.Name = name;
            this.LenType = lenType;
            this.Len1 = len1;
            this.Len2 = len2;
            this.Nullable = nullable;
        }
        /// <summary>
        /// Same as the other constructor, but also records the DbType.
        /// </summary>
        public ColumnInfo(string name, DbType dataType, string type, LenType lenType, int len1, int len2, bool nullable)
        {
            this.DataType = dataType;
            this.Type = type;
            this.Name = name;
            this.LenType = lenType;
            this.Len1 = len1;
            this.Len2 = len2;
            this.Nullable = nullable;
        }

        public override string ToString()
        {
            return String.Format("Column Name:{0} ,Column Type:{1}", this.Name, Type);
        }

        public string ToSqlDefinition()
        {
            // A null connection means the name is not quoted and the SQL Server (max) rule for
            // unbounded lengths applies.
            return ToSqlDefinition(null, this.DefaultValue);
        }

        public string ToSqlDefinition(string defaultValue)
        {
            return ToSqlDefinition(null, defaultValue);
        }

        /// <summary>
        /// sql定义
        /// 可以用到修改字段和创建字段中
        /// </summary>
        public string ToSqlDefinition(NorneniaDBConnection dbConn, string defaultValue = null)
        {
            // An empty argument falls back to the stored default, so passing "" cannot suppress a
            // stored DefaultValue.
            if (string.IsNullOrEmpty(defaultValue))
                defaultValue = this.DefaultValue;
            if (!string.IsNullOrEmpty(defaultValue))
            {
                // Leading spaces are trimmed first, so " default 0" is not prefixed twice; the
                // prefix check ignores case and needs the trailing space, e.g. "0" becomes
                // "DEFAULT 0".
                defaultValue = defaultValue.TrimStart();
                if (!defaultValue.StartsWith("DEFAULT ", StringComparison.InvariantCultureIgnoreCase))
                    defaultValue = "DEFAULT " + defaultValue;
            }
            // With no default the null concatenates as empty, giving " NOT NULL" or " NULL"; with
            // "DEFAULT 0" and Nullable false it gives "DEFAULT 0 NOT NULL".
            var tail = defaultValue + (this.Nullable ? " NULL" : " NOT NULL");
            // Without a connection the raw name is emitted unquoted.
            var quotedName = dbConn != null ? dbConn.QuoteName(Name) : Name;
            var lenType = this.LenType;
            // An unbounded len column loses its length: for nvarchar, varchar or varbinary on SQL
            // Server (or with no connection) it prints as (max), e.g. "Name nvarchar(max) NOT
            // NULL"; any other type or database prints the bare type, e.g. "Name char NOT NULL".
            if (lenType == LenType.len && Len1 == int.MaxValue)
            {
                lenType = LenType.none;
                if (dbConn == null || dbConn.IsMSSQL)
                {
                    if (string.Equals(this.Type, "nvarchar", StringComparison.InvariantCultureIgnoreCase) 
                        || string.Equals(this.Type, "varchar", StringComparison.InvariantCultureIgnoreCase)
                        || string.Equals(this.Type, "varbinary", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return $"{quotedName} {this.Type}(max) {tail}";
                    }
                }
            }
            
            // Switches on the local copy, so the unbounded case above changes the output but never
            // the LenType field.
            switch (lenType)
            {
                case LenType.precAndScale:
                    return $"{quotedName} {this.Type}({Len1},{Len2}) {tail}";
                case LenType.prec:
                    return $"{quotedName} {this.Type}({Len1}) {tail}";
                case LenType.len:
                    return string.Format("{0} {1}({2}) {3}", quotedName, this.Type, Len1, tail);
                default:
                    return string.Format("{0} {1} {2}", quotedName, this.Type, tail);
            }
        }

        /// <summary>
        /// Matches the lowercased Type, so Type must not be null; unrecognised names are left
        /// untouched, and Len1/Len2 are kept unless a case overwrites Len1. In the SQL Server
        /// branch most cases only normalise case and set LenType.
        /// </summary>
        public void TypeReplaceByDBType(DatabaseType databaseType)
        {
            if (databaseType == DatabaseType.SQLSERVER)
            {
                switch (this.Type.ToLower())
                {
                    case "varchar":
                        this.Type = "varchar";
                        this.LenType = LenType.len;
                        break;
                    case "nvarchar":
                        this.Type = "nvarchar";
                        this.LenType = LenType.len;
                        break;
                    case "char":
                        this.Type = "char";
                        this.LenType = LenType.len;
                        break;
                    case "nchar":
                        this.Type = "nchar";
                        this.LenType = LenType.len;
                        break;
                    case "bit":
                        this.Type = "bit";
                        this.LenType = LenType.none;
                        break;
                    case "tinyint":
                        this.Type = "tinyint";
                        this.LenType = LenType.none;
                        break;
                    case "smallint":
                        this.Type = "smallint";
                        this.LenType = LenType.none;
                        break;
                    case "int":
                        // The one SQL Server rename: "int" becomes "integer", which
                        // ReplaceFromDBTypeToGeneric maps back to "int".
                        this.Type = "integer";
                        this.LenType = LenType.none;
                        break;
                    case "bigint":
                        this.Type = "bigint";
                        this.LenType = LenType.none;
                        break;
                    case "decimal":
                        this.Type = "decimal";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "numeric":
                        this.Type = "numeric";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "float":
                        this.Type = "float";
                        this.LenType = LenType.prec;
                        break;
                    case "real":
                        this.Type = "real";
                        this.LenType = LenType.none;
                        break;
                    case "datetime":
                        this.Type = "datetime";
                        this.LenType = LenType.none;
                        break;
                    case "image":
                        this.Type = "image";
                        this.LenType = LenType.none;
                        break;
                    case "varbinary":
                        this.Type = "varbinary";
                        this.LenType = LenType.len;
                        break;
                    case "xml":
                        this.Type = "xml";
                        this.LenType = LenType.none;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The non-SQL Server branch turns integer kinds into number with a fixed precision
                // in Len1 (bit 1, tinyint 3, smallint 5, int 10, bigint 19);
                // ReplaceFromDBTypeToGeneric uses these same digit counts to recover the original
                // type.
                switch (this.Type.ToLower())
                {
                    case "varchar":
                        this.Type = "varchar2";
                        this.LenType = LenType.len;
                        break;
                    case "nvarchar":
                        this.Type = "nvarchar2";
                        this.LenType = LenType.len;
                        break;
                    case "char":
                        this.Type = "char";
                        this.LenType = LenType.len;
                        break;
                    case "nchar":
                        this.Type = "nchar";
                        this.LenType = LenType.len;
                        break;
                    case "bit":
                        this.Type = "number";
                        this.LenType = LenType.prec;
                        this.Len1 = 1;
                        break;
                    case "tinyint":
                        this.Type = "number";
                        this.LenType = LenType.prec;
                        this.Len1 = 3;
                        break;
                    case "smallint":
                        this.Type = "number";
                        this.LenType = LenType.prec;
                        this.Len1 = 5;
                        break;
                    case "int":
                        this.Type = "number";
                        this.LenType = LenType.prec;
                        this.Len1 = 10;
                        break;
                    case "bigint":
                        this.Type = "number";
                        this.LenType = LenType.prec;
                        this.Len1 = 19;
                        break;
                    case "decimal":
                        // Decimal and numeric become number but keep their own Len1/Len2 as
                        // precision and scale.
                        this.Type = "number";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "numeric":
                        this.Type = "number";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "float":
                        this.Type = "float";
                        this.LenType = LenType.prec;
                        // float gets precision 126 and real gets 63; the reverse path treats float
                        // precision up to 63 as real, so both round-trip.
                        this.Len1 = 126;
                        break;
                    case "real":
                        this.Type = "float";
                        this.LenType = LenType.prec;
                        this.Len1 = 63;
                        break;
                    case "datetime":
                        // datetime maps to date, which ReplaceFromDBTypeToGeneric maps back to
                        // datetime.
                        this.Type = "date";
                        this.LenType = LenType.none;
                        break;
                    case "image":
                        this.Type = "blob";
                        this.LenType = LenType.none;
                        break;
                    case "varbinary":
                        this.Type = "blob";
                        // The varbinary length is dropped here (LenType none); on the way back,
                        // blob becomes varbinary with an unbounded length.
                        this.LenType = LenType.none;
                        break;
                    case "xml":
                        this.Type = "xmltype";
                        this.LenType = LenType.none;
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Reverses the dialect mapping, matching the lowercased Type (which must not be null) and
        /// leaving unknown names unchanged. In the SQL Server branch integer kinds get LenType.prec
        /// with a fixed digit count in Len1, so ToSqlDefinition prints them with that precision,
        /// e.g. int(10).
        /// </summary>
        public void ReplaceFromDBTypeToGeneric(DatabaseType databaseType)
        {
            if (databaseType == DatabaseType.SQLSERVER)
            {
                switch (this.Type.ToLower())
                {
                    case "varchar":
                        this.Type = "varchar";
                        this.LenType = LenType.len;
                        break;
                    case "nvarchar":
                        this.Type = "nvarchar";
                        this.LenType = LenType.len;
                        break;
                    case "char":
                        this.Type = "char";
                        this.LenType = LenType.len;
                        break;
                    case "nchar":
                        this.Type = "nchar";
                        this.LenType = LenType.len;
                        break;
                    case "bit":
                        this.Type = "bit";
                        this.LenType = LenType.prec;
                        this.Len1 = 1;
                        break;
                    case "tinyint":
                        this.Type = "tinyint";
                        this.LenType = LenType.prec;
                        this.Len1 = 3;
                        break;
                    case "smallint":
                        this.Type = "smallint";
                        this.LenType = LenType.prec;
                        this.Len1 = 5;
                        break;
                    case "int":
                        this.Type = "int";
                        this.LenType = LenType.prec;
                        this.Len1 = 10;
                        break;
                    // Undoes the "int" to "integer" rename made by TypeReplaceByDBType.
                    case "integer":
                        this.Type = "int";
                        this.LenType = LenType.prec;
                        this.Len1 = 10;
                        break;
                    case "bigint":
                        this.Type = "bigint";
                        this.LenType = LenType.prec;
                        this.Len1 = 19;
                        break;
                    case "decimal":
                        this.Type = "decimal";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "numeric":
                        this.Type = "numeric";
                        this.LenType = LenType.precAndScale;
                        break;
                    case "float":
                        this.Type = "float";
                        this.LenType = LenType.prec;
                        this.Len1 = 126;
                        break;
                    case "real":
                        this.Type = "real";
                        this.LenType = LenType.prec;
                        this.Len1 = 63;
                        break;
                    case "datetime":
                        this.Type = "datetime";
                        this.LenType = LenType.none;
                        break;
                    case "image":
                        this.Type = "image";
                        this.LenType = LenType.none;
                        break;
                    case "varbinary":
                        this.Type = "varbinary";
                        this.LenType = LenType.len;
                        break;
                    case "xml":
                        this.Type = "xml";
                        this.LenType = LenType.none;
                        // Len1 becomes int.MaxValue, but LenType none keeps ToSqlDefinition from
                        // printing it.
                        this.Len1 = int.MaxValue;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (this.Type.ToLower())
                {
                    case "varchar2":
                        this.Type = "varchar";
                        this.LenType = LenType.len;
                        break;
                    case "nvarchar2":
                        this.Type = "nvarchar";
                        this.LenType = LenType.len;
                        break;
                    case "char":
                        this.Type = "char";
                        this.LenType = LenType.len;
                        break;
                    case "nchar":
                        this.Type = "nchar";
                        this.LenType = LenType.len;
                        break;
                    case "number":
                        // Only a positive precision with zero scale counts as an integer, chosen
                        // by the smallest bound that fits: number(1) gives bit, number(3) tinyint,
                        // number(5) smallint, number(10) int, number(19) bigint, e.g. number(12)
                        // becomes bigint. Each integer result clears LenType, so no length prints.
                        if (this.Len1 > 0 && this.Len2 == 0)
                        {
                            if (this.Len1 == 1)
                            {
                                this.LenType = LenType.none;
                                this.Type = "bit";
                                break;
                            }
                            else if (this.Len1 <= 3)
                            {
                                this.LenType = LenType.none;
                                this.Type = "tinyint";
                                break;
                            }
                            else if (this.Len1 <= 5)
                            {
                                this.LenType = LenType.none;
                                this.Type = "smallint";
                                break;
                            }
                            else if (this.Len1 <= 10)
                            {
                                this.LenType = LenType.none;
                                this.Type = "int";
                                break;
                            }
                            else if (this.Len1 <= 19)
                            {
                                this.LenType = LenType.none;
                                this.Type = "bigint";
                                break;
                            }
                        }
                        // Everything else becomes decimal with its LenType and lengths unchanged,
                        // e.g. number(20), number(10,2) or a number with Len1 0.
                        this.Type = "decimal";
                        break;
                    case "float":
                        // A positive precision with zero scale picks real for up to 63 and float
                        // above, and clears LenType, so float(126) prints as plain float;
                        // otherwise the type stays float with its lengths as they were.
                        if (this.Len1 > 0 && this.Len2 == 0)
                        {
                            this.LenType = LenType.none;
                            this.Type = this.Len1 <= 63 ? "real" : "float";
                        }
                        break;
                    case "date":
                        this.Type = "datetime";
                        this.LenType = LenType.none;
                        break;
                    // The three large-object types become unbounded len columns, so
                    // ToSqlDefinition renders them as varbinary(max), nvarchar(max) or
                    // varchar(max) on the SQL Server path.
                    case "blob":
                        this.Type = "varbinary";
                        this.LenType = LenType.len;
                        this.Len1 = int.MaxValue;
                        break;
                    case "nclob":
                        this.Type = "nvarchar";
                        this.LenType = LenType.len;
                        this.Len1 = int.MaxValue;
                        break;
                    case "clob":
                        this.Type = "varchar";
                        this.LenType = LenType.len;
                        this.Len1 = int.MaxValue;
                        break;
                    case "xmltype":
                        // Marked unbounded like the SQL Server xml case, but LenType none means no
                        // length is printed.
                        this.Type = "xml";
                        this.LenType = LenType.none;
                        this.Len1 = int.MaxValue;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
