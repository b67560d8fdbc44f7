/*
 * Executes SQL through a wrapped command object and renders .NET values as SQL literal text. Each
 * Execute method creates a NorneniaStopWatch for timing, logs the command type and name, runs the
 * inner command, and passes a failure of that call to Check_and_RethrowDBError, throwing the
 * exception it returns. The IgnoreNoObject variants instead turn an object-not-found error into an
 * empty reader or a null scalar. ExecuteReaderToCsv drains a reader into one delimited string,
 * header row first. Dispose releases the inner command and its connection, after which members
 * that use _cmd fail. The private static helpers turn binary, string, boolean, numeric and date
 * values into literals such as HEXTORAW, chunked TO_CLOB concatenations, quoted strings and
 * resource-formatted dates, with missing values giving NorneniaStringFormator.NullString.
 */
using System;
using System.Text;
using System.Globalization;

using System.Data;
using Oracle.ManagedDataAccess.Client;
using NorneniaStopWatch;
using Serilog;
using Nornenia.Archive;
using System.Security.Claims;
using System.Collections.Generic;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
     
        /// <summary>
        /// This class wraps <C>OracleCommand</C> providing custom logging for timing query executions with NorneniaStopWatch,
        /// converting BLOB to printable string etc.
        /// <para>See IDbCommand for detailed documentation for individual commands in this class.</para>
        /// <note type="caution">.Dispose() has to be called on this class (but do not call GC.SuppressFinalize(this), unless you write a new Dispose())</note>
        /// </summary>
        public partial class NorneniaDBCommand : MarshalByRefObject, IDbCommand, ScriptSQLCommand
        {
      
            /// <summary>
            /// Sets the initial LONG fetch size only when the wrapped command is an OracleCommand;
            /// for any other command type the call does nothing and raises no error.
            /// </summary>
            private void ApplyInitialLONGFetchSize(int fetchSize)
            {
                OracleCommand oracleCommand = _cmd as OracleCommand;
                if (oracleCommand != null) oracleCommand.InitialLONGFetchSize = fetchSize;
            }

            /// <summary>
            /// Delegates to the wrapped command; following IDbCommand, the new parameter is not
            /// added to Parameters, so the caller must add it.
            /// </summary>
            public virtual IDbDataParameter CreateParameter()
            {
                return _cmd.CreateParameter();
            }

      

            /// <summary>
            /// Hands this wrapper, not the inner command, to the new adapter.
            /// </summary>
            public virtual NorneniaDBDataAdapter CreateDataAdapter()
            {
                return new NorneniaDBDataAdapter(this);
            }
                

            
            /// <summary>
            /// Passing CheckForLog as false lets a call skip the guard below even while
            /// ForceLoggingCheck is set.
            /// </summary>
            private int _ExecuteNonQuery(bool CheckForLog)
            {
                using (NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteNonQuery", _dbType, _sSQLCommandName))
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1}", _dbType, _sSQLCommandName);

                    // The guard runs before the try block, so its InvalidOperationException is
                    // logged here and thrown directly instead of passing through
                    // Check_and_RethrowDBError.
                    if (ForceLoggingCheck && CheckForLog)
                    {
                        InvalidOperationException ex = new InvalidOperationException("Usage of ExecuteNonQuery is not allowed. You must use ExecuteReaderIgnoreNoObject.");
                        Log.Error("Wrong usage of " + UsedCommands + Environment.NewLine + _sSQLCommandName + Environment.NewLine + ex.Message, ex);
                        throw ex;
                    }

                    try
                    {
                        // The using block disposes the stopwatch only after the affected-row count
                        // has been computed, so the timing includes execution.
                        return _cmd.ExecuteNonQuery(); // Ausführen des in commandtext definierten SQL statement
                    }
                    catch (Exception ex)
                    {
                        // Check_and_RethrowDBError returns the exception to throw, so the caller
                        // sees that exception and not necessarily ex itself.
                        throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteNonQuery");
                    }
                }
            }

            /// <summary>
            /// The stopwatch is disposed in finally as soon as the reader is returned, so the
            /// timing covers opening the reader, not the reads the caller performs later.
            /// </summary>
            public virtual IDataReader ExecuteReader()
            {
                NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteReader", _dbType, _sSQLCommandName);
                try
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1}", _dbType, _sSQLCommandName);
                    return _cmd.ExecuteReader();
                }
                catch (Exception ex)
                {
                    throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteReader");
                }
                finally
                {
                    if (stopWatch != null)
                        stopWatch.Dispose();
                }
            }

            /// <summary>
            /// Reads the whole result into memory. Without customToString, colSep and rowSep must
            /// be non-empty, because their first characters are taken for ToStringSpecial and
            /// indexing an empty string throws on the first item written.
            /// </summary>
            public string ExecuteReaderToCsv(string rowSep = "\r\n",  string colSep = ";", string stringChar = "\"", Func<object,string> customToString = null)
            {
                using (NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteReaderToCSV", _dbType, _sSQLCommandName))
                {
                    try
                    {
                        string stringDBL = null;
                        char[] cmpMask = null;
                        bool hasStringSep = false;
                        if (!string.IsNullOrEmpty(stringChar))
                        {
                            stringDBL = stringChar + stringChar;
                            cmpMask = (rowSep + colSep + stringChar + " ").ToCharArray();
                            hasStringSep = true;
                        }

                        Log.InfoFormat("Executing command {0} with SQL-statement: ExecuteReaderToCSV {1}", _dbType, _sSQLCommandName);
                        StringBuilder result = new StringBuilder();
                        Func<object, string> toStr;
                        if (customToString == null)
                        {
                            // Either delegate is applied to column names as well as values, so the
                            // header gets the same formatting as the data.
                            toStr = new Func<object, string>((c) => ToStringSpecial(c, stringChar, colSep[0], rowSep[0]));
                        }
                        else
                        {
                            toStr = new Func<object, string>((c) => Default(c, customToString));
                        }
                        // The header is written on the first successful Read, so a query with no
                        // rows yields an empty string with no header line.
                        bool isFirst = true;
                        int ncolumn = -1;
                        // Placeholder only; it is replaced by an array sized to FieldCount on the
                        // first row and reused for every later row.
                        object[] values = new object[1];
                        using (IDataReader reader = _cmd.ExecuteReader())
                        {

                            while (reader.Read())
                            {
                                if (isFirst)
                                {
                                    isFirst = false;
                                    ncolumn = reader.FieldCount;
                                    values = new object[ncolumn]; // speed improvement for reader.GetValues(_values); 
                                    // With colSep ";" and rowSep "\r\n", columns ID and NAME and
                                    // one row 7, x give, before toStr formatting,
                                    // ID;NAME\r\n7;x\r\n.
                                    result.Append(toStr(reader.GetName(0)));
                                    for (int j = 1; j < ncolumn; j++)
                                    {
                                        result.Append(colSep);
                                        result.Append(toStr(reader.GetName(j)));
                                    }
                                    result.Append(rowSep);
                                }

                                // GetValues returns how many slots it filled, at most the array
                                // length; the separator loop uses that count, while values[0] is
                                // written unconditionally.
                                int n = reader.GetValues(values);
                                result.Append(toStr(values[0]));
                                for (int i = 1; i < n; i++)
                                {
                                    result.Append(colSep);
                                    result.Append(toStr(values[i]));
                                }
                                result.Append(rowSep);
                            }
                        }

                        return result.ToString();
                    }
                    catch (Exception ex)
                    {
                        // Failures while reading rows, not only while opening the reader, are
                        // inside this try and are routed through Check_and_RethrowDBError.
                        throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteReaderToCsv");
                    }
                }
            }


            /// <summary>
            /// This is the method named in _ExecuteNonQuery's guard message. When
            /// IsObjectNotFoundError recognises the failure for this _dbType, a
            /// NorneniaDataEmptyReader is returned instead of an exception; other failures are
            /// rethrown as usual.
            /// </summary>
            public virtual IDataReader ExecuteReaderIgnoreNoObject()
            {
                using (NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteReaderIgnoreNoObject", _dbType, _sSQLCommandName))
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1}", _dbType, _sSQLCommandName);

                    try
                    {
                        return _cmd.ExecuteReader();
                    }
                    catch (Exception ex)
                    {
                        if (IsObjectNotFoundError(ex, _dbType))
                        {
                            return new NorneniaDataEmptyReader();
                        }

                        throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteReaderIgnoreNoObject");
                    }
                }
            }

            /// <summary>
            /// Like ExecuteReaderIgnoreNoObject, but the object-not-found case returns null, which
            /// the caller cannot tell apart from an empty result set.
            /// </summary>
            public virtual object ExecuteScalarIgnoreNoObject()
            {
                using (NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteScalarIgnoreNoObject", _dbType, _sSQLCommandName))
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1}", _dbType, _sSQLCommandName);

                    try
                    {
                        return _cmd.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        if (IsObjectNotFoundError(ex, _dbType))
                        {
                            return null;
                        }

                        throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteScalarIgnoreNoObject");
                    }
                }
            }

            /// <summary>
            /// Same as the parameterless overload, except that the behavior flags go to the
            /// stopwatch and the log line and are passed unchanged to the inner ExecuteReader.
            /// </summary>
            public virtual IDataReader ExecuteReader(CommandBehavior behavior)
            {
                NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteReader", _dbType, _sSQLCommandName, behavior);
                try
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1} ({2})", _dbType, _sSQLCommandName, behavior);
                    return _cmd.ExecuteReader(behavior);
                }
                catch (Exception ex)
                {
                    throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteReader");
                }
                finally
                {
                    if (stopWatch != null)
                        ((IDisposable)stopWatch).Dispose();
                }
            }

            /// <summary>
            /// Timed from stopwatch creation to the return of the scalar; the finally block
            /// disposes the stopwatch whether or not the call throws.
            /// </summary>
            public virtual object ExecuteScalar()
            {
                NorneniaStopWatch.NorneniaStopWatch stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(logStopwatch, "DBAccess.ExecuteScalar", _dbType, _sSQLCommandName);
                try
                {
                    Log.InfoFormat("Executing command {0} with SQL-statement: {1}", _dbType, _sSQLCommandName);
                    return _cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw Check_and_RethrowDBError(ex, "DBAccess.ExecuteScalar");
                }
                finally
                {
                    if (stopWatch != null)
                        ((IDisposable)stopWatch).Dispose();
                }
            }

            /// <summary>
            /// Returns the inner command's own collection on each access.
            /// </summary>
            public virtual IDataParameterCollection Parameters { get { return _cmd.Parameters; } }

            /// <summary>
            /// Get parameters. Calls CreateParameter.
            /// </summary>
            public virtual NorneniaDBParameterCollection ParametersNornenia
            {
                get
                {
                    // Created on first access and cached, so every later access returns the same
                    // NorneniaDBParameterCollection bound to this command.
                    if (_params == null) _params = new NorneniaDBParameterCollection(this);
                    return _params;
                }
            }

            public virtual void Prepare()
            {
                _cmd.Prepare();
            }

            /// <summary>
            /// Passes straight through to the inner command; after Dispose, _cmd is null and both
            /// accessors throw.
            /// </summary>
            public virtual IDbTransaction Transaction
            {
                get { return _cmd.Transaction; }
                set { _cmd.Transaction = value; }
            }

            public virtual UpdateRowSource UpdatedRowSource
            {
                get { return _cmd.UpdatedRowSource; }
                set { _cmd.UpdatedRowSource = value; }
            }

            /// <summary>
            ///Run the logCheck even if the LogCheck is allowed.
            /// </summary>
            protected bool ForceLoggingCheck
            {
                // In this part of the class only TurnOffLoggingCheck calls the setter, so nothing
                // here sets the flag to true.
                get { return _forceLoggingCheck; }
                private set { _forceLoggingCheck = value; }
            }


            /// <summary>
            /// Once cleared, _ExecuteNonQuery no longer rejects calls made with CheckForLog true.
            /// </summary>
            public void TurnOffLoggingCheck()
            {
                ForceLoggingCheck = false;
            }

            /// <summary>
            /// Nulling each field after release makes a second Dispose call a no-op; the connection
            /// is closed before it is disposed.
            /// </summary>
            public virtual void Dispose()
            {
                if (_cmd != null)
                {
                    _cmd.Dispose();
                    _cmd = null;
                }

                if (_dbConnection != null)
                {
                    _dbConnection.Close();
                    _dbConnection.Dispose();
                    _dbConnection = null;
                }

                // The finalizer below is empty, so suppressing finalization skips no cleanup.
                System.GC.SuppressFinalize(this);
            }

            ~NorneniaDBCommand()
            {
            }

