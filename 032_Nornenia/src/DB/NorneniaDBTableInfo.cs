  using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Data;
using System;
using System.Reflection;
using System.Linq;

using static Nornenia.DB.DBAccess;

namespace Nornenia.DB
{
  /// <summary>
  /// Information about a database table
  /// </summary>
  public class NorneniaDBTableInfo
  {
    /// <summary>
    /// Name of the table (unqualified)
    /// </summary>
    public string TableName;
    /// <summary>
    /// All columns read from the database, including those also bound to ColumnInfo fields
    /// </summary>
    public List<ColumnInfo> additionalColumns;

    /// <summary>
    /// Initialization from the database
    /// </summary>
    /// <param name="fullName">Schema qualified name to look up in the database</param>
    /// <param name="dbConn">connection for looking up the table definition</param>
    public NorneniaDBTableInfo(string fullName, NorneniaDBConnection dbConn)
    {
      InitFromDatabase(fullName, dbConn);
    }

    /// <summary>
    /// Initialization from the database
    /// </summary>
    /// <param name="fullName">Schema qualified name to look up in the database</param>
    /// <param name="dbConn">connection for looking up the table definition</param>
    /// <param name="dbTran">The database transaction</param>
    public NorneniaDBTableInfo(string fullName, NorneniaDBConnection dbConn, IDbTransaction dbTran)
    {
      InitFromDatabase(fullName, dbConn, dbTran);
    }

    /// <summary>
    /// Parameterless constructor
    /// </summary>
    public NorneniaDBTableInfo()
    {
      additionalColumns = null;
    }


    /// <summary>
    /// Reads table information and puts the column SQL definitions into a string.
    /// </summary>
    /// <param name="dbConn">Database connection</param>
    /// <param name="includeDefault">true to additionally include various default values in the definition (mostly for documentation purposes)</param>
    /// <param name="tables">Fully qualified table names of the tables to be analysed</param>
    /// <returns>The generated code</returns>
    public static string ReadTableInfo(NorneniaDBConnection dbConn, bool includeDefault, string[] tables)
    {
      return ReadTableInfo(dbConn, includeDefault, false, tables);
    }

    /// <summary>
    /// Reads table information and puts the column SQL definitions into a string.
    /// </summary>
    /// <param name="dbConn">Database connection</param>
    /// <param name="includeDefault">true to additionally include various default values in the definition </param>
    /// <param name="includeDto">True to generate a Data Transfer Object class</param>
    /// <param name="tables">Fully qualified table names of the tables to be analysed</param>
    /// <returns>The generated code</returns>
    public static string ReadTableInfo(NorneniaDBConnection dbConn, bool includeDefault, bool includeDto, string[] tables)
    {
      return ReadTableInfo(dbConn, includeDefault, includeDto, false, tables);
    }

