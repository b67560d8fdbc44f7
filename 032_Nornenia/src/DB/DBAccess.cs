using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.Serialization.Json;
using Serilog;

namespace Nornenia.DB
{
    using NorneniaStopWatch;

    public partial class DBAccess : MarshalByRefObject
    {
        /// <summary>
        /// One logger per class, shared by every instance of this partial class.
        /// </summary>
        private static readonly ILogger Logger = Serilog.Log.ForContext<DBAccess>();

        private static readonly SwLog SwLogger = new SwLog(typeof(DBAccess).FullName);

        /// <summary>
        /// Check <see href="https://docs.microsoft.com/en-us/sql/relational-databases/databases/database-identifiers">this documentation for MSSQL</see>
        /// and <see href="https://docs.oracle.com/en/database/oracle/oracle-database/21/sqlrf/Database-Object-Names-and-Qualifiers.html">this documentation for Oracle</see>.<br />
        /// TL;DR: Identifiers can only begin with a letter or an underscore; contain alphanumeric and underscore characters only; does not start with MSSQL's (@,##,#)
        /// or Oracle's ($) character; does not contain database system reserved words.
        /// </summary>
        public static readonly char[] AllowedDbOjectNameChars =
            "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_0123456789".ToCharArray();

        /// <summary>
        /// Shared by all instances. These are not readonly and are filled elsewhere, so any reader
        /// must allow for them still being null.
        /// </summary>
        private static HashSet<string> MssqlReservedWords;

        private static HashSet<string> OracleReservedWords;


        /// <summary>
        /// Gets the DB provider error code for the given exception and database type.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static int GetProviderErrorCode(Exception ex, DatabaseType dbType)
        {
            // If we receive a custom NorneniaException, we should look at the inner exception
            // that actually caused the DB error.
            if (ex is NorneniaException)
            {
                // Only one NorneniaException layer is unwrapped. A null inner exception falls through
                // every type test and ends in the return of 0, except on the Oracle branch, which
                // returns 0 through the managed lookup.
                ex = ex.InnerException;
            }

            switch (dbType)
            {
                case DatabaseType.SQLSERVER:
                    // An "as" cast that fails, including on a null ex, leaves mssqlErr null and
                    // falls to the fallbacks below.
                    var mssqlErr = ex as System.Data.SqlClient.SqlException;
                    if (mssqlErr != null)
                    {
                        return mssqlErr.Number;
                    }
                    break;

                case DatabaseType.ORA_ORACLE:
                case DatabaseType.ORACLE:
                    // Returns directly with no fallback chain, so a non-managed exception on an
                    // ORACLE setting yields 0 here.
                    return TryGetOraManagedErrorCode(ex);
                    
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                case DatabaseType.MS_ORACLE:
                    var msOraErr = ex as System.Data.OracleClient.OracleException;
                    if (msOraErr != null)
                    {
                        return msOraErr.Code;
                    }
                    break;
#endif

                case DatabaseType.OLEDB:
                    var oledbErr = ex as System.Data.OleDb.OleDbException;
                    if (oledbErr != null)
                    {
                        return oledbErr.ErrorCode;
                    }
                    break;
            }

            // Reached when the exception type does not match the configured database type. The
            // concrete provider type is checked regardless of dbType, so a mismatched setting
            // still yields a code.
            if (ex is System.Data.SqlClient.SqlException)
                return ((System.Data.SqlClient.SqlException)ex).Number;
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
            if (ex is System.Data.OracleClient.OracleException)
                return ((System.Data.OracleClient.OracleException)ex).Code;
#endif
            if (ex is System.Data.OleDb.OleDbException)
                return ((System.Data.OleDb.OleDbException)ex).ErrorCode;

            // Any exception from the managed Oracle lookup, for example when its assembly cannot
            // be loaded, is swallowed so the remaining fallbacks still run.
            try
            {
                var managedOraErr = TryGetOraManagedErrorCode(ex);
                // Zero counts as "not a managed Oracle error" here, so the lookup falls through to
                // the general DbException check below.
                if (managedOraErr != 0)
                {
                    return managedOraErr;
                }
            }
            catch (Exception)
            {
            }

            // Last resort for other ADO.NET providers. DbException.ErrorCode is the HRESULT, not a
            // provider-specific number.
            if (ex is System.Data.Common.DbException)
                return ((System.Data.Common.DbException)ex).ErrorCode;

            // Zero means no code could be determined. The Is...Error checks compare against
            // specific non-zero codes.
            return 0;
        }