#region Binary To HexString

            /// <summary>
            /// Renders a byte[] as 0x followed by two upper-case hex digits per byte, e.g. {0x0A,
            /// 0xFF} becomes 0x0AFF; any other input, including null, gives NullString. The
            /// capacity reserves two chars per byte plus the prefix.
            /// </summary>
            private static string BinaryToHexStringWithoutQuotes(object val)
            {
                byte[] buffer = val as byte[];
                if (null == buffer) return NorneniaStringFormator.NullString;

                StringBuilder hexString = new StringBuilder(buffer.Length * 2 + 2);
                hexString.Append("0x");
                foreach (byte b in buffer)
                    hexString.Append(b.ToString("X2"));

                return hexString.ToString();
            }

            /// <summary>
            /// Binds a byte[] to a hex string literal to be used in a sql statement.
            /// The data is split into smaller chunks and combined using concatinated 
            /// unions ( "select A.Data from Table1 A union select B.Data from Table1 B" )
            /// to overcome the size limit for hex literals of 32766 characters
            /// </summary>
            /// <param name="val">The object to convert to a long hex string</param>
            /// <returns>The converted string</returns>
            private static string BinaryToHexString(object val, out StringBuilder stringBuilderPrepend, bool multipleSelects = false, string tableAlias = null)
            {
                // In single-select mode the result is one HEXTORAW literal, e.g. {1, 2} gives
                // HEXTORAW('0102'), and stringBuilderPrepend stays null.
                byte[] buffer = val as byte[];
                stringBuilderPrepend = null;
                if (null == buffer) return NorneniaStringFormator.NullString;

                StringBuilder blob = new StringBuilder();
                if (!multipleSelects)
                    blob.Append("HEXTORAW('");

                foreach (byte b in buffer)
                    blob.Append(b.ToString("X2"));

                if (!multipleSelects)
                {
                    blob.Append("')");
                    return blob.ToString();
                }

                // Each byte is two hex chars, so a chunk holds at most 16383 bytes; 40000 bytes
                // make 80000 chars and three chunks of 32766, 32766 and 14468.
                IEnumerable<string> chunks = SplitByLength(blob.ToString(), 32766);

                string res = string.Empty;
                int chunksCnt = 0;
                foreach (var chunk in chunks)
                {
                    // The first chunk is held back in res and all others go to
                    // stringBuilderPrepend in order, so inserting the header and first chunk at
                    // position 0 later keeps the original byte order.
                    if (chunksCnt == 0)
                        res = chunk;
                    else
                    {
                        if (stringBuilderPrepend == null)
                            stringBuilderPrepend = new StringBuilder(); 
                        AppendHexChunk(stringBuilderPrepend, chunk, tableAlias);
                    }
                    chunksCnt++;
                }
                // With one chunk nothing is prepended and the plain HEXTORAW form is returned; an
                // empty byte[] yields no chunks and so HEXTORAW('').
                if (chunksCnt > 1)
                {
                    StringBuilder prepend = new StringBuilder();
                    prepend.AppendLine();
                    prepend.Append(Nornenia.DB.Resources.BinaryPrepend + " ");
                    // tableAlias is needed only in this multi-chunk path; a null alias throws
                    // ArgumentNullException here.
                    prepend.Append(tableAlias??throw new ArgumentNullException("tableAlias"));
                    prepend.Append("' as Data from dual union ");
                    prepend.AppendLine();
                    prepend.Append(Nornenia.DB.Resources.BinaryPrepend + " ");
                    prepend.Append(tableAlias);
                    prepend.Append("' as Data from dual union ");
                    AppendHexChunk(prepend, res, tableAlias);
                    stringBuilderPrepend.Insert(0, prepend.ToString());
                    stringBuilderPrepend.AppendLine();
                    stringBuilderPrepend.Append(") as ");
                    stringBuilderPrepend.Append(tableAlias);
                    stringBuilderPrepend.Append(" where not (Data = 'x01')");

                    // The literal now lives entirely in stringBuilderPrepend, so the inline value
                    // returned is NullString and the caller must emit the prepended text.
                    return NorneniaStringFormator.NullString;
                }
                else return "HEXTORAW('" + res + "')";
            }