    /// <summary>
    /// Reads table information and puts the column SQL definitions into a string.
    /// </summary>
    /// <param name="dbConn">Database connection</param>
    /// <param name="includeDefault">true to additionally include various default values in the definition (mostly for documentation purposes)</param>
    /// <param name="includeDto">True to generate a Data Transfer Object class</param>
    /// <param name="tryMakeGeneric">true to replace database specific types by more generic types (e.g. replace Oracle's RAW(16) by GUID)</param>
    /// <param name="tables">Fully qualified table names of the tables to be analysed</param>
    /// <returns>The generated code</returns>
    public static string ReadTableInfo(NorneniaDBConnection dbConn, bool includeDefault, bool includeDto, bool tryMakeGeneric, string[] tables)
    {
      StringBuilder sbScript = new StringBuilder();
      StringBuilder sbScriptCreate = sbScript.Append("\r\n");
      List<string> tablesUsed = new List<string>();
      StringBuilder sbClass = null, sbReadValues = null;
      if (includeDto)
      {
        sbClass = new StringBuilder();
        sbReadValues = new StringBuilder();
      }
      foreach (string tablName in tables)
      {
        string schemaName, tableName;

        DBAccess.SplitObjectName(tablName, out schemaName, out tableName);

        List<ColumnInfo> columns = dbConn.ReadTableColums(null, tablName);
        if (columns == null || columns.Count == 0)
          continue;

        tablesUsed.Add(tablName);
        sbScript.AppendFormat("public static NorneniaDBTableInfo {0} = new NorneniaDBTableInfo();\r\n", tableName);
        sbScript.Append("{\r\n");

        sbScript.AppendFormat("{0}.TableName = \"{1}\";\r\n\r\n", tableName, tablName);
        if (includeDefault)
        {
          sbScript.AppendFormat("{0}.additionalColumns = new List<ColumnInfo>() {{\r\n", tableName, "");
        }
        if (includeDto)
        {
          sbReadValues = new StringBuilder();
          sbClass.AppendFormat("/// <summary>\r\n/// Part of a table\r\n/// </summary>\r\npublic class {0}: DataTransferObject\r\n", MakeName(tableName, true) + "_dto");
          sbClass.Append("{\r\n");
        }
        if (includeDefault)
        {
          sbScript.AppendFormat("");
        }

        foreach (ColumnInfo column in columns)
        {
          if (includeDto)
          {
            string name = MakeName(column.Name, true, true);
            string typeName = DBAccess.SimplifiedNameFromType(DBAccess.TypeFromDBType(column.DataType));
            sbClass.AppendFormat("\t public {0} {1}; // column {2}\r\n", typeName, name, "");

            // database initlializes integers allways with zero
            if (column.DataType == DbType.Int16 || column.DataType == DbType.Int32 || column.DataType == DbType.Int64 || column.DataType == DbType.Byte)
              sbReadValues.AppendFormat("\t{0} = ({1}) tableInfo.r{0}(\"{0}\");" + " \r\n", name, typeName);
            else
              sbReadValues.AppendFormat("\t{0} = ({1}) tableInfo.r{0}(\"{0}\", this.{0});" + " \r\n", name, typeName);

          }
          if (includeDefault)
          {
            string sqlColumnDefinition = column.ToSqlDefinition(dbConn, null);
            if (tryMakeGeneric)
              column.ReplaceFromDBTypeToGeneric(dbConn.TypeOfDb);

            string extras = string.Format("new ColumnInfo({0}, {1}, {2}, {3}, {4}, {5}, {6})",
              "\"" + column.Name + "\"", column.DataType,
              "\"" + column.Type + "\"", column.LenType,
              column.Len1 == int.MaxValue ? "-1" : column.Len1.ToString(),
              column.Len2.ToString(),
              column.Nullable.ToString().ToLower());

            sbScript.AppendFormat("  {1}\t// {0}: {2}\r\n", column.Name, extras + ",", sqlColumnDefinition);

          }
          else
            sbScript.AppendFormat("  // {0} {1}\r\n", column.Name, column.ToSqlDefinition(dbConn, null));

        }
        if (includeDto)
        {

          sbClass.AppendLine();
          sbClass.AppendLine("Nornenia.DB.DBAccess.NorneniaDBTableInfo dbtableInfo;");
          sbClass.AppendLine("public override DataTransferObject Get(IDbReader reader, Nornenia.DB.DBAccess.NorneniaDBTableInfo tableInfo) { ");
          sbClass.Append(sbReadValues.ToString());
          sbClass.AppendLine(" return this;");
          sbClass.AppendLine(" }");
          sbClass.AppendLine("}");
          sbClass.AppendLine();
        }
        sbScript.Append("}\r\n");
        sbScript.Append("\r\n");
        sbScript.Append("\r\n");
      }
      if (tablesUsed.Count == 0)
        return string.Empty;
      sbScript.AppendLine("\r\n");
      sbScript.Append((object)sbClass);
      sbScript.AppendLine();
      sbScript.AppendLine();
      sbScript.AppendLine("// Usage hin:");
      Dictionary<string, string> usedSchemas = new Dictionary<string, string>();
      foreach (string table in tablesUsed)
      {
        string schemaName, tableName;
        DBAccess.SplitObjectName(table, out schemaName, out tableName);
        usedSchemas[schemaName] = "// Included";

        sbScript.AppendFormat("\tDBTable {1} = DBTable.FromNorneniaDBTableInfo({0});\r\n", tableName, MakeName(tableName, false, false));
      }
      sbScript.AppendLine();

      // Number the aliases if more than one schema is used
      if (usedSchemas.Count > 1)
      {
        int i = 0;
        foreach (string key in usedSchemas.Keys.ToArray())
        {
          i++;
          usedSchemas[key] = string.Format("{0}_", i);
        }
      }
      sbScript.AppendLine();
      sbScript.AppendLine("// Usage hin:");
      foreach (var schemaName in usedSchemas.Keys)
      {
        sbScript.AppendFormat("\tusing {0} = {1};\r\n", usedSchemas[schemaName], schemaName);
      }
      foreach (string table in tablesUsed)
      {
        string schemaName, tableName;
        DBAccess.SplitObjectName(table, out schemaName, out tableName);
        string alias = usedSchemas[schemaName];
        sbScript.AppendFormat("\tDBTable {0} = {1}.FromNorneniaDBTableInfo({2}.{3});\r\n", MakeName(tableName, false, false), tableName, alias, tableName);
      }
      sbScript.AppendLine();
      sbScript.AppendLine();
      return sbScript.ToString();
    }
    /// <summary>
    /// Changes a string into a typename or parameter name
    /// </summary>
    /// <param name="name">The name of a table, column ...</param>
    /// <param name="firstUpper">true to start the result with an upper case letter</param>
    /// <param name="allowPredefinedCase">true to keep names that already are in mixed case</param>
    /// <returns>The converted name</returns>
    private static string MakeName(string name, bool firstUpper = false, bool allowPredefinedCase = false)
    {
      if (string.IsNullOrEmpty(name))
        return string.Empty;

      if (allowPredefinedCase)
      {
        string upper = name.ToUpper();
        string lower = name.ToLower();

        if (upper != name && lower != name)
        {
          if (firstUpper)
          {
            char[] chars = name.ToCharArray();
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
          }
          return name;
        }
      }
      StringBuilder sb = new StringBuilder();

      // variable lowerFirst is true the first sign is converted to lower case 
      // this is normal for variables
      bool lowerFirst = true;
      if (firstUpper)
        lowerFirst = false;

      foreach (char ch in name)
      {
        if (ch == '_')
        {
          lowerFirst = false;
          continue; // skip the char
        }
        if (lowerFirst)
          sb.Append(char.ToLower(ch));
        else
          sb.Append(char.ToUpper(ch));
        lowerFirst = true;
      }
      return sb.ToString();
    }

