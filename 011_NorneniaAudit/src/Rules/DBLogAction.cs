/*
 * Writes audit log entries to a database table and reads them back, filtered and paged, for an
 * audit page. Each public entry point first calls getDbStrings to load the database type, schema,
 * table and connection string into shared fields, which dbTableName and NorneniaDbType then read.
 * Writing opens a connection, builds a parameterized insert for the table and executes it, either
 * once per Handle call or once per entry over a single reused command in HandleBatch.
 * GetLogEntries finds the DBLogAction configuration among the configured rule books, builds a
 * SELECT whose filters are all parameters, and pages the rows in memory.
 */
using log4net;
using Nornenia.Audit.Config;
using Nornenia.DB;
using Nornenia.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Audit.Rules
{
    public class DBLogAction : RuleActionBase
    {
        private readonly static ILog logger;

        static DBLogAction()
        {
            logger = LogManager.GetLogger("Nornenia.Audit.Rules.DBLogAction");
        }

        /// <summary>
        /// These four fields are shared state filled by getDbStrings; every public method calls it
        /// before connecting, so values from one call's configuration stay until the next call
        /// overwrites them.
        /// </summary>
        protected string NorneniaDbTypeString = string.Empty;
        protected string NorneniaDbSchema = string.Empty;
        protected string NorneniaDbConnectionString = string.Empty;
        protected string NorneniaDbTable = string.Empty;

        public DBLogAction() : base()
        {
        }

        /// <summary>
        /// Joins schema and table with a dot when a schema is set, e.g. schema "audit" and table
        /// "LOG" give "audit.LOG"; with no schema only the table name is used.
        /// </summary>
        protected string dbTableName => string.IsNullOrEmpty(NorneniaDbSchema) ? NorneniaDbTable : NorneniaDbSchema + "." + NorneniaDbTable;

        /// <summary>
        /// An empty type string falls back to SQLSERVER; otherwise the upper-cased text is parsed
        /// by name, and Enum.Parse throws ArgumentException for a name that is not in DatabaseType.
        /// </summary>
        protected DatabaseType NorneniaDbType => string.IsNullOrEmpty(NorneniaDbTypeString) ? DatabaseType.SQLSERVER : (DatabaseType)Enum.Parse(typeof(DatabaseType), NorneniaDbTypeString.ToUpper());

        /// <summary>
        /// Page is zero-based; totalCount is set to the number of all matching rows, not just those
        /// returned. Empty filter strings, DateTime.MinValue and DateTime.MaxValue each mean that
        /// filter is not applied.
        /// </summary>
        public List<AuditLogEntry> GetLogEntries(string userId, string source, string action, string objectId,
            string description, string content, DateTime startDate, DateTime endDate,
            int page, int pageSize, out int totalCount)
        {
            var logEntries = new List<AuditLogEntry>();

            // Uses the first DBLogAction configuration found in the rule books, not one passed in
            // by the caller, and fails with ArgumentException when none exists.
            RuleActionConfiguration actionConfig = getCurrentRuleActionConfig();
            if (actionConfig == null)
            {
                LogHelper.MyError(logger, () => "Eroare, nu s-a gasit configuratia pentru actiunea DBLog! Pagina de Audit nu a fost deschisa!");
                throw new ArgumentException("Eroare, nu s-a gasit configuratia pentru actiunea DBLog! Pagina de Audit nu a fost deschisa!");
            }

            getDbStrings(actionConfig);
            using (NorneniaDBConnection conn = DBAccess.ConnectNorneniaDB(NorneniaDbConnectionString, NorneniaDbType))
            {
                using (NorneniaDBCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // "WHERE 1=1" lets every optional filter be appended as " AND ..." without
                    // tracking whether it is the first condition.
                    var query = "SELECT AUDIT_ID, LOG_DATE, USER_ID, SOURCE, [ACTION], OBJECT_ID, DESCRIPTION, CONTENT, USER_ID_NAME FROM " + dbTableName + " WHERE 1=1 ";

                    if (!string.IsNullOrEmpty(userId))
                    {
                        // A numeric id matches USER_ID exactly, e.g. "42" gives USER_ID=42; any
                        // other text is a LIKE on USER_ID_NAME, e.g. "ion" gives "%ion%". This
                        // mirrors how inserts store numeric and textual ids.
                        if (int.TryParse(userId, out var uidInt))
                            query += " AND USER_ID=" + cmd.AddParameterIn("sParam_user_id", DbType.Int32, uidInt) + " ";
                        else
                            query += " AND USER_ID_NAME LIKE "
                                + cmd.AddParameterIn("sParam_user_id", DbType.String, currentEnclosedString(userId))
                                + " ";
                    }

                    if (!string.IsNullOrEmpty(source))
                    {
                        // Source must be an integer string; int.Parse throws FormatException
                        // otherwise.
                        query += " AND SOURCE=" + cmd.AddParameterIn("SOURCE", DbType.Int32, int.Parse(source)) + " ";
                    }

                    if (!string.IsNullOrEmpty(action))
                    {
                        query += " AND ACTION LIKE " + cmd.AddParameterIn("ACTION", DbType.String, currentEnclosedString(action)) + " ";
                    }

                    if (!string.IsNullOrEmpty(objectId))
                    {
                        query += " AND OBJECT_ID LIKE " + cmd.AddParameterIn("OBJECT_ID", DbType.String, currentEnclosedString(objectId)) + " ";
                    }

                    if (!string.IsNullOrEmpty(description))
                    {
                        query += " AND DESCRIPTION LIKE " + cmd.AddParameterIn("DESCRIPTION", DbType.String, currentEnclosedString(description)) + " ";
                    }

                    if (!string.IsNullOrEmpty(content))
                    {
                        query += " AND CONTENT LIKE " + cmd.AddParameterIn("CONTENT", DbType.String, currentEnclosedString(content)) + " ";
                    }

                    // Both date bounds are exclusive, so a row logged exactly at startDate or
                    // endDate is not returned.
                    if (startDate > DateTime.MinValue)
                    {
                        query += " AND LOG_DATE > " + cmd.AddParameterIn("sParam_start_date", DbType.DateTime, startDate) + " ";
                    }

                    if (endDate < DateTime.MaxValue)
                    {
                        query += " AND LOG_DATE < " + cmd.AddParameterIn("sParam_end_date", DbType.DateTime, endDate) + " ";
                    }

                    // With no filters the query ends in "WHERE 1=1 " (10 characters), which is cut
                    // off so the SELECT has no WHERE clause.
                    if (query.EndsWith("WHERE 1=1 "))
                        query = query.Substring(0, query.Length - 10);

                    if (query.EndsWith("AND "))
                        query = query.Substring(0, query.Length - 6);

                    cmd.CommandText = query;

                    IDataReader reader;
                    int iRes = 0, jRes = 0;
                    totalCount = 0;
                    // Every row is read to count totalCount, but only rows from index
                    // page*pageSize onward, at most pageSize of them, are mapped. For page 2 and
                    // pageSize 10, iRes values 21 to 30 pass the test and become entries.
                    using (reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            totalCount++;

                            iRes++;
                            if (iRes - 1 >= page * pageSize)
                            {
                                if (jRes < pageSize)
                                {
                                    try
                                    {
                                        // UserId prefers USER_ID_NAME and falls back to the
                                        // numeric USER_ID as text when the name is NULL, which
                                        // matches the insert side storing NULL names for numeric
                                        // ids.
                                        logEntries.Add(new AuditLogEntry
                                        {
                                            AuditId = reader.GetInt64(0),
                                            LogDate = reader.GetDateTime(1),
                                            UserId = reader.IsDBNull(8) ? reader.GetInt32(2).ToString() : reader.GetString(8),
                                            Source = reader.GetInt32(3),
                                            Action = reader.GetString(4),
                                            ObjectId = reader.IsDBNull(5) ? null : reader.GetString(5),
                                            Description = reader.IsDBNull(6) ? null : reader.GetString(6),
                                            Content = reader.IsDBNull(7) ? null : reader.GetString(7)
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        // A row that fails to map is logged and skipped, but jRes
                                        // still advances below, so that page returns fewer than
                                        // pageSize entries.
                                        LogHelper.MyError(logger, () => "Eroare la citirea auditului din baza de date. AuditId: " + reader.GetInt64(0).ToString() + " Detalii eroare: " + ex.ToString(), ex);
                                    }
                                }

                                jRes++;
                            }
                        }

                    }
                }
            }//conn

            return logEntries;
        }

        /// <summary>
        /// Walks rule books, rules and actions in configuration order and returns the first action
        /// whose type name ends with "DBLogAction", ignoring case; null when there is none.
        /// </summary>
        private RuleActionConfiguration getCurrentRuleActionConfig()
        {
            foreach (RuleBookConfiguration ruleBookConfig in Manager.Config.RuleBooks)
            {
                foreach (RuleConfiguration ruleConfig in ruleBookConfig.Rules)
                {
                    foreach (RuleActionConfiguration actionConfig in ruleConfig.Actions)
                    {
                        if (actionConfig.TypeName.EndsWith("DBLogAction", StringComparison.InvariantCultureIgnoreCase))
                            return actionConfig;
                    }
                }
            }
            //else
            return null;
        }

        /// <summary>
        /// Wraps the text in "%" for a contains-match, e.g. "login" becomes "%login%"; text that
        /// already has a "%" is passed through so the caller's own pattern is kept, e.g. "log%".
        /// </summary>
        private string currentEnclosedString(string stringToCheck)
        {
            if (stringToCheck.Contains("%"))
                return stringToCheck;
            //else
            return "%" + stringToCheck + "%";
        }

        /// <summary>
        /// public for executing dblog separately
        /// </summary>
        public override bool Handle(AuditLogEntry logEntry, RuleActionConfiguration actionConfig)
        {
            // Passing no connection, insert or command makes insertSingleLogEntry open, use and
            // release its own resources for this one entry.
            try
            {
                getDbStrings(actionConfig);
                insertSingleLogEntry(logEntry, null, null, null);
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller still sees the failure;
                // true is returned only on success.
                LogHelper.MyError(logger, () => "ErrorUnexpected: " + ex.ToString(), ex);
                throw;
            }
            return true;
        }

        /// <summary>
        /// One connection, one insert builder and one command serve the whole batch. Exceptions are
        /// not caught here and propagate after the using blocks release the resources.
        /// </summary>
        public override bool HandleBatch(AuditLogEntry[] logEntries, RuleActionConfiguration actionConfig)
        {
            getDbStrings(actionConfig);
            using (NorneniaDBConnection conn = DBAccess.ConnectNorneniaDB(NorneniaDbConnectionString, NorneniaDbType))
            {
                using (var insert = conn.CreateInsert(null, dbTableName))
                {
                    // This placeholder entry is not executed; the two-argument overload only
                    // registers the columns with their types and sizes on the builder, so the
                    // command created next has parameters to overwrite per entry.
                    insertSingleLogEntry(new AuditLogEntry
                        {
                            Source = 0,
                            UserId = "",
                            LogDate = DateTime.Now,
                            ObjectId = "",
                            Description = "",
                            Action = "",
                            Content = ""
                        }, insert);
                    using (var command = insert.CreateCommand())
                    {
                        // Each entry overwrites the shared command's parameter values and executes
                        // it, so entries are inserted one by one in array order.
                        foreach (var logEntry in logEntries) insertSingleLogEntry(logEntry, conn, insert, command);
                    }
                    return true;
                }
            }
        }

        protected void getDbStrings(RuleActionConfiguration actionConfig)
        {
            // Each setting comes from the action's parameters when present, otherwise from the
            // Manager instance defaults.
            NorneniaDbTypeString = getOrDefaultConfigParam(actionConfig, "DATABASE_TYPE", () => Manager.Instance.DefaultDbType);
            NorneniaDbSchema = getOrDefaultConfigParam(actionConfig, "DIRECT_DB_SCHEMA", () => Manager.Instance.DefaultDbSchema);
            NorneniaDbTable = getOrDefaultConfigParam(actionConfig, "DIRECT_DB_TABLE", () => Manager.Instance.DefaultDbTable);
            NorneniaDbConnectionString = getOrDefaultConfigParam(actionConfig, "DIRECT_CONN_STRING", () => Manager.Instance.DefaultDbConnString);

            // The password parameter has no default, so null here means it is not configured and
            // the connection string is used as it stands.
            var possiblyEncryptedPassword = getOrDefaultConfigParam(actionConfig, "DIRECT_CONN_PASS");
            if (possiblyEncryptedPassword == null) return;

            string pass;
            try
            {
                // A decryption failure is logged and the method returns, leaving the connection
                // string as configured without inserting any password.
                pass = decryptPassword(possiblyEncryptedPassword);
            }
            catch (Exception ex)
            {
                LogHelper.MyErrorThread(logger, () => "Cannot decrypt password, using it as unencrypted. Error: ", ex);
                return;
            }

            string newConnString;
            try
            {
                // The connection string is used as a format string with the password as {0}, e.g.
                // "...;Password={0}" receives the decrypted value. Malformed braces throw
                // FormatException, which is logged and the original string kept.
                newConnString = string.Format(NorneniaDbConnectionString, pass);
            }
            catch (Exception ex)
            {
                LogHelper.MyErrorThread(logger, () => "Cannot specify decrypted password in the string '" + NorneniaDbConnectionString + "'. Error: ", ex);
                return;
            }

            if (newConnString == null) return;

            NorneniaDbConnectionString = newConnString;
        }

        private string getOrDefaultConfigParam(RuleActionConfiguration actionConfig, string paramName, Func<string> defaultFunc = null)
        {
            // A configured parameter wins even when its value is empty; otherwise the default
            // function is called, or null is returned when none is given.
            if (actionConfig?.Parameters?.Contains(paramName) == true) return actionConfig?.Parameters[paramName].Value;
            if (defaultFunc == null) return null;
            return defaultFunc();
        }

        private string decryptPassword(string possiblyEncryptedPassword)
        {
            return CryptographyCrypter.decrypt(possiblyEncryptedPassword);
        }

        /// <summary>
        /// Counterpart of decryptPassword, producing a value that getDbStrings can later decrypt.
        /// </summary>
        protected string EncryptPassword(string password)
        {
            return CryptographyCrypter.encrypt(password);
        }

        /// <summary>
        /// Adds the column values to an insert builder. A numeric UserId goes to USER_ID with a
        /// NULL USER_ID_NAME; other text goes to USER_ID_NAME with USER_ID 0. The column names here
        /// must match those set through SetParamValue when a command is reused.
        /// </summary>
        private void insertSingleLogEntry(AuditLogEntry logEntry, NorneniaDBCommandBuilder.Insert insert)
        {
            if (int.TryParse(logEntry.UserId, out var uidInt))
            {
                insert.AddValue("USER_ID", DbType.Int32, uidInt);
                insert.AddValue("USER_ID_NAME", DbType.String, null, 100);
            }
            else
            {
                insert.AddValue("USER_ID", DbType.Int32, 0);
                insert.AddValue("USER_ID_NAME", DbType.String, logEntry.UserId, 100);
            }

            insert.AddValue("SOURCE", DbType.Int32, logEntry.Source);
            insert.AddValue("ACTION", DbType.String, logEntry.Action, 30);
            insert.AddValue("OBJECT_ID", DbType.String, logEntry.ObjectId, 100);
            insert.AddValue("DESCRIPTION", DbType.String, logEntry.Description, 512);
            // CONTENT is sized Int32.MaxValue so long content is not limited by the parameter
            // size, unlike the fixed sizes of the other columns.
            insert.AddValue("CONTENT", DbType.String, logEntry.Content, Int32.MaxValue);
        }

        /// <summary>
        /// Any of conn, insert and command may be supplied. Whatever is missing is created here and
        /// released at the end, while supplied resources are left for the caller to dispose.
        /// </summary>
        private void insertSingleLogEntry(AuditLogEntry logEntry, 
            [Optional] NorneniaDBConnection conn, 
            [Optional] NorneniaDBCommandBuilder.Insert insert,
            [Optional] NorneniaDBCommand command)
        {
            var hadConn = true;
            var hadInsert = true;
            var hadCommand = true;

            if (conn == null)
            {
                // The connection string is only checked when this method has to open its own
                // connection.
                if (string.IsNullOrEmpty(NorneniaDbConnectionString)) throw new ArgumentException("DBLog trebuie sa contina un connection string valid specificat.");
                
                hadConn = false;
                conn = DBAccess.ConnectNorneniaDB(NorneniaDbConnectionString, NorneniaDbType);
            }

            if (insert == null)
            {
                hadInsert=false;
                insert = conn.CreateInsert(null, dbTableName);
                // A newly built insert gets this entry's values at once, so a command created from
                // it below already carries them.
                insertSingleLogEntry(logEntry, insert);
            }

            if (command == null)
            {
                hadCommand=false;
                command = insert.CreateCommand();
            }
            else
            {
                // A reused command already holds the previous entry's values, so every column is
                // overwritten here, including resetting USER_ID_NAME or USER_ID to keep the
                // numeric-or-name rule.
                if (int.TryParse(logEntry.UserId, out var uidInt))
                {
                    command.SetParamValue("USER_ID", uidInt);
                    command.SetParamValue("USER_ID_NAME", null);
                }
                else
                {
                    command.SetParamValue("USER_ID_NAME", logEntry.UserId);
                    command.SetParamValue("USER_ID", 0);
                }

                command.SetParamValue("SOURCE", logEntry.Source);
                command.SetParamValue("ACTION", logEntry.Action);
                command.SetParamValue("OBJECT_ID", logEntry.ObjectId);
                command.SetParamValue("DESCRIPTION", logEntry.Description);
                command.SetParamValue("CONTENT", logEntry.Content);
            }

            command.ExecuteNonQuery();

            // Release runs in reverse order of creation, and only for resources this call created.
            if(!hadCommand) command.Dispose();
            if (!hadInsert) ((IDisposable)insert).Dispose();
            if (!hadConn) conn.Close();
        }
    }
}