        // Important, otherwise Oracle.ManagedDataAccess would be JIT-loaded and throw
        private static int TryGetOraManagedErrorCode(Exception ex) => TryGetOras5ErrorCode(ex) ?? 0;

        /// <summary>
        /// Kept as its own method so that any code naming the Oracle.ManagedDataAccess exception
        /// type is reached only when this method runs. Callers for other providers never touch that
        /// assembly.
        /// </summary>
        private static int? TryGetOras5ErrorCode(Exception ex)
        {
            var oraS5Err = ex as Oracle.ManagedDataAccess.Client.OracleException;
            if (oraS5Err != null)
            {
                return oraS5Err.Number;
            }
            return null;
        }

        /// <summary>
        /// Gets the DB provider error code for the given exception and database type.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static int? TryGetProviderErrorCode(Exception ex, DatabaseType dbType)
        {
            // Unlike GetProviderErrorCode, this walks the whole InnerException chain and returns
            // the first code found. Null means nothing in the chain was a recognised provider
            // exception for dbType.
            var errorCode = GetProviderErrorCodeOrNull(ex, dbType);
            if (errorCode.HasValue)
            {
                // The passed in exception was the root exception
                return errorCode;
            }
            
            // Perhaps the passed in exception was nested in a different exception
            ex = ex.InnerException;
            // The loop stops at the first exception that yields a code. Outer wrappers take
            // precedence over deeper causes.
            while (ex != null && !errorCode.HasValue)
            {
                errorCode = GetProviderErrorCodeOrNull(ex, dbType);
                ex = ex.InnerException;
            }

            return errorCode;
        }