#endregion

#region ToString Special

            /// <summary>
            /// Lazily yields consecutive substrings of at most maxLength: "ABCDE" with 2 gives AB,
            /// CD, E, and an empty string yields nothing.
            /// </summary>
            private static IEnumerable<string> SplitByLength(string str, int maxLength)
            {
                for (int index = 0; index < str.Length; index += maxLength)
                {
                    yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
                }
            }

            /// <summary>
            /// Non-string input, including null, gives NullString. For example, 10000 characters
            /// without quotes become TO_CLOB of the first 8100 joined by || to TO_CLOB of the last
            /// 1900, and it's becomes TO_CLOB('it''s').
            /// </summary>
            private static string longStringAsValid(object val)
            {
                string s = val as string;
                if (null == s) return NorneniaStringFormator.NullString;

                // Quotes are doubled before splitting, so every chunk length counts the escaped
                // form. A chunk boundary never falls between the two quotes of a doubled pair.
                if (s.Length == 0) return AsValid(s, false);
                IEnumerable<string> chunks = SplitEscapedByLength(s.Replace("'", "''"), 8100);
                string result = string.Empty;
                bool isFirst = true;
                foreach (string chunk in chunks)
                {
                    if (!isFirst)
                        result += " || ";
                    // Each piece becomes its own TO_CLOB literal joined with ||. An empty string
                    // is returned above as a quoted empty literal.
                    result = result + "TO_CLOB('" + chunk + "')";
                    isFirst = false;
                }
                return result;
            }

            /// <summary>
            /// Since every quote in str is already doubled, an odd run of quotes at a chunk's end
            /// means a pair was cut; the chunk is then shortened by one so the pair moves whole to
            /// the next chunk. With maxLength 4, abc''d splits into abc and ''d. The final chunk
            /// and chunks of length 1 are never shortened, which keeps index moving forward.
            /// </summary>
            private static IEnumerable<string> SplitEscapedByLength(string str, int maxLength)
            {
                int index = 0;
                while (index < str.Length)
                {
                    int length = Math.Min(maxLength, str.Length - index);
                    int quotes = 0;
                    for (int i = index + length - 1; i >= index && str[i] == '\''; i--) quotes++;
                    if (quotes % 2 == 1 && index + length < str.Length && length > 1) length--;
                    yield return str.Substring(index, length);
                    index += length;
                }
            }

            /// <summary>
            /// O'Brien becomes 'O''Brien', or N'O''Brien' when national is true; non-string input
            /// gives NullString.
            /// </summary>
            private static string AsValid(object val, bool national)
            {
                string s = val as string;
                if (null == s) return NorneniaStringFormator.NullString;
                string escaped = s.Replace("'", "''");        // single quote --> double single quote = '' (SQL internal Regel)
                if (national) return "N'" + escaped + "'";
                return "'" + escaped + "'";
            }

            /// <summary>
            /// Any other value is rendered through its ToString as a plain, non-national quoted
            /// literal.
            /// </summary>
            private static string stringAsValid(object c)
            {
                if ( null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                return AsValid(c.ToString(), false);
            }

            /// <summary>
            /// Yields the SQL true or false constant from Resources: a bool maps directly, anything
            /// else goes through Convert.ToInt32 and is true when nonzero, so 5 gives ConstSQLTrue
            /// and 0 gives ConstSQLFalse. Values outside the int range or unparsable strings make
            /// Convert.ToInt32 throw.
            /// </summary>
            private static string intAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                if (c is bool)
                    return (( bool)c ) ? Nornenia.DB.Resources.ConstSQLTrue : Nornenia.DB.Resources.ConstSQLFalse;
                return (Convert.ToInt32(c) != 0) ? Nornenia.DB.Resources.ConstSQLTrue : Nornenia.DB.Resources.ConstSQLFalse;
            }

            /// <summary>
            /// Converts with Convert.ToInt64, so a fractional number is rounded and out-of-range
            /// values throw; the text uses the shared NorneniaStringFormator format and the
            /// invariant culture.
            /// </summary>
            private static string longAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                long l = Convert.ToInt64(c);
                return l.ToString(NorneniaStringFormator.numberFormatInfoLong, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// The invariant culture keeps the decimal separator independent of the current
            /// thread's culture.
            /// </summary>
            private static string doubleAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                double d = Convert.ToDouble(c);
                return d.ToString(NorneniaStringFormator.numberFormatInfoDecimalPoint, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// The invariant culture gives a period separator without grouping, e.g. 1234.5m
            /// becomes 1234.5.
            /// </summary>
            private static string decimalAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                decimal d = Convert.ToDecimal(c);
                return d.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// The date is formatted with the shared date format and then placed into the
            /// Resources.ToDateText template through string.Format.
            /// </summary>
            private static string dateTimeAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                DateTime d = Convert.ToDateTime(c);
                return string.Format(Nornenia.DB.Resources.ToDateText, d.ToString(NorneniaStringFormator.dateTimeFormatInfo, CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Same as dateTimeAsValid, but with the utsFormatInfo format and the ToUTSDateTimeText
            /// template.
            /// </summary>
            private static string uTSDateTimeAsValid(object c)
            {
                if (null == c || c == DBNull.Value) return NorneniaStringFormator.NullString;
                DateTime d = Convert.ToDateTime(c);
                return string.Format(Nornenia.DB.Resources.ToUTSDateTimeText, d.ToString(NorneniaStringFormator.utsFormatInfo, CultureInfo.InvariantCulture));
            }

#endregion
        }  //end .NorneniaDBCommand
    }  // end class DBAccess
}  // end namespace Nornenia.DB
