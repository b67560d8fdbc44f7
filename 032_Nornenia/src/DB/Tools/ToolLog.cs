  using System;
using System.Collections.Generic;
using System.Data;

using static Nornenia.DB.DBAccess;
using Schema;

namespace Nornenia.DB.Tools
{
  /// <summary>
  /// Log utility functionality. Functionality to save and query tool runs.
  /// </summary>
  public class ToolLog : System.IDisposable
  {
    /// <summary>
    /// The definition of the log table
    /// </summary>
    LogTableInfo tabToolArguments;

    /// <summary>
    /// The database connection. (can be null)
    /// </summary>
    NorneniaDBConnection dbConnection = null;

    /// <summary>
    /// To the database context. (can be null)
    /// </summary>
    DBContextLogger dbContext = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolLog"/> class.
    /// </summary>
    /// <param name="dbConnection">The database connection. Cannot be null.</param>
    /// <param name="dbscheme">The schema that contains the log table.</param>
    public ToolLog(NorneniaDBConnection dbConnection, string dbscheme) : this(dbConnection, dbscheme, "plogToolArguments")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolLog"/> class.
    /// </summary>
    /// <param name="dbConnection">The database connection. Cannot be null.</param>
    /// <param name="dbscheme">The schema that contains the log table.</param>
    /// <param name="dbTable">The table to write the log.</param>
    public ToolLog(NorneniaDBConnection dbConnection, string dbscheme, string dbTable)
    {
      tabToolArguments = new LogTableInfo(dbscheme + "." + dbTable);
      this.dbConnection = dbConnection ?? throw new ArgumentNullException("dbConnection");
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ToolLog"/> class.
    /// </summary>
    /// <param name="dbContextLogger">The database context</param>
    /// <param name="dbscheme">The schema that contains the log table.</param>
    public ToolLog(DBContextLogger dbContextLogger, string dbscheme) : this(dbContextLogger, dbscheme, "plogToolArguments")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolLog"/> class.
    /// </summary>
    /// <param name="dbContextLogger">The database context</param>
    /// <param name="dbscheme">The schema that contains the log table.</param>
    /// <param name="dbTable">The table to write the log.</param>
    public ToolLog(DBContextLogger dbContextLogger, string dbscheme, string dbTable)
    {
      tabToolArguments = new LogTableInfo(dbscheme + "." + dbTable);
      this.dbContext = dbContextLogger ?? throw new ArgumentNullException("dbContextLogger");  
    }

    /// <summary>
    /// Returns true if dbContext exists
    /// </summary>
    bool HasContext { get { return dbContext != null; } }

    private void EnsureToolLog()
    {
      List<ColumnInfo> columns = new List<ColumnInfo>();

      columns.Add(tabToolArguments.ToolNameColumn);
      columns.Add(tabToolArguments.ArgumentValuesColumn);
      columns.Add(tabToolArguments.RunTimeColumn);
      columns.Add(tabToolArguments.DetailsColumn);

      if (HasContext)
      {
        DBTableBuilder dbTableBuilder = new DBTableBuilder();
        DBTable dbTable = (DBTable)(DBTableBuilder)dbTableBuilder.FromNorneniaDBTableInfo(tabToolArguments)
          .Keys.SetPrimaryKey(tabToolArguments.ToolNameColumn.Name, tabToolArguments.ArgumentValuesColumn.Name);
        dbContext.Connection.EnsureTable(dbContext.Transaction, dbTable);
      }
      else
      {
        bool createdTable = dbConnection.EnsureTable(null, tabToolArguments.TableName, columns, "ReflectorAnalysis base table", false);
      }
    }

    /// <summary>
    /// Gets the date of the last run for the tool and arguments provided.
    /// </summary>
    /// <param name="toolName">The tool that should be checked</param>
    /// <param name="argumentValues">The arguments of the tools</param>
    /// <param name="logAction">Optional action that receives a log message</param>
    /// <returns>The time of the last run or null if there was none</returns>

    public DateTime? LastRun(string toolName, string argumentValues, Action<string> logAction = null)
    {
      var commandFactory = dbContext?.Connection.CreateCommand(dbContext.Transaction) ?? dbConnection.CreateCommand(null);
      using (NorneniaDBCommand cmd = commandFactory)
      {
        cmd.FormatCommandText("SELECT RunTime from {0} where ToolName = {1} and ArgumentValues = {2}", tabToolArguments.TableName,
          cmd.AddParameterIn(tabToolArguments.ToolNameColumn.Name, DbType.AnsiString, toolName),
          cmd.AddParameterIn(tabToolArguments.ArgumentValuesColumn.Name, DbType.AnsiString, argumentValues)
          );
        object val = cmd.ExecuteScalarIgnoreNoObject();
        if (val != null && val != DBNull.Value)
        {
          DateTime dt = Convert.ToDateTime(val);
          if (logAction != null)
            logAction($"Previous run was at {dt:o}");
          return dt;
        }
      }
      return null;
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    /// <remarks>The logger disposes the connection unless it was detached; a passed in context is not disposed.</remarks>
    public void Dispose()
    {
      if (dbConnection != null)
      {
        dbConnection.Dispose();
        dbConnection = null;
      }
      if (dbContext != null)
      {
        dbContext = null;
      }
    }

    /// <summary>
    /// Detaches the database connection so it will not be closed by the logger 
    /// </summary>
    /// <remarks>
    /// It is the responsibility of the caller to close the resulting connection
    /// </remarks>
    /// <returns>The underlying connection.</returns>
    public NorneniaDBConnection Detach()
    {
      NorneniaDBConnection connection = dbConnection;
      dbConnection = null;
      return connection;
    }

  }
}