        private static int? GetProviderErrorCodeOrNull(Exception ex, DatabaseType dbType)
        {
            // The chain walk in TryGetProviderErrorCode ends by passing null, so null must give
            // null rather than throw.
            if (ex == null)
            {
                return  null;
            }

            // If we receive a custom exception, we should look at the inner(most) exception
            // that actually caused the DB error.
            if (ex is NorneniaException)
            {
                // After unwrapping, ex may be null. Every "as" cast then fails and null is
                // returned, except on the Oracle branch, which also returns null.
                ex = ex.InnerException;
            }

            // This version has no cross-provider fallback. Only the exception type matching dbType
            // produces a code, so a mismatched dbType yields null.
            switch (dbType)
            {
                case DatabaseType.SQLSERVER:
                    var mssqlErr = ex as System.Data.SqlClient.SqlException;
                    if (mssqlErr != null)
                    {
                        return mssqlErr.Number;
                    }
                    break;

                case DatabaseType.ORACLE:
                case DatabaseType.ORA_ORACLE:
                    // Returns the nullable value directly, so a non-Oracle exception gives null
                    // and the chain walk continues.
                    return TryGetOras5ErrorCode(ex);

#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                case DatabaseType.MS_ORACLE:
                    var msOraErr = ex as System.Data.OracleClient.OracleException;
                    if (msOraErr != null)
                    {
                        return msOraErr.Code;
                    }
                    break;
#endif

                case DatabaseType.OLEDB:
                    var oledbErr = ex as System.Data.OleDb.OleDbException;
                    if (oledbErr != null)
                    {
                        // A second cast to the same type always matches, so the code is returned
                        // whenever the first cast succeeds.
                        var access = oledbErr as System.Data.OleDb.OleDbException;
                        if (access != null)
                        {
                            return oledbErr.ErrorCode;
                        }
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// supports64BitErrorCodes chooses which Oracle exception type is inspected. True means
        /// Oracle.ManagedDataAccess (OracleException.Number), false means System.Data.OracleClient
        /// (OracleException.Code). An exception of the other type gives false.
        /// </summary>
        private static bool IsOraError(int err, Exception ex, bool supports64BitErrorCodes)
        {
            if (supports64BitErrorCodes)
            {
                // OracleClientFactory, NV oci especially.
                var oraManagedErr = ex as Oracle.ManagedDataAccess.Client.OracleException;
                if (oraManagedErr != null)
                {
                    return (oraManagedErr.Number == err);
                }
            }
            else
            {
                // Oracle Client, MSOracle especially.
#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
                var msOraErr = ex as System.Data.OracleClient.OracleException;
                if (msOraErr != null)
                {
                    return (msOraErr.Code == err);
                }
#endif
            }
            return false;
        }

        /// <summary>
        /// Returns true if the given exception is caused by a supported errorcode for the given database type.
        /// Errorcode are specified per supported database.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <param name="mssql"></param>
        /// <param name="ora"></param>
        /// <param name="oleDb"></param>
        /// <returns></returns>
        public static bool IsSpecificError(Exception ex, DatabaseType dbType, int mssql, int ora, int oleDb)
        {
            // If we receive a custom exception, we should look at the inner exception
            // that actually caused the DB error.
            if (ex is NorneniaException)
            {
                // Only the direct inner exception is inspected here, not the full chain.
                ex = ex.InnerException;
            }

            switch (dbType)
            {
                case DatabaseType.SQLSERVER:
                    var mssqlErr = ex as System.Data.SqlClient.SqlException;
                    if (mssqlErr != null)
                    {
                        return mssqlErr.Number == mssql;
                    }
                    break;
                    
                case DatabaseType.MS_ORACLE:
                    // MS_ORACLE uses the System.Data.OracleClient exception. ORACLE and ORA_ORACLE
                    // use the managed driver.
                    return IsOraError(ora, ex, false);
                case DatabaseType.ORACLE:
                case DatabaseType.ORA_ORACLE:
                    return IsOraError(ora, ex, true);

                case DatabaseType.OLEDB:
                    var oledbErr = ex as System.Data.OleDb.OleDbException;
                    // An oleDb argument of 0 means "no OLE DB code for this error", so the check
                    // returns false instead of matching.
                    if (oledbErr != null && oleDb != 0)
                    {
                        return oledbErr.ErrorCode == oleDb;
                    }
                    break;
            }
            return false;
        }


        /// <summary>
        /// Determines if an exception is caused by a unique key constraint issue.
        /// If the DB provider does not support this, an database-agnostic fallback will be used
        /// that inspects the error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsUniqueKeyError(Exception ex, DatabaseType dbType)
        {
            // The error code comes from the first provider exception found anywhere in the chain.
            // A null code matches none of the comparisons and gives false in every branch.
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, 1 is the unique constraint violation code.
                return errorCode == 1;
            }
            if (dbType.IsMSSQL())
            {
                // On SQL Server, both 2601 (duplicate key in a unique index) and 2627 (unique or
                // primary key constraint) count as duplicates.
                return errorCode == 2601 || errorCode == 2627;
            }
            // HRESULT 0x80040E34
            return errorCode == -2147217868;
        }

        /// <summary>
        /// Determines if an exception is caused by a referential integrity or column constraint issue.
        /// If the DB provider does not support this, an database-agnostic fallback will be used
        /// that inspects the error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsIntegrityViolationError(Exception ex, DatabaseType dbType)
        {
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, both the parent-key-not-found and child-record-found codes count as
                // integrity violations.
                return errorCode == 2291 || errorCode == 2292;
            }
            if (dbType.IsMSSQL())
            {
                // On SQL Server, 547 covers foreign key and check constraint conflicts alike.
                return errorCode == 547;
            }
            // HRESULT 0x80040E2F
            return errorCode == -2147217873;
        }

        /// <summary>
        /// Determines if an exception is caused by an NOT NULL constraint violation issue.
        /// If the DB provider does not support this, an database-agnostic fallback will be used
        /// that inspects the error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsNotNullError(Exception ex, DatabaseType dbType)
        {
            // Tested before looking up provider codes, so ADO.NET's own DataTable null check
            // counts regardless of dbType.
            if (ex is System.Data.NoNullAllowedException)
            {
                return true;
            }
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, both the insert-null and update-to-null codes are recognised.
                return errorCode == 1400 || errorCode == 1407;
            }
            if (dbType.IsMSSQL())
            {
                return errorCode == 515;
            }

            // Fallback for providers without a known NOT NULL code. It compares the found code
            // against 0.
            return errorCode == 0;
        }
        
