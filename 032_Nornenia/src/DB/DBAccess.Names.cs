// Added for the build (issue 12): static members of DBAccess that the first commit uses under
// hashed or other names and declares nowhere; each points at its readable twin or is declared
// with the behaviour its callers need.
using System.Collections.Generic;
using Serilog;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        /// <summary>The class logger (DBAccess.cs Logger).</summary>
        private static ILogger c97b7c7fd22f323b66c62cfa0180ce662 => Logger;

        /// <summary>The class stop-watch log (DBAccess.cs SwLogger).</summary>
        private static NorneniaStopWatch.SwLog c32bc6ec5fb0eb743930fd11d85233f33 => SwLogger;

        /// <summary>Oracle reserved words: a bind variable with such a name gets a suffix.</summary>
        private static HashSet<string> c6a5068a202ca0547b54fa0babf503c8f => ReservedWords.Oracle;

        /// <summary>The connection string without credentials (FilterForLogging).</summary>
        internal static string DatabaseConnection(string connectionString) => FilterForLogging(connectionString);

        internal static string ReplacePasswordConnectionString(string connectionString) => FilterForLogging(connectionString);

        internal static string GetConnectionNameWoCredentials(string connectionString) => FilterForLogging(connectionString);

        /// <summary>
        /// Reserved words of the two dialects (MssqlReservedWords, OracleReservedWords in
        /// DBAccess.cs are filled from here): names in them are quoted in SQL text.
        /// </summary>
        internal static class ReservedWords
        {
            public static readonly HashSet<string> Mssql;
            public static readonly HashSet<string> Oracle;

            static ReservedWords()
            {
                Mssql = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                {
                    "ADD","ALL","ALTER","AND","ANY","AS","ASC","AUTHORIZATION","BACKUP","BEGIN","BETWEEN","BREAK","BROWSE","BULK","BY",
                    "CASCADE","CASE","CHECK","CHECKPOINT","CLOSE","CLUSTERED","COALESCE","COLLATE","COLUMN","COMMIT","COMPUTE","CONSTRAINT",
                    "CONTAINS","CONTAINSTABLE","CONTINUE","CONVERT","CREATE","CROSS","CURRENT","CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP",
                    "CURRENT_USER","CURSOR","DATABASE","DBCC","DEALLOCATE","DECLARE","DEFAULT","DELETE","DENY","DESC","DISK","DISTINCT",
                    "DISTRIBUTED","DOUBLE","DROP","DUMP","ELSE","END","ERRLVL","ESCAPE","EXCEPT","EXEC","EXECUTE","EXISTS","EXIT","EXTERNAL",
                    "FETCH","FILE","FILLFACTOR","FOR","FOREIGN","FREETEXT","FREETEXTTABLE","FROM","FULL","FUNCTION","GOTO","GRANT","GROUP",
                    "HAVING","HOLDLOCK","IDENTITY","IDENTITY_INSERT","IDENTITYCOL","IF","IN","INDEX","INNER","INSERT","INTERSECT","INTO","IS",
                    "JOIN","KEY","KILL","LEFT","LIKE","LINENO","LOAD","MERGE","NATIONAL","NOCHECK","NONCLUSTERED","NOT","NULL","NULLIF","OF",
                    "OFF","OFFSETS","ON","OPEN","OPENDATASOURCE","OPENQUERY","OPENROWSET","OPENXML","OPTION","OR","ORDER","OUTER","OVER",
                    "PERCENT","PIVOT","PLAN","PRECISION","PRIMARY","PRINT","PROC","PROCEDURE","PUBLIC","RAISERROR","READ","READTEXT",
                    "RECONFIGURE","REFERENCES","REPLICATION","RESTORE","RESTRICT","RETURN","REVERT","REVOKE","RIGHT","ROLLBACK","ROWCOUNT",
                    "ROWGUIDCOL","RULE","SAVE","SCHEMA","SECURITYAUDIT","SELECT","SESSION_USER","SET","SETUSER","SHUTDOWN","SOME",
                    "STATISTICS","SYSTEM_USER","TABLE","TABLESAMPLE","TEXTSIZE","THEN","TO","TOP","TRAN","TRANSACTION","TRIGGER","TRUNCATE",
                    "TRY_CONVERT","TSEQUAL","UNION","UNIQUE","UNPIVOT","UPDATE","UPDATETEXT","USE","USER","VALUES","VARYING","VIEW","WAITFOR",
                    "WHEN","WHERE","WHILE","WITH","WRITETEXT"
                };
                Oracle = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                {
                    "ACCESS","ADD","ALL","ALTER","AND","ANY","AS","ASC","AUDIT","BETWEEN","BY","CHAR","CHECK","CLUSTER","COLUMN","COMMENT",
                    "COMPRESS","CONNECT","CREATE","CURRENT","DATE","DECIMAL","DEFAULT","DELETE","DESC","DISTINCT","DROP","ELSE","EXCLUSIVE",
                    "EXISTS","FILE","FLOAT","FOR","FROM","GRANT","GROUP","HAVING","IDENTIFIED","IMMEDIATE","IN","INCREMENT","INDEX","INITIAL",
                    "INSERT","INTEGER","INTERSECT","INTO","IS","LEVEL","LIKE","LOCK","LONG","MAXEXTENTS","MINUS","MLSLABEL","MODE","MODIFY",
                    "NOAUDIT","NOCOMPRESS","NOT","NOWAIT","NULL","NUMBER","OF","OFFLINE","ON","ONLINE","OPTION","OR","ORDER","PCTFREE",
                    "PRIOR","PUBLIC","RAW","RENAME","RESOURCE","REVOKE","ROW","ROWID","ROWNUM","ROWS","SELECT","SESSION","SET","SHARE","SIZE",
                    "SMALLINT","START","SUCCESSFUL","SYNONYM","SYSDATE","TABLE","THEN","TO","TRIGGER","UID","UNION","UNIQUE","UPDATE","USER",
                    "VALIDATE","VALUES","VARCHAR","VARCHAR2","VIEW","WHENEVER","WHERE","WITH"
                };
                MssqlReservedWords = Mssql;
                OracleReservedWords = Oracle;
            }
        }
    }
}
