// Stand-in for Curion.WPF.Data (data access of the Curion.WPF library, not served by any registry
// here): read rows of a SQL Server table, filtered by column values (parameterized).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
#if MELRIRIA
using Melriria.WPF.Data.List;
#else
using Curion.WPF.Data.List;
#endif

#if MELRIRIA
namespace Melriria.WPF.Data
#else
namespace Curion.WPF.Data
#endif
{
  /// <summary>A condition "column op value" (op: =, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=, LIKE; empty means =).</summary>
  public class DataFilter
  {
    private static readonly string[] Operators = { "=", "<>", "<", ">", "<=", ">=", "LIKE" };

    public DataFilter(string column, object value, string op = "")
    {
      Column = column ?? throw new ArgumentNullException(nameof(column));
      Value = value;
      var normalized = string.IsNullOrWhiteSpace(op) ? "=" : op.Trim().ToUpperInvariant();
      if (!Operators.Contains(normalized)) throw new ArgumentException($"Unsupported filter operator '{op}'.", nameof(op));
      Operator = normalized;
    }

    public string Column { get; }
    public object Value { get; }
    public string Operator { get; }
  }
}

#if MELRIRIA
namespace Melriria.WPF.Data.Sql
#else
namespace Curion.WPF.Data.Sql
#endif
{
#if MELRIRIA
  using Melriria.WPF.Data;
#else
  using Curion.WPF.Data;
#endif

  /// <summary>A table of a SQL Server database; List() reads the rows matching all Filters.</summary>
  public class SqlTable
  {
    public SqlTable(string tableName, string connectionString, string textColumn = "", string keyColumn = "", string orderBy = "")
    {
      TableName = tableName ?? throw new ArgumentNullException(nameof(tableName));
      ConnectionString = connectionString;
      TextColumn = textColumn;
      KeyColumn = keyColumn;
      OrderBy = orderBy;
    }

    public string TableName { get; }
    public string ConnectionString { get; }
    public string TextColumn { get; }
    public string KeyColumn { get; }
    public string OrderBy { get; }
    public List<DataFilter> Filters { get; set; } = new List<DataFilter>();
    /// <summary>The columns (comma-separated) a save of the table writes; List() reads every column regardless.</summary>
    public string ColumnsToSave { get; set; }

    /// <summary>The SELECT statement for the current filters (values as parameters @p0, @p1, ...).</summary>
    public string BuildSelect(out List<KeyValuePair<string, object>> parameters)
    {
      parameters = new List<KeyValuePair<string, object>>();
      var sql = "SELECT * FROM " + QuoteName(TableName);
      var conditions = new List<string>();
      foreach (var filter in Filters)
      {
        var name = "@p" + parameters.Count;
        if (filter.Value == null || filter.Value is DBNull)
        {
          conditions.Add(QuoteName(filter.Column) + (filter.Operator == "<>" ? " IS NOT NULL" : " IS NULL"));
          continue;
        }
        conditions.Add($"{QuoteName(filter.Column)} {filter.Operator} {name}");
        parameters.Add(new KeyValuePair<string, object>(name, filter.Value));
      }
      if (conditions.Count > 0) sql += " WHERE " + string.Join(" AND ", conditions);
      var order = !string.IsNullOrEmpty(OrderBy) ? OrderBy : TextColumn;
      if (!string.IsNullOrEmpty(order)) sql += " ORDER BY " + QuoteName(order);
      return sql;
    }

    public DataList List()
    {
      var sql = BuildSelect(out var parameters);
      using var connection = new SqlConnection(ConnectionString);
      using var command = new SqlCommand(sql, connection);
      foreach (var parameter in parameters) command.Parameters.AddWithValue(parameter.Key, parameter.Value);
      connection.Open();
      using var reader = command.ExecuteReader();
      var rows = new List<Row>();
      while (reader.Read())
      {
        var row = new Row();
        for (var i = 0; i < reader.FieldCount; i++)
          row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        rows.Add(row);
      }
      return new DataList(rows);
    }

    /// <summary>[name] with ] doubled; a dotted name (schema.table) is quoted per part.</summary>
    public static string QuoteName(string name) =>
      string.Join(".", name.Split('.').Select(part => "[" + part.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
  }
}

#if MELRIRIA
namespace Melriria.WPF.Data.List
#else
namespace Curion.WPF.Data.List
#endif
{
  /// <summary>One row: column name → value (case-insensitive); bindable through its indexer.</summary>
  public class Row : Dictionary<string, object>
  {
    public Row() : base(StringComparer.OrdinalIgnoreCase) { }

    /// <summary>The values by column name.</summary>
    public Row CurrentValue => this;

    public IEnumerable<string> ColumnNames => Keys;
  }

  public class RowCollection : IEnumerable<Row>
  {
    private readonly List<Row> _rows;

    public RowCollection(IEnumerable<Row> rows)
    {
      _rows = rows.ToList();
    }

    public int Count => _rows.Count;

    public Row this[int index] => _rows[index];

    public IEnumerable<Row> Rows => _rows;

    public IEnumerator<Row> GetEnumerator() => _rows.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>The result of SqlTable.List().</summary>
  public class DataList
  {
    public DataList(IEnumerable<Row> rows)
    {
      Rows = new RowCollection(rows);
    }

    public RowCollection Rows { get; }
  }
}