        /// <summary>
        /// Determines if an exception is caused by a object not found error.
        /// If the DB provider does not support this, an database-agnostic fallback will be used
        /// that inspects the error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsObjectNotFoundError(Exception ex, DatabaseType dbType)
        {
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, 942 is "table or view does not exist".
                return errorCode == 942;
            }
            if (dbType.IsMSSQL())
            {
                // On SQL Server, 208 is "invalid object name".
                return errorCode == 208;
            }

            // HRESULT 0x80040E37
            return errorCode == -2147217865;
        }

        /// <summary>
        /// Determines if an exception is caused by a column not found error.
        /// If the DB provider does not support this, an database-agnostic fallback will be used
        /// that inspects the error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsColumnNotFoundError(Exception ex, DatabaseType dbType)
        {
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, 904 is "invalid identifier".
                return errorCode == 904;
            }
            if (dbType.IsMSSQL())
            {
                // On SQL Server, 207 is "invalid column name".
                return errorCode == 207;
            }

            // HRESULT 0x80040E55
            return errorCode == -2147217835;
        }

        /// <summary>
        /// Determines if an exception is caused by a resource busy error.
        /// If the DB provider is not oracle,  this will return false
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static bool IsResourceBusyOracleError(Exception ex, DatabaseType dbType)
        {
            var errorCode = TryGetProviderErrorCode(ex, dbType);
            if (dbType.IsOracle())
            {
                // On Oracle, 54 is "resource busy" (NOWAIT lock not acquired). Every other
                // database type always gives false.
                return errorCode == 54;
            }

            return false;
        }

        /// <summary>
        /// Creates a new command object on each call. The caller owns it.
        /// </summary>
        public static NorneniaDBCommand ConnectCommand(string connectionString, DatabaseType typeOfDb)
        {
            return new NorneniaDBCommand(connectionString, typeOfDb);
        }

        /// <summary>
        /// Convert .NET type to special DbType used in DB's
        /// </summary>
        public static DbType DBTypeFromType(Type type)
        {
            // Exact type match only. Nullable<T>, enums and subclasses are not matched and fall
            // through to Object.
            if (type == typeof(string)) return DbType.String;
            else if (type == typeof(Int32)) return DbType.Int32;
            else if (type == typeof(Int16)) return DbType.Int16;
            else if (type == typeof(Int64)) return DbType.Int64;
            else if (type == typeof(DateTime)) return DbType.DateTime;
            else if (type == typeof(decimal)) return DbType.Decimal;
            else if (type == typeof(double)) return DbType.Double;
            else if (type == typeof(float)) return DbType.Single;
            else if (type == typeof(bool)) return DbType.Boolean;
            else if (type == typeof(byte)) return DbType.Byte;
            else if (type == typeof(UInt32)) return DbType.Int32;
            else if (type == typeof(UInt16)) return DbType.Int16;
            else if (type == typeof(UInt64)) return DbType.Int64;
            else if (type == typeof(TimeSpan)) return DbType.DateTime;
            else if (type == typeof(Char)) return DbType.StringFixedLength;

            // Object is the catch-all for any type not listed, including byte[] and Guid.
            return DbType.Object;
        }

        /// <summary>
        /// Convert DbType to .NET type
        /// </summary>
        public static Type TypeFromDBType(DbType type)
        {
            // Every DbType not listed, such as DateTimeOffset, maps to string through the default
            // branch.
            switch (type)
            {
                case DbType.AnsiString: return typeof(string);
                case DbType.AnsiStringFixedLength: return typeof(string);
                case DbType.Binary: return typeof(byte[]);
                case DbType.Boolean: return typeof(bool);
                case DbType.Byte: return typeof(byte);
                case DbType.Currency: return typeof(decimal);
                case DbType.Date: return typeof(DateTime);
                case DbType.DateTime: return typeof(DateTime);
                case DbType.DateTime2: return typeof(DateTime);
                case DbType.Decimal: return typeof(decimal);
                case DbType.Double: return typeof(double);
                case DbType.Guid: return typeof(Guid);
                case DbType.Int16: return typeof(Int16);
                case DbType.Int32: return typeof(Int32);
                case DbType.Int64: return typeof(Int64);
                case DbType.Object: return typeof(object);
                case DbType.SByte: return typeof(sbyte);
                case DbType.Single: return typeof(float);
                case DbType.String: return typeof(string);
                case DbType.StringFixedLength: return typeof(string);
                case DbType.Time: return typeof(DateTime);
                case DbType.UInt16: return typeof(UInt16);
                case DbType.UInt32: return typeof(UInt32);
                case DbType.UInt64: return typeof(UInt64);
                case DbType.VarNumeric: return typeof(decimal);
                case DbType.Xml: return typeof(string);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Convert .NET type to simplified String type
        /// </summary>
        public static string SimplifiedNameFromType(Type type)
        {
            // Unknown types fall back to Type.Name, so these strings must stay in step with names
            // that callers parse.
            if (type == typeof(string)) return "String";
            else if (type == typeof(int)) return "Int32";
            else if (type == typeof(Int16)) return "Int16";
            else if (type == typeof(Int64)) return "Int64";
            else if (type == typeof(decimal)) return "Decimal";
            else if (type == typeof(double)) return "Double";
            else if (type == typeof(float)) return "Float";
            else if (type == typeof(bool)) return "Boolean";
            else if (type == typeof(byte)) return "Byte";
            else if (type == typeof(uint)) return "UInt32";
            else if (type == typeof(UInt16)) return "UInt16";
            else if (type == typeof(ulong)) return "UInt64";
            else if (type == typeof(char)) return "Char";
            else if (type == typeof(byte[])) return "Binary";
            else if (type == typeof(object)) return "Object";

            return type.Name;
        }

        /// <summary>
        /// providerType is the provider-specific enum value from the schema table. The flag selects
        /// which Oracle enum it is cast to, because the same integer means different types in each
        /// driver.
        /// </summary>
        internal static System.Data.DbType DbTypeFromProviderType(int providerType, bool oracleNvSupport)
        {
            if (oracleNvSupport)
            {
                return DbTypeFromManagedProviderType(providerType);
            }

#if NETFRAMEWORK // System.Data.OracleClient (MS_ORACLE) exists on .NET Framework only
            // Values not listed fall through to String.
            switch ((System.Data.OracleClient.OracleType)providerType)
            {
                case System.Data.OracleClient.OracleType.BFile: return System.Data.DbType.Binary;
                case System.Data.OracleClient.OracleType.Blob: return System.Data.DbType.Binary;
                case System.Data.OracleClient.OracleType.Char: return System.Data.DbType.AnsiStringFixedLength;
                case System.Data.OracleClient.OracleType.Clob: return System.Data.DbType.AnsiString;
                case System.Data.OracleClient.OracleType.DateTime: return System.Data.DbType.DateTime;
                case System.Data.OracleClient.OracleType.LongRaw: return System.Data.DbType.Binary;
                case System.Data.OracleClient.OracleType.LongVarChar: return System.Data.DbType.AnsiString;
                case System.Data.OracleClient.OracleType.NChar: return System.Data.DbType.StringFixedLength;
                case System.Data.OracleClient.OracleType.NClob: return System.Data.DbType.String;
                case System.Data.OracleClient.OracleType.Number: return System.Data.DbType.Decimal;
                case System.Data.OracleClient.OracleType.NVarChar: return System.Data.DbType.String;
                case System.Data.OracleClient.OracleType.Raw: return System.Data.DbType.Binary;
                case System.Data.OracleClient.OracleType.RowId: return System.Data.DbType.String;
                case System.Data.OracleClient.OracleType.Timestamp: return System.Data.DbType.DateTime;
                case System.Data.OracleClient.OracleType.TimestampLocal: return System.Data.DbType.DateTime;
                case System.Data.OracleClient.OracleType.TimestampWithTZ: return System.Data.DbType.DateTime;
                case System.Data.OracleClient.OracleType.VarChar: return System.Data.DbType.AnsiString;
                case System.Data.OracleClient.OracleType.Byte: return System.Data.DbType.Byte; 
                case System.Data.OracleClient.OracleType.UInt16: return System.Data.DbType.UInt16;
                case System.Data.OracleClient.OracleType.UInt32: return System.Data.DbType.UInt32;
                case System.Data.OracleClient.OracleType.SByte: return System.Data.DbType.Byte;
                case System.Data.OracleClient.OracleType.Int16: return System.Data.DbType.Int16;
                case System.Data.OracleClient.OracleType.Int32: return System.Data.DbType.Int32;
                case System.Data.OracleClient.OracleType.Float: return System.Data.DbType.Single;
                case System.Data.OracleClient.OracleType.Double: return System.Data.DbType.Double;
            }
#endif
            return System.Data.DbType.String;
        }

        private static System.Data.DbType DbTypeFromManagedProviderType(int providerType)
        {
            // Values not listed fall through to String.
            switch ((Oracle.ManagedDataAccess.Client.OracleDbType)providerType)
            {
                case Oracle.ManagedDataAccess.Client.OracleDbType.BFile: return System.Data.DbType.Binary;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Blob: return System.Data.DbType.Binary;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Byte: return System.Data.DbType.Byte;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Char: return System.Data.DbType.AnsiStringFixedLength;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Clob: return System.Data.DbType.AnsiString;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Date: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Decimal: return System.Data.DbType.Decimal;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Double: return System.Data.DbType.Double;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Long: return System.Data.DbType.AnsiString;
                case Oracle.ManagedDataAccess.Client.OracleDbType.LongRaw: return System.Data.DbType.Binary;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Int16: return System.Data.DbType.Int16;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Int32: return System.Data.DbType.Int32;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Int64: return System.Data.DbType.Int64;
                // Interval types are reported as DateTime, even though they represent durations.
                case Oracle.ManagedDataAccess.Client.OracleDbType.IntervalDS: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.IntervalYM: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.NClob: return System.Data.DbType.String;
                case Oracle.ManagedDataAccess.Client.OracleDbType.NChar: return System.Data.DbType.StringFixedLength;
                case Oracle.ManagedDataAccess.Client.OracleDbType.NVarchar2: return System.Data.DbType.String;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Raw: return System.Data.DbType.Binary;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Single: return System.Data.DbType.Single;
                case Oracle.ManagedDataAccess.Client.OracleDbType.TimeStamp: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.TimeStampLTZ: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.TimeStampTZ: return System.Data.DbType.DateTime;
                case Oracle.ManagedDataAccess.Client.OracleDbType.Varchar2: return System.Data.DbType.AnsiString;
                case Oracle.ManagedDataAccess.Client.OracleDbType.XmlType: return System.Data.DbType.Xml;
                case Oracle.ManagedDataAccess.Client.OracleDbType.BinaryDouble:
                    return System.Data.DbType.Double;
                case Oracle.ManagedDataAccess.Client.OracleDbType.BinaryFloat:
                    return System.Data.DbType.Single;
            }
            return System.Data.DbType.String;
        }

        /// <summary>
        /// Maps a database schema provider type ID/integer (as it is returned from the provider's
        /// GetSchemaTable() method) to a <see cref="System.Data.DbType"/>. This provider type ID may
        /// be different from the value in the <see cref="System.Data.DbType"/> enumeration.
        /// </summary>
        /// <remarks>
        /// For example, in the MSSQL provider, the <see cref="System.Data.SqlDbType.NChar"/> type
        /// has a enumeration integer value 34 in <see cref="System.Data.SqlDbType"/>, while the
        /// value 34 does not exist in <see cref="System.Data.DbType"/>.
        /// 
        /// In addition, different database providers may use different integer to represent the same
        /// type. We don't want to rely on <see cref="System.Data.DbType"/> as it is provider-agnostic.
        /// This is why we provide this method so that we can handle different types from database
        /// specific providers.
        /// </remarks>
        /// <param name="typeOfDb">The DBMS type</param>
        /// <param name="providerType">the provider type ID to convert in a data types supported by database</param>
        /// <returns></returns>
        public static System.Data.DbType DBTypeFromProvider(DatabaseType typeOfDb, int providerType)
        {
            // SqlDbType values differ from DbType values. For example, NChar is 10 in SqlDbType,
            // and casting the raw integer to DbType directly would give the wrong type.
            if (typeOfDb == DatabaseType.SQLSERVER)
            {
                // A raw integer that is not a SqlDbType value matches no case and leaves the
                // switch.
                switch ((System.Data.SqlDbType)providerType)
                {
                    case System.Data.SqlDbType.BigInt: return System.Data.DbType.Int64;
                    case System.Data.SqlDbType.Binary: return System.Data.DbType.Binary;
                    case System.Data.SqlDbType.Bit: return System.Data.DbType.Boolean;
                    case System.Data.SqlDbType.Char: return System.Data.DbType.AnsiStringFixedLength;
                    case System.Data.SqlDbType.DateTime: return System.Data.DbType.DateTime;
                    case System.Data.SqlDbType.Decimal: return System.Data.DbType.Decimal;
                    case System.Data.SqlDbType.Float: return System.Data.DbType.Double;
                    case System.Data.SqlDbType.Image: return System.Data.DbType.Binary;
                    case System.Data.SqlDbType.Int: return System.Data.DbType.Int32;
                    case System.Data.SqlDbType.Money: return System.Data.DbType.Currency;
                    case System.Data.SqlDbType.NChar: return System.Data.DbType.StringFixedLength;
                    case System.Data.SqlDbType.NText: return System.Data.DbType.String;
                    case System.Data.SqlDbType.NVarChar: return System.Data.DbType.String;
                    case System.Data.SqlDbType.Real: return System.Data.DbType.Single;
                    case System.Data.SqlDbType.UniqueIdentifier: return System.Data.DbType.Guid;
                    case System.Data.SqlDbType.SmallDateTime: return System.Data.DbType.DateTime;
                    case System.Data.SqlDbType.SmallInt: return System.Data.DbType.Int16;
                    case System.Data.SqlDbType.SmallMoney: return System.Data.DbType.Currency;
                    case System.Data.SqlDbType.Text: return System.Data.DbType.AnsiString;
                    case System.Data.SqlDbType.Timestamp: return System.Data.DbType.DateTime;
                    case System.Data.SqlDbType.TinyInt: return System.Data.DbType.Byte;
                    case System.Data.SqlDbType.VarBinary: return System.Data.DbType.Binary;
                    case System.Data.SqlDbType.VarChar: return System.Data.DbType.AnsiString;
                    case System.Data.SqlDbType.Variant: return System.Data.DbType.Object;
                    case System.Data.SqlDbType.Xml: return System.Data.DbType.Xml;
                    case System.Data.SqlDbType.Udt: return System.Data.DbType.Object;
                    case System.Data.SqlDbType.Date: return System.Data.DbType.Date;
                    case System.Data.SqlDbType.Time: return System.Data.DbType.Time;
                    case System.Data.SqlDbType.DateTime2: return System.Data.DbType.DateTime;
                    case System.Data.SqlDbType.DateTimeOffset: return System.Data.DbType.DateTimeOffset;
                }
            }
            else if (typeOfDb == DatabaseType.ORACLE || typeOfDb == DatabaseType.ORA_ORACLE)
            {
                return DbTypeFromProviderType(providerType, true);
            }
            else if (typeOfDb == DatabaseType.MS_ORACLE)
            {
                return DbTypeFromProviderType(providerType, false);
            }

            // OLE DB, unknown database types and unlisted SQL Server types all end up as String.
            return System.Data.DbType.String;
        }


        /// <summary>
        /// Convert special FieldType to .NET type
        /// </summary>
        public static Type GetColumnType(FieldType fieldType)
        {
            // Identity variants map to the same .NET type as their base field type. Any FieldType
            // not listed, including CURSOR, throws.
            switch (fieldType)
            {
                case FieldType.BOOLEAN:
                    return typeof(bool);
                case FieldType.DATE:
                    return typeof(DateTime);
                case FieldType.SMALLDATE:
                    return typeof(DateTime);
                case FieldType.INTEGER:
                    return typeof(int);
                case FieldType.INTEGER_IDENTITY:
                    return typeof(int);
                case FieldType.SMALLINT_IDENTITY:
                    return typeof(Int16);
                case FieldType.LONGINT:
                    return typeof(Int64);
                case FieldType.LONGINT_IDENTITY:
                    return typeof(Int64);
                case FieldType.FLOAT:
                    return typeof(float);
                case FieldType.NUMERIC_IDENTITY:
                    return typeof(decimal);
                case FieldType.VARCHAR:
                    return typeof(string);
                case FieldType.NVARCHAR:
                    return typeof(string);
                case FieldType.LONGVARCHAR:
                    return typeof(string);
                case FieldType.TEXT:
                    return typeof(string);
                case FieldType.NTEXT:
                    return typeof(string);
                case FieldType.CHAR:
                    return typeof(string);
                case FieldType.NCHAR:
                    return typeof(string);
                case FieldType.DECIMAL:
                    return typeof(decimal);
                case FieldType.SMALLINT:
                    return typeof(Int16);
                case FieldType.VARBINARY:
                    return typeof(byte[]);
                case FieldType.BLOB:
                    return typeof(byte[]);
                case FieldType.GUID:
                    return typeof(Guid);
            }

            // Throws rather than guessing, so a new FieldType value must be added here before use.
            throw new ApplicationException(String.Format("Type unknown to convert to column type: {0}", fieldType));
        }

        /// <summary>
        /// Convert special FieldType to DbType
        /// </summary>
        public static DbType GetDbType(FieldType fieldType)
        {
            // String-like fields split by width. VARCHAR, TEXT and CHAR map to Ansi DbTypes, while
            // the N variants map to Unicode DbTypes.
            switch (fieldType)
            {
                case FieldType.INTEGER:
                    return DbType.Int32;
                case FieldType.LONGINT:
                    return DbType.Int64;
                case FieldType.FLOAT:
                    return DbType.Single;
                case FieldType.BOOLEAN:
                    return DbType.Boolean;
                case FieldType.VARCHAR:
                    return DbType.AnsiString;
                case FieldType.LONGVARCHAR:
                    return DbType.AnsiString;
                case FieldType.CHAR:
                    return DbType.AnsiStringFixedLength;
                case FieldType.DATE:
                    return DbType.DateTime;
                case FieldType.SMALLDATE:
                    return DbType.DateTime;
                case FieldType.TEXT:
                    return DbType.AnsiString;
                case FieldType.SMALLINT:
                    return DbType.Int16;
                // CURSOR is accepted here but has no .NET column type in GetColumnType.
                case FieldType.CURSOR:
                    return DbType.Object;
                case FieldType.VARBINARY:
                    return DbType.Binary;
                case FieldType.INTEGER_IDENTITY:
                    return DbType.Int32;
                case FieldType.LONGINT_IDENTITY:
                    return DbType.Int64;
                case FieldType.SMALLINT_IDENTITY:
                    return DbType.Int16;
                case FieldType.NUMERIC_IDENTITY:
                    return DbType.Decimal;
                case FieldType.BLOB:
                    return DbType.Binary;
                case FieldType.DECIMAL:
                    return DbType.Decimal;
                case FieldType.NVARCHAR:
                    return DbType.String;
                case FieldType.NTEXT:
                    return DbType.String;
                case FieldType.NCHAR:
                    return DbType.StringFixedLength;
                case FieldType.GUID:
                    return DbType.Guid;
            }

            // Throws for any FieldType not listed, so this switch must be kept in step with
            // GetColumnType.
            throw new ApplicationException(String.Format("Type unknown to convert to DbType: {0}", fieldType));
        }
    }
}
