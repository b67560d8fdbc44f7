/*
 * A reader with no columns and no rows. Read and NextResult return false at once, and the counts
 * and Depth are zero. Every access by ordinal or name throws IndexOutOfRangeException, because no
 * index is valid while FieldCount is 0. Close and Dispose only set the flag that IsClosed reports,
 * and the other members still answer the same way after closing.
 */
using System;
using System.Data;

namespace Nornenia.DB
{
    /// <summary>An IDataReader without columns and rows.</summary>
    public abstract class NorneniaDataEmptyReaderBase : IDataReader
    {
        /// <summary>
        /// Starts false and becomes true on the first Close or Dispose. Later calls to either
        /// change nothing.
        /// </summary>
        private bool closed;
        public object this[int i] => throw new IndexOutOfRangeException();
        /// <summary>
        /// The requested name becomes the exception message, so the log shows which column was
        /// asked for.
        /// </summary>
        public object this[string name] => throw new IndexOutOfRangeException(name);
        public int Depth => 0;
        public bool IsClosed => closed;
        public int RecordsAffected => 0;
        public int FieldCount => 0;
        public void Close() => closed = true;
        public void Dispose() => closed = true;
        public bool GetBoolean(int i) => throw new IndexOutOfRangeException();
        public byte GetByte(int i) => throw new IndexOutOfRangeException();
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new IndexOutOfRangeException();
        public char GetChar(int i) => throw new IndexOutOfRangeException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new IndexOutOfRangeException();
        public IDataReader GetData(int i) => throw new IndexOutOfRangeException();
        public string GetDataTypeName(int i) => throw new IndexOutOfRangeException();
        public DateTime GetDateTime(int i) => throw new IndexOutOfRangeException();
        public decimal GetDecimal(int i) => throw new IndexOutOfRangeException();
        public double GetDouble(int i) => throw new IndexOutOfRangeException();
        public Type GetFieldType(int i) => throw new IndexOutOfRangeException();
        public float GetFloat(int i) => throw new IndexOutOfRangeException();
        public Guid GetGuid(int i) => throw new IndexOutOfRangeException();
        public short GetInt16(int i) => throw new IndexOutOfRangeException();
        public int GetInt32(int i) => throw new IndexOutOfRangeException();
        public long GetInt64(int i) => throw new IndexOutOfRangeException();
        public string GetName(int i) => throw new IndexOutOfRangeException();
        public int GetOrdinal(string name) => throw new IndexOutOfRangeException(name);
        /// <summary>
        /// This returns an empty table rather than null, so code that walks the schema rows finds
        /// zero rows instead of failing.
        /// </summary>
        public DataTable GetSchemaTable() => new DataTable();
        public string GetString(int i) => throw new IndexOutOfRangeException();
        public object GetValue(int i) => throw new IndexOutOfRangeException();
        /// <summary>
        /// Nothing is copied and 0 fields are reported, so the caller's array is left as it was.
        /// </summary>
        public int GetValues(object[] values) => 0;
        public bool IsDBNull(int i) => throw new IndexOutOfRangeException();
        public bool NextResult() => false;
        public bool Read() => false;
    }
}
