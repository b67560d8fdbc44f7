using System.Data;

using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Schema
{
  /// <summary>
  /// Definition of the tool log table
  /// </summary>
  internal class LogTableInfo : NorneniaDBTableInfo
  {
    /// <summary>
    /// The name of the tool
    /// </summary>
    public ColumnInfo ToolNameColumn = new ColumnInfo("ToolName", DbType.AnsiString, "varchar", LenType.len, 100, -1, false);
    /// <summary>
    /// The argument values of the tool run
    /// </summary>
    public ColumnInfo ArgumentValuesColumn = new ColumnInfo("ArgumentValues", DbType.AnsiString, "varchar", LenType.len, 300, -1, false);
    /// <summary>
    /// The time of the tool run
    /// </summary>
    public ColumnInfo RunTimeColumn = new ColumnInfo("RunTime", DbType.DateTime, "datetime", LenType.none, 23, 3, false);
    /// <summary>
    /// Additional details of the tool run
    /// </summary>
    public ColumnInfo DetailsColumn = new ColumnInfo("Details", DbType.String, "nvarchar", LenType.len, 2000, -1, true);

    /// <summary>
    /// Initialization from the database
    /// </summary>
    /// <param name="fullName">Schema qualified name to look up in the database</param>
    /// <param name="dbConnection">connection for looking up the table definition</param>
    public LogTableInfo(string fullName, NorneniaDBConnection dbConnection) : base(fullName, dbConnection)
    {
    }

    /// <summary>
    /// Initialization with the table name only
    /// </summary>
    /// <param name="fullName">Schema qualified name of the table</param>
    public LogTableInfo(string fullName)
    {
      TableName = fullName;
    }
  }
}