    /// <summary>
    /// Initializes the NorneniaDBTableInfo instance from the database
    /// </summary>
    /// <param name="fullName">Schema qualified name to look up in the database</param>
    /// <param name="dbConn">connection for looking up the table definition</param>
    public void InitFromDatabase(string fullName, NorneniaDBConnection dbConn)
    {
      InitFromDatabase(fullName, dbConn, null);
    }

    /// <summary>
    /// Initializes the NorneniaDBTableInfo instance from the database
    /// </summary>
    /// <param name="fullName">Schema qualified name to look up in the database</param>
    /// <param name="dbConn">connection for looking up the table definition</param>
    /// <param name="dbTran">The database transaction</param>
    public void InitFromDatabase(string fullName, NorneniaDBConnection dbConn, IDbTransaction dbTran)
    {
      TableName = fullName;

      ReadTableDefinition(dbConn, dbTran);
    }

    /// <summary>
    /// Reads the column definitions of the table from the database
    /// </summary>
    /// <param name="dbConn">connection for looking up the table definition</param>
    /// <param name="dbTran">The database transaction</param>
    public void ReadTableDefinition(NorneniaDBConnection dbConn, IDbTransaction dbTran)
    {
      List<ColumnInfo> columns = dbConn.ReadTableColums(dbTran, TableName);

      Type instanceType = this.GetType();
      Type ciType = typeof(ColumnInfo);

      // BindingFlags.IgnoreCase = ignore case
      // BindingFlagsInstance = only instance members (no statics)
      // BindingFlagsPublic = only public members visible

      List<ColumnInfo> otherColumns = new List<ColumnInfo>(columns.Count);

      BindingFlags fiBinding = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
      foreach (ColumnInfo column in columns)
      {
        FieldInfo fi = instanceType.GetField(column.Name, fiBinding);
        if (fi != null)
        {
          if (fi.FieldType == ciType)
          {
            fi.SetValue(this, column);
          }
        }
        PropertyInfo prInfo = instanceType.GetProperty(column.Name, fiBinding);
        if (prInfo != null)
        {
          if (prInfo.PropertyType == ciType)
          {
            prInfo.SetValue(this, column);
          }
        }
        otherColumns.Add(column);
      }
      this.additionalColumns = otherColumns;
    }

    /// <summary>
    /// Changes the variables that depend on the database type (e.g. var char -> nvar char) to the specific database type
    /// </summary>
    /// <param name="databaseType">The target database type</param>
    public void TypeReplaceByDBType(DatabaseType databaseType)
    {
      Type instanceType = GetType();
      Type ciType = typeof(ColumnInfo);

      // BindingFlags.IgnoreCase = ignore case
      // BindingFlagsInstance = only instance members (no statics)
      // BindingFlagsPublic = only public members visible

      BindingFlags fiBinding = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
      FieldInfo[] fields = instanceType.GetFields(fiBinding);

      foreach (FieldInfo field in fields)
      {
        if (field.FieldType == ciType)
        {
          ((ColumnInfo)field.GetValue(this)).TypeReplaceByDBType(databaseType);
        }
      }
      PropertyInfo[] properties = instanceType.GetProperties(fiBinding);
      foreach (PropertyInfo fi in properties)
      {
        if (fi.PropertyType == ciType)
        {
          ((ColumnInfo)fi.GetValue(this)).TypeReplaceByDBType(databaseType);
        }
      }
    }
  }
}
