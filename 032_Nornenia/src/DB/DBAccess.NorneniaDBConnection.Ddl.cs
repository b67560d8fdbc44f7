/*
 * Schema-change helpers on the connection: they add, remove and rename table columns, map simple
 * column types to vendor-specific ColumnInfo definitions, list column type templates, quote
 * identifiers, build small SQL snippets and read a table's primary-key columns. Nearly every
 * method branches on IsMSSQL or IsOracle, both derived from _TypeOfDb, and takes one SQL Server
 * path and one other path. AddTableColum, RemoveTableColumn and RenameColumn first call
 * CheckIfDdlIsAllowed and then validate table and column names before formatting them into SQL
 * text. Commands come from CreateCommand bound to the caller's transaction, so each statement runs
 * inside that transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using Serilog;

namespace Nornenia.DB {
    public partial class DBAccess : MarshalByRefObject {
        public partial class NorneniaDBConnection : MarshalByRefObject, IDbConnection {

            #region Ddl Methods



            /// <summary>
            /// Column names and table names are formatted directly into the statement rather than
            /// bound as parameters, so both are validated first. The column's own DefaultValue wins
            /// over the passed definition whenever it is non-empty: with columnInfo.DefaultValue
            /// "0" and defaultValueDefinition "1", the column is built with "0". The row count from
            /// ExecuteNonQuery is not used.
            /// </summary>
            public void AddTableColum(IDbTransaction tr, string fullTableName, ColumnInfo columnInfo, string defaultValueDefinition) {
                CheckIfDdlIsAllowed();
                if (!string.IsNullOrEmpty(columnInfo.DefaultValue))
                    defaultValueDefinition = columnInfo.DefaultValue;

                if (!CheckDbFullObjectName(fullTableName, _TypeOfDb))
                    throw new ArgumentException(Lang.UnbekannterSpaltenname + fullTableName + Lang.Keine, Lang.Adresse_nEntdeckt);

                if (!CheckDbOjectName(columnInfo.Name, _TypeOfDb))
                    throw new ArgumentException(Lang.Sie_nDieseUeberpruefung + columnInfo.Name + Lang.Keine, Lang.Adresse_ne);

                using (NorneniaDBCommand dbComm = CreateCommand(tr)) {
                    // ToSqlDefinition receives this connection and the chosen default, and the
                    // resulting column definition is formatted in after the table name.
                    dbComm.CommandText = string.Format(Lang.ALTER_TABLE__0__ADD__1, fullTableName, columnInfo.ToSqlDefinition(this, defaultValueDefinition));

                    int ret = dbComm.ExecuteNonQuery();
                }
            }

            public bool EnsureTableColum(IDbTransaction tr, string fullTableName, ColumnInfo columnInfo) {
                // Passes a null default definition, so only a default carried on columnInfo itself
                // can apply.
                return EnsureTableColum(tr, fullTableName, columnInfo, null);
            }

            /// <summary>
            /// On SQL Server a lookup query runs first on the same command, and its result picks
            /// one of two DROP formats. Any other database drops the column directly, with its name
            /// passed through QuoteName. The SQL Server path formats columnName unquoted.
            /// </summary>
            public virtual void RemoveTableColumn(IDbTransaction tr, string fullTableName, string columnName) {
                CheckIfDdlIsAllowed();
                if (!CheckDbFullObjectName(fullTableName, _TypeOfDb))
                    throw new ArgumentException(Lang.UnbekannterSpaltenname + fullTableName + Lang.Keine, Lang.Adresse_nEntdeckt);

                if (!CheckDbOjectName(columnName, _TypeOfDb))
                    throw new ArgumentException(Lang.Sie_nDieseUeberpruefung + columnName + Lang.Keine, Lang.Adresse_ne);

                string sql;
                using (NorneniaDBCommand dbCommand = CreateCommand(tr, null)) {
                    if (IsMSSQL) {
                        //we need to remove the deffault constraint before removing the column, lets try to get the name of the constraint:
                        StringBuilder sb = new StringBuilder("SELECT parent_column_id, definition FROM sys.default_constraints");
                        // The table's object id from MsSqlObjectId is formatted into the query
                        // text, while the column name is bound as a parameter.
                        sb.AppendFormat(" WHERE parent_object_id = {0}", MsSqlObjectId(dbCommand, fullTableName));
                        sb.AppendFormat(" AND parent_column_id = ({0})", dbCommand.AddParameterInValue("colName", columnName));
                        dbCommand.CommandText = sb.ToString();
                        // ExecuteScalar yields the first column of the first row. A null or empty
                        // result falls back to the plain DROP COLUMN format.
                        string defaultConstraintName = ConvertValue<string>(dbCommand.ExecuteScalar());
                        if (!String.IsNullOrEmpty(defaultConstraintName)) {
                            sql = String.Format(Lang.ALTER_TABLE_0_DROP_COLUMN_1_DROP_CONSTRAINT_2, fullTableName, columnName, defaultConstraintName);
                        } else
                            sql = String.Format(Lang.ALTER_TABLE_0_DROP_COLUMN_1, fullTableName, columnName);
                        // Clears the lookup parameter so that it is not sent along with the DROP
                        // statement that reuses this command.
                        dbCommand.Parameters.Clear();
                    } else {
                        sql = String.Format(Lang.ALTER_TABLE_0_DROP_COLUMN_1, fullTableName, dbCommand.QuoteName(columnName));
                    }

                    dbCommand.CommandText = sql;
                    dbCommand.ExecuteNonQuery();

                }


            }


            public ColumnInfo GetColumnInfo(string name, SimpleDbType type, int len, bool nullable) {
                // Delegates to the five-argument overload with no default value.
                return GetColumnInfo(name, type, len, nullable, null);
            }

            /*
             * DbType = Byte;Byte;Byte[];Boolean;AnsiStringFixedLength;StringFixedLength;DateTime,Decimal,Double,AnsiString;String;Int16;Int32;Int64;Object;AnsiString;String;SByte;Single;Currency;UInt16;UInt32;UInt64;Guid;Binary;DateTime;DateTime2;DateTimeOffset
             */
            public List<ColumnInfo> ListValidColumnTypes() {
                // Each entry is a template with an empty name and nullable set to true. The
                // arguments appear in this order: name, DbType, native type name, length kind,
                // size or precision, scale and nullable.
                List<ColumnInfo> result = new List<ColumnInfo>();

                // Several native names share one DbType, such as DATE, DATETIME and TIMESTAMP all
                // as DateTime, or TEXT and VARCHAR both as AnsiString. A search by DbType alone
                // can therefore match more than one entry.
                if (IsMSSQL) {
                    result.Add(new ColumnInfo("", DbType.Boolean, Lang.BIT, LenType.none, 0, 0, true));
                    // Variable-length entries carry 0xFA as their length argument, and
                    // fixed-length entries carry 0x32.
                    result.Add(new ColumnInfo("", DbType.AnsiString, Lang.VARCHAR, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.AnsiStringFixedLength, Lang.CHAR, LenType.len, 0x32, 0, true));
                    result.Add(new ColumnInfo("", DbType.StringFixedLength, Lang.NCHAR, LenType.len, 0x32, 0, true));
                    result.Add(new ColumnInfo("", DbType.String, Lang.NVARCHAR, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.DateTime, Lang.DATE, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.DateTime, Lang.DATETIME, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.DateTime, Lang.TIMESTAMP, LenType.none, 0, 0, true));
                    // Decimal types use precision and scale, here 10 and 0.
                    result.Add(new ColumnInfo("", DbType.Decimal, Lang.NUMERIC, LenType.precAndScale, 10, 0, true));
                    result.Add(new ColumnInfo("", DbType.Decimal, Lang.DECIMAL, LenType.precAndScale, 10, 0, true));
                    result.Add(new ColumnInfo("", DbType.Byte, Lang.TINYINT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Int16, Lang.SMALLINT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Int32, Lang.INT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Int64, Lang.BIGINT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Currency, Lang.MONEY, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Single, Lang.REAL, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Double, Lang.FLOAT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.AnsiString, Lang.TEXT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.String, Lang.NTEXT, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Binary, Lang.IMAGE, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Binary, Lang.BINARY, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.Guid, Lang.UNIQUEIDENTIFIER, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Xml, Lang.XML, LenType.none, 0, 0, true));
                } else {
                    // Every database that is not SQL Server gets this list, not only Oracle.
                    result.Add(new ColumnInfo("", DbType.AnsiString, Lang.VARCHAR2, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.AnsiStringFixedLength, Lang.CHAR, LenType.len, 0x32, 0, true));
                    result.Add(new ColumnInfo("", DbType.StringFixedLength, Lang.NCHAR, LenType.len, 0x32, 0, true));
                    result.Add(new ColumnInfo("", DbType.String, Lang.NVARCHAR2, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.Date, Lang.Datum, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Decimal, Lang.NUMBER, LenType.precAndScale, 10, 0, true));
                    // Here REAL takes a precision, whereas the SQL Server REAL entry has no
                    // length.
                    result.Add(new ColumnInfo("", DbType.Double, Lang.REAL, LenType.prec, 10, 0, true));
                    result.Add(new ColumnInfo("", DbType.AnsiString, Lang.CLOB, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.String, Lang.NCLOB, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Binary, Lang.BLOB, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Binary, Lang.RAW, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.Binary, Lang.INTERVAL_NDAY_TO_SECOND, LenType.len, 0xFA, 0, true));
                    result.Add(new ColumnInfo("", DbType.Xml, Lang.XmlType, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.DateTime, Lang.DATETIME, LenType.none, 0, 0, true));
                    result.Add(new ColumnInfo("", DbType.AnsiString, Lang.CHAR_1, LenType.none, 0, 0, true));
                }

                return result;
            }

            /// <summary>
            /// Returns a name unchanged when it is already wrapped in the vendor's delimiters:
            /// brackets for SQL Server, double quotes otherwise. Otherwise only names found in the
            /// keyword collection get wrapped. For example, "ORDER" in Keywords becomes "[ORDER]"
            /// and "Amount" stays "Amount". A name such as "[abc" that starts but does not end with
            /// a bracket falls through to the keyword check. A null name throws on StartsWith.
            /// </summary>
            public string QuoteName(string name) {
                if (IsMSSQL) {
                    if (name.StartsWith("[")) {
                        if (name.EndsWith("]"))
                            return name;
                    }

                    if (Keywords.Contains(name))
                        return "[" + name + "]";

                }
                else {
                    if (name.StartsWith("\""))
                        if (name.EndsWith("\""))
                            return name;

                    if (OracleKeyWords.Contains(name))
                        return "\"" + name + "\"";
                }

                return name;
            }

            public string SqlSnippetDefaultDate() {
                // The leading space lets the snippet be appended straight after a column type.
                return " DEFAULT " + SqlSnippetCurrentDate();
            }

            public string SqlSnippetCurrentDate() {
                // Only Oracle gets CURRENT_DATE. Any other database type, SQL Server or not, gets
                // getdate().
                if (IsOracle)
                    return "CURRENT_DATE";

                return "getdate()";
            }

            /// <summary>
            /// Works in two steps. The first switch picks the vendor type name and length kind, and
            /// the second picks the neutral DbType. len is carried as precOrSize unless a case
            /// overrides it, and scale is always 0.
            /// </summary>
            public ColumnInfo GetColumnInfo(string name, SimpleDbType type, int len, bool nullable, string defaultValue) {
                int precOrSize = len;
                int scale = 0;
                LenType lenType = LenType.none;
                string dbTypeName = null;
                if (IsMSSQL) {
                    switch (type) {
                        case SimpleDbType.Bool:
                            dbTypeName = Lang.BIT;
                            break;
                        case SimpleDbType.Int8:
                            dbTypeName = Lang.TINYINT;
                            break;
                        case SimpleDbType.Int16:
                            dbTypeName = Lang.SMALLINT;
                            break;
                        case SimpleDbType.Int32:
                            dbTypeName = Lang.INT;
                            break;
                        case SimpleDbType.Int64:
                            dbTypeName = Lang.BIGINT;
                            break;

                        // On SQL Server len is used as given, with no special case for
                        // int.MaxValue.
                        case SimpleDbType.Varchar:
                            dbTypeName = Lang.VARCHAR;
                            lenType = LenType.len;
                            break;
                        case SimpleDbType.NVarchar:
                            dbTypeName = Lang.NVARCHAR;
                            lenType = LenType.len;
                            break;
                        // Binary and DateTime carry no length kind, although len still ends up in
                        // precOrSize.
                        case SimpleDbType.Binary:
                            dbTypeName = Lang.IMAGE;
                            break;
                        case SimpleDbType.DateTime:
                            dbTypeName = Lang.DATE;
                            break;
                        case SimpleDbType.Xml:
                            dbTypeName = Lang.XML;
                            break;
                        default:
                            break;
                    }
                } else {
                    switch (type) {
                        case SimpleDbType.Bool:
                            // For Oracle, integer types become NUMBER with a fixed precision and
                            // len is ignored. That precision is the digit count of each type's
                            // maximum value: 255 has 3 digits, 32767 has 5, 2147483647 has 10 and
                            // 9223372036854775807 has 19. Bool gets 1.
                            dbTypeName = Lang.NUMBER;
                            lenType = LenType.prec;
                            precOrSize = 1;
                            break;
                        case SimpleDbType.Int8:
                            dbTypeName = Lang.NUMBER;
                            lenType = LenType.prec;
                            precOrSize = 3;
                            break;
                        case SimpleDbType.Int16:
                            dbTypeName = Lang.NUMBER;
                            lenType = LenType.prec;
                            precOrSize = 5;
                            break;
                        case SimpleDbType.Int32:
                            dbTypeName = Lang.NUMBER;
                            lenType = LenType.prec;
                            precOrSize = 10;
                            break;
                        case SimpleDbType.Int64:
                            dbTypeName = Lang.NUMBER;
                            lenType = LenType.prec;
                            precOrSize = 19;
                            break;

                        case SimpleDbType.Varchar:
                            // A length of int.MaxValue selects the unbounded CLOB type with no
                            // length. Any other length, for example 4000, gives VARCHAR2 with that
                            // length.
                            if (precOrSize == int.MaxValue) {
                                dbTypeName = Lang.CLOB;
                                lenType = LenType.none;
                            } else {
                                dbTypeName = Lang.VARCHAR2;
                                lenType = LenType.len;
                            }
                            break;
                        case SimpleDbType.NVarchar:
                            // Follows the same int.MaxValue rule as Varchar, using the
                            // national-character types.
                            if (precOrSize == int.MaxValue) {
                                dbTypeName = Lang.NCLOB;
                                lenType = LenType.none;
                            } else {
                                dbTypeName = Lang.NVARCHAR2;
                                lenType = LenType.len;
                            }
                            break;
                        case SimpleDbType.Binary:
                            dbTypeName = Lang.BLOB;
                            break;
                        case SimpleDbType.DateTime:
                            dbTypeName = Lang.Datum;
                            break;
                        case SimpleDbType.Xml:
                            dbTypeName = Lang.XmlType;
                            break;
                        default:
                            break;
                    }
                }
                // Any SimpleDbType not handled by the vendor switch leaves the name null and is
                // rejected here, before a DbType is chosen.
                if (string.IsNullOrEmpty(dbTypeName))
                    throw new ArgumentException(Lang.BeimErmittelnDesDatentyps);

                // Every type that passes the check above has its own case below, so this initial
                // value only matters for a type that has a vendor name but no DbType case.
                DbType dbType = DbType.String;

                switch (type) {
                    case SimpleDbType.Bool:
                        dbType = DbType.Boolean;
                        break;
                    case SimpleDbType.Int8:
                        dbType = DbType.Byte;
                        break;
                    case SimpleDbType.Int16:
                        dbType = DbType.Int16;
                        break;
                    case SimpleDbType.Int32:
                        dbType = DbType.Int32;
                        break;
                    case SimpleDbType.Int64:
                        dbType = DbType.Int64;
                        break;
                    case SimpleDbType.Varchar:
                        dbType = DbType.AnsiString;
                        break;
                    case SimpleDbType.NVarchar:
                        dbType = DbType.String;
                        break;
                    case SimpleDbType.Binary:
                        dbType = DbType.Binary;
                        break;
                    case SimpleDbType.DateTime:
                        dbType = DbType.DateTime;
                        break;
                    case SimpleDbType.Xml:
                        dbType = DbType.Xml;
                        break;
                    default:
                        break;
                }

                // DefaultValue and DataType are set through the initializer after the constructor
                // runs.
                return new ColumnInfo(name, dbTypeName, lenType, precOrSize, scale, nullable) {
                    DefaultValue = defaultValue,
                    DataType = dbType
                };
            }


            #endregion

            /// <summary>
            /// Both flags can be false for a database type that is neither. Such a type then takes
            /// the non-SQL Server branches elsewhere, yet SqlSnippetCurrentDate gives it getdate().
            /// </summary>
            public bool IsMSSQL { get { return _TypeOfDb.IsMSSQL(); } }
            public bool IsOracle { get { return _TypeOfDb.IsOracle(); } }

            public string SqlConcatOperator {
                get {
                    // SQL Server concatenates strings with "+". Every other type gets "||".
                    if (IsMSSQL)
                        return "+";
                    return "||";
                }
            }




            /// <summary>
            /// Marked obsolete with error set to true, so any call site fails to compile. The body
            /// passes a null transaction.
            /// </summary>
            [Obsolete("If a transaction is open on the connection it must be used, use TablePrimaryKeyColumnsEx!", true)]
            public string[] TablePrimaryKeyColumns(string fulltableName) {
                return TablePrimaryKeyColumnsEx(null, fulltableName);
            }

            [Obsolete("If a transaction is open on the connection it must be used, use TablePrimaryKeyColumnsEx!", true)]
            public string[] TablePrimaryKeyColumns(string scheme, string tableName) {
                return TablePrimaryKeyColumnsEx(null, scheme, tableName);
            }

            public string[] TablePrimaryKeyColumnsEx(IDbTransaction dbTrans, string fulltableName) {
                string scheme, tableName;
                // SplitObjectName separates the schema and table parts, and both go to the
                // three-argument overload, which validates them.
                bool hasScheme = SplitObjectName(fulltableName, out scheme, out tableName);
                return TablePrimaryKeyColumnsEx(dbTrans, scheme, tableName);
            }


            public string[] TablePrimaryKeyColumnsEx(IDbTransaction dbTrans, string scheme, string tableName) {
                // The schema name is checked with the single-argument CheckDbOjectName, while the
                // table name is also checked against the database type.
                if (!CheckDbOjectName(scheme)) throw new ArgumentException(Lang.UnbekannterSchemenname + scheme + Lang.Keine, Lang.Schemename);
                if (!CheckDbOjectName(tableName, _TypeOfDb)) throw new ArgumentException(Lang.UnbekannterTabellenname + tableName + Lang.Keine, Lang.Tabellenname);

                List<string> pkCols = new List<string>();
                using (DBAccess.NorneniaDBCommand cmd = CreateCommand(dbTrans)) {


                    // This compares exactly against DatabaseType.SQLSERVER rather than using
                    // IsMSSQL. The SQL Server branch calls a stored procedure, binds table name,
                    // owner and a DBNull qualifier, and reads its COLUMN_NAME column.
                    if (_TypeOfDb == DatabaseType.SQLSERVER) {
                        cmd.CommandText = Lang.sp_pkeys;
                        string tabParamName = cmd.AddParameterInValue("table_name", tableName);
                        string ownerParamName = cmd.AddParameterInValue("table_owner", scheme);
                        string qualifierParamName = cmd.AddParameterInValue("table_qualifier", DBNull.Value);
                        cmd.CommandType = CommandType.StoredProcedure;
                    } else {
                        // The parameter names returned by AddParameterInValue are formatted into
                        // the query text. The owner is upper-cased before binding, but the table
                        // name is bound as given.
                        cmd.CommandText = String.Format(Lang.Select_Constraint_Name_As, cmd.AddParameterInValue("TABLE_NAME", tableName), cmd.AddParameterInValue("OWNER", scheme.ToUpper()));
                        cmd.CommandType = CommandType.Text;
                    }
                    // Each row adds its COLUMN_NAME value in the order the reader returns the
                    // rows. A table without a primary key gives an empty array, not null.
                    using (IDataReader reader = cmd.ExecuteReader()) {
                        while (reader.Read()) {
                            pkCols.Add(ConvertValue<string>(reader, Lang.COLUMN_NAME));
                        }
                    }
                }
                return pkCols.ToArray();
            }


            #region OBSOLETE RENAME COLUMN STUFF
            /// <summary>
            /// Marked obsolete with error set to true. It forwards with a null transaction.
            /// </summary>
            [Obsolete("If a transaction is open on the connection it must be used, use RenameColumn with the transaction overload!", true)]
            public void RenameColumn(string fullTableName, string oldColumnName, string newColumnName) {
                RenameColumn(null, fullTableName, oldColumnName, newColumnName);
            }

            /// <summary>
            /// On SQL Server the rename goes through a stored procedure whose arguments are bound
            /// parameters, so only the table name and the new name are validated on that path. For
            /// table "dbo.Orders" and old column "Qty", objname becomes "dbo.Orders.Qty". The early
            /// return keeps the other branch from running.
            /// </summary>
            public virtual void RenameColumn(IDbTransaction dbTrans, string fullTableName, string oldColumnName, string newColumnName) {
                CheckIfDdlIsAllowed();
                if (!CheckDbFullObjectName(fullTableName, _TypeOfDb))
                    throw new ArgumentException(Lang.UnbekannterTabellenname + fullTableName + Lang.Keine, Lang.Adresse_nEntdeckt);

                if (!CheckDbOjectName(newColumnName))
                    throw new ArgumentException(Lang.UnbekannterSpaltenname2 + newColumnName + Lang.Keine, Lang.Tabellenname2);

                using (NorneniaDBCommand dbCommand = CreateCommand(dbTrans)) {
                    if (IsMSSQL) {
                        string tabCol = dbCommand.AddParameterInValue("objname", fullTableName + '.' + oldColumnName);
                        string newName = dbCommand.AddParameterInValue("newname", newColumnName);
                        string attrName = dbCommand.AddParameterInValue("objtype", "COLUMN");
                        dbCommand.CommandText = Lang.sp_rename;
                        dbCommand.CommandType = CommandType.StoredProcedure;
                        int ret = dbCommand.ExecuteNonQuery();
                        return;
                    }

                    // Outside SQL Server the old name is formatted into SQL text. It is validated
                    // only when non-empty.
                    if (!string.IsNullOrEmpty(oldColumnName) && !CheckDbOjectName(oldColumnName))
                        throw new ArgumentException(Lang.UnbekannterSpaltenname2 + oldColumnName + Lang.Keine, Lang.Tabellenname2);

                    // The table name, old name and new name are formatted into the resource
                    // statement in that order, then executed as plain text.
                    string sql = String.Format(Lang.Use_EXECUTE_IMMEDIATE_ALTER_TABLE_0_RENAME_COLUMN_1_TO_2, fullTableName, oldColumnName, newColumnName);
                    dbCommand.CommandText = sql;
                    int ret2 = dbCommand.ExecuteNonQuery();
                }
            }
            #endregion

            /// <summary>
            /// Throws InvalidDbModeException when DatabaseMode is DbSaveDdl or DbNoDdl, and lets
            /// every other mode pass. The message is built from a resource format filled with the
            /// name of DbMode.Default.
            /// </summary>
            private void CheckIfDdlIsAllowed() {
                if (DatabaseMode == DbMode.DbSaveDdl || DatabaseMode == DbMode.DbNoDdl)
                    throw new InvalidDbModeException(LangString.CreateOwnRes(Lang.DieseFunktionistNurImModus0Verfuegbar, new object[] { DbMode.Default.ToString() }).ToString());
            }
        }
    }
}
