namespace Nornenia.DB
{
  using Oracle.ManagedDataAccess.Client;
  using Serilog;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.OracleClient;
  using System.Diagnostics;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Xml.Serialization;

  public partial class DBAccess : MarshalByRefObject
  {
    /// <summary>
    /// Kiterjesztett eseteket logoló DB kapcsolat.
    /// </summary>
    public partial class DBConnectionLogger : NorneniaDBConnection
    {

      /// <summary>
      /// Oszlop információ átkonvertálása adatbáziódosra.
      /// </summary>
      /// <param name="column">Oszlop információ.</param>
      private void ReplaceColumnForDbType(ref DBColumn column)
      {
        // The column goes through ColumnInfo so that only type, length type and first length take
        // the database-specific values.
        ColumnInfo columnInfo = column.ToColumnInfo();
        columnInfo.TypeReplaceByDBType(this.TypeOfDb);
        column.Type = columnInfo.Type;
        column.LenType = columnInfo.LenType;
        column.Len1 = columnInfo.Len1;
      }

      /// <summary>
      /// Legutolsó szerkezet lekérdezése adatbázisból ab-nál nagyobb verziójú.
      /// </summary>
      /// <param name="setupVersion">Viszonyítási szerkezet.</param>
      /// <returns>Legutolsó szerkezet.</returns>
      internal SetupVersion GetLastSetupVersionFromDB02(SetupVersion setupVersion)
      {
        // Enabled and Pending rows both count, so an installed version and a prepared one are
        // compared alike.
        return this.GetLastSetupVersionFromDB(new List<ComponentStatus>() { ComponentStatus.Enabled, ComponentStatus.Pending }, setupVersion);
      }

      /// <summary>
      /// Aktuális verziószám lekérdezése adatbázisból.
      /// </summary>
      /// <returns>Verziószám.</returns>
      internal int? GetCurrentVersionIdFromDB()
      {
        var v = this.GetLastSetupVersionFromDB(new List<ComponentStatus>() { ComponentStatus.Enabled });
        return v == null ? ((int?)null) : v.VersionId;
      }

      /// <summary>
      /// Előkészített verziószám lekérdezése adatbázisból.
      /// </summary>
      /// <returns>Verziószám.</returns>
      internal int? GetAwaitingPrepareVersionIdFromDB()
      {
        var v = this.GetLastSetupVersionFromDB(new List<ComponentStatus>() { ComponentStatus.Pending });
        return v == null ? ((int?)null) : v.VersionId;
      }

      /// <summary>
      /// Legutolsó szerkezet lekérdezése adatbázisból.
      /// </summary>
      /// <param name="status">Állapotvizsgálat vagy null ha nem szükséges.</param>
      /// <param name="version">Aktuális verzió vagy null ha nem fontos.</param>
      /// <returns>Verziószám.</returns>
      protected internal SetupVersion GetLastSetupVersionFromDB(List<ComponentStatus> status = null, SetupVersion version = null)
      {
        using (var dbCmd = CreateCommand(LogTransaction))
        {
          StringBuilder sql = new StringBuilder();
          sql.Append("SELECT " + this.SetupVersionTab.VERSION_ID
              + ", " + this.SetupVersionTab.MAJOR
              + ", " + this.SetupVersionTab.MINOR
              + ", " + this.SetupVersionTab.BUILD
              + ", " + this.SetupVersionTab.REVISION
              + ", " + this.SetupVersionTab.STATUS
              + " FROM " + this.SetupVersionTab.TableName
              + " WHERE " + this.SetupVersionTab.SETUP_TYPE + " = " + dbCmd.AddParameterIn(this.SetupVersionTab.SETUP_TYPE, callingAssemblyName));
          if (status != null)
          {
            sql.Append(" AND " + this.SetupVersionTab.STATUS + " IN (");
            for (var iCount = 0; iCount < status.Count; iCount++)
            {
              if (iCount > 0)
              {
                sql.Append(", ");
              }

              sql.Append(dbCmd.AddParameterIn(this.SetupVersionTab.STATUS.Name + Convert.ToString(iCount), SetupVersionTab.STATUS, (int)status[iCount]));
            }

            sql.Append(")");
          }

          if (version != null)
          {
            sql.Append(" AND (" +
              this.SetupVersionTab.MAJOR + " > " + dbCmd.AddParameterIn(this.SetupVersionTab.MAJOR.Name + "1", SetupVersionTab.MAJOR, version.Major) +
              " OR (" + this.SetupVersionTab.MAJOR + " = " + dbCmd.AddParameterIn(this.SetupVersionTab.MAJOR.Name + "2", SetupVersionTab.MAJOR, version.Major) +
              " AND (" + this.SetupVersionTab.MINOR + " > " + dbCmd.AddParameterIn(this.SetupVersionTab.MINOR.Name + "1", SetupVersionTab.MINOR, version.Minor) +
              " OR (" + this.SetupVersionTab.MINOR + " = " + dbCmd.AddParameterIn(this.SetupVersionTab.MINOR.Name + "2", SetupVersionTab.MINOR, version.Minor) +
              " AND (" + this.SetupVersionTab.BUILD + " > " + dbCmd.AddParameterIn(this.SetupVersionTab.BUILD.Name + "1", SetupVersionTab.BUILD, version.Build) +
              " OR (" + this.SetupVersionTab.BUILD + " = " + dbCmd.AddParameterIn(this.SetupVersionTab.BUILD.Name + "2", SetupVersionTab.BUILD, version.Build) +
              " AND " + this.SetupVersionTab.REVISION + " >= " + dbCmd.AddParameterIn(this.SetupVersionTab.REVISION, version.Revision) + "))))))");
          }

          // The descending order over all four parts puts the highest version first; only that
          // first row is read.
          sql.Append(" ORDER BY " + this.SetupVersionTab.MAJOR + " DESC"
              + ", " + this.SetupVersionTab.MINOR + " DESC"
              + ", " + this.SetupVersionTab.BUILD + " DESC"
              + ", " + this.SetupVersionTab.REVISION + " DESC");

          dbCmd.CommandText = sql.ToString();
          using (var reader = dbCmd.ExecuteReader())
          {
            // With no matching row the result is null, and the callers turn that into a null
            // version id.
            if (reader.Read())
            {
              var versionId = ReadNumeric(reader, 0, 0);
              var major = ReadNumeric(reader, 1, 0);
              var minor = ReadNumeric(reader, 2, 0);
              var build = ReadNumeric(reader, 3, 0);
              var revision = ReadNumeric(reader, 4, 0);
              var status1 = (ComponentStatus)ReadNumeric(reader, 5, 0);
              var result = new SetupVersion(callingAssemblyName, major, minor, build, revision, status1);
              result.SetVersionId(versionId);
              return result;
            }
            else
            {
              return null;
            }
          }
        }
      }

      /// <summary>Elengedi a felügyelt és általános erőforrásokat is felszabadítja.</summary>
      /// <param name="disposing">Felügyelt erőforrások esetén True értékkel hívjuk, kizárólag nem felügyelt erőforrásokat igénylő destruktor esetén meghívott belső függvényből False-szal meghívju</param>
      protected virtual void Dispose(bool disposing)
      {
        // The flag makes a second Dispose call a no-op, so the script check and the base dispose
        // run at most once.
        if (!this.disposed)
        {
          if (disposing)
          { //Dispose managed state (managed objects).
            // After a structure update the script table may no longer exist, so the script state
            // check runs only while the table is still there.
            if (this.TableExists(this.DefaultSchema + ScriptTab.TableName, LogTransaction)) /* szerkezetfrissítés esetén ekkor már nem létezik az eredeti tábla és azzal nem szabad foglalkozni! */
              DBAccess.ScriptLogger.CheckScriptState(this, LogTransaction, null, false, false);
            base.Dispose();
          }
          this.disposed = true;
        }
      }

      /// <summary>Elengedi a felügyelt és általános erőforrásokat is felszabadítja.</summary>
      public override void Dispose()
      {
        // The script state check inside Dispose(true) uses the log transaction, so it must run
        // before the base connection is disposed.
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The finalizer is empty: Dispose(false) is never called from here, so no database work runs
      /// on the finalizer thread.
      /// </summary>
      ~DBConnectionLogger()
      {
      }

      /// <summary>
      /// Naplózott végrehajtó rutin a megadott sql utasításnak.
      /// </summary>
      /// <param name="transaction">Adatbázis tranzakció.</param>
      /// <param name="sql">Lefuttatandó utasítás</param>
      /// <param name="scriptList">Végrehajtási dokumentum.</param>
      /// <param name="executeMode">Végrehajtás módja.</param>
      private void ExecMode(IDbTransaction transaction, string sql, ref List<string> scriptList, ScriptExecuteMode executeMode)
      {
        switch (executeMode)
        {
          // This branch calls the base method directly, while ExecuteOnly goes through
          // this.ExecuteNonQuery.
          case ScriptExecuteMode.ExecuteAndRecord:
            // The statement is recorded only after it has run; if execution throws, the list never
            // holds it.
            int? iRows = base.ExecuteNonQuery_Internal(transaction, sql, false);
            scriptList.Add(sql);
            break;
          case ScriptExecuteMode.ExecuteOnly:
            int? zRows = this.ExecuteNonQuery(transaction, sql);
            break;
          case ScriptExecuteMode.RecordOnly:
            scriptList.Add(sql);
            break;
          // Any other mode neither runs nor records the statement.
          default:
            break;
        }
      }

      /// <summary>
      /// Kiterjesztett szerkezetek megjelenése miatt ellenőrzés a verziók miatt. A verzió a "MajorMinorBuildRevision" formátumban van.
      /// </summary>
      /// <param name="assembly">Verzió nevesített formája.</param>
      /// <returns>Visszatér amennyiben értelmezhető és nem null.</returns>
      public static System.Version ProductOrFileVersion(System.Reflection.Assembly assembly)
      {
        if (assembly == null)
          throw new ArgumentNullException(nameof(assembly));

        var fv = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        var pv = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
        // ProductVersion is preferred; FileVersion is used only when ProductVersion is null or
        // whitespace.
        var appVersion = string.IsNullOrWhiteSpace(pv) ? fv : pv;
        if (System.Version.TryParse(appVersion, out var result))
          return result;
        else
        {
          var p = new Regex(@"\d{1,4}\.\d{1,4}\.\d{1,4}\.\d{1,4}", RegexOptions.Compiled);
          var m = p.Match(appVersion);
          if (m.Success)
            return System.Version.Parse(m.Value);
        }
        // Reached when neither a direct parse nor the four-part pattern succeeds.
        throw new ApplicationException("A kezdő assambly fájl verzióinformációja nem általunk ismert formátumú:" + appVersion + "\nA megkülönböztetések érdekében minden ilyen szoftververzió formátum 4 tagból álló számok amelyeket pont jelöl el egymástól!\nHelyes példa: 1.0.0.0");
      }

      /// <summary>
      /// Tábla létezik-e, szükséges helyi oszlopokkal ellátnai?
      /// </summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="table">Lefuttatandó összetetten felépített parancs.</param>
      /// <remarks>Par.: FrmUpdate ábrázolási rutin.</remarks>
      /// <returns>True ha volt módosítás.</returns>
      public bool EnsureTable(IDbTransaction transaction, DBTable table)
      {
        List<string> scriptList = new List<string>();
        return EnsureTable(transaction, table, ref scriptList, ScriptExecuteMode.ExecuteOnly);
      }

      /// <summary>
      /// Tábla létezik-e, szükséges helyi oszlopokkal ellátnai?
      /// </summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="table">Lefuttatandó összetetten felépített parancs.</param>
      /// <returns>Naplózott végrehajtási szkript.</returns>
      public List<string> EnsureTableScript(IDbTransaction transaction, DBTable table)
      {
        List<string> scriptList = new List<string>();
        // RecordOnly runs nothing; the tables are only checked, and the statements are returned as
        // a script.
        var b = EnsureTable(transaction, table, ref scriptList, ScriptExecuteMode.RecordOnly);
        return scriptList;
      }

      /// <summary>
      /// Tábla létezik-e, szükséges helyi oszlopokkal ellátnai?
      /// </summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="table">Lefuttatandó összetetten felépített parancs.</param>
      /// <param name="scriptList">Végrehajtási dokumentum.</param>
      /// <param name="executeMode">Végrehajtás módja.</param>
      /// <remarks>FrmUpdate abrázolási rutinban.</remarks>
      /// <returns>True ha volt módosítás.</returns>
      private bool EnsureTable(IDbTransaction transaction, DBTable table, ref List<string> scriptList, ScriptExecuteMode executeMode = ScriptExecuteMode.ExecuteOnly)
      {
        bool isModified = false;
        bool firstIdentity = false;
        DBColumn existedIdentity = null;
        // Types are mapped to the current database type before any SQL is built, so every
        // definition below uses the database-specific form.
        table.Columns.ForEach(col => this.ReplaceColumnForDbType(ref col));
        // The setup version, script and script detail tables are marked here, and this flag
        // decides whether identity and sequence handling applies to them.
        bool isScript = string.Equals(table.FullName, this.SetupVersionTab.TableName, StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(table.FullName, this.ScriptTab.TableName, StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(table.FullName, this.ScriptDetailsTab.TableName, StringComparison.CurrentCultureIgnoreCase);
        // While tableCasCha stays true, the "!isScript || tableCasCha" checks below are always
        // true, so the special tables get identity handling too.
        var tableCasCha = true;
        if (TableExists(table.FullName, transaction))
        {  // ez csak adatbázisból jöhet mert ezen a ponton semmilyen leíró kiegészítő osztály nem létezik még javított szerkezettel de meglehet a felépítés
          List<ColumnInfo> colInfos = ReadTableColums(transaction, table.FullName);
          bool keyColumnAdded = false;
          foreach (DBColumn column in table.Columns)
          {
            ColumnInfo colInfo = colInfos.Find(delegate (ColumnInfo ci)
            {
              // Column names are compared ignoring case, as Oracle stores unquoted names in upper
              // case.
              return string.Equals(column.ColumnName, ci.ColumnName, StringComparison.InvariantCultureIgnoreCase);
            });
            if (colInfo == null)
            { // nem található az oszlop
              isModified = true;
              // A missing primary key column is added here; the key constraint follows once all
              // columns are in.
              if (column.IsPrimaryKey)
              {
                // At most one identity column is allowed; a second one throws.
                if (firstIdentity)
                {
                  if (column.IsIdentity)
                    throw new NorneniaArgumentException("PrimaryKeyErrorInIdentity", LangString.CreateOwnRes("PrimaryKeyErrorInIdentity", table.FullName));
                }
                else
                  firstIdentity |= column.IsIdentity;
                string autoGenStartWith = string.Empty;
                // On SQL Server the identity is part of the column definition; on Oracle it is
                // filled from a sequence after the column exists.
                if (column.IsIdentity && this.IsMSSQL && (!isScript || tableCasCha))
                {
                  autoGenStartWith = string.Format("IDENTITY({0},{1})", column.IdentitySpecification.Seed, column.IdentitySpecification.Increment);
                }
                string addColumn = "ALTER TABLE " + table.FullName + " ADD " + column.ToSqlDefinition(this) + " " + autoGenStartWith;
                this.ExecMode(transaction, addColumn, ref scriptList, executeMode);
                keyColumnAdded = true;
                if (column.IsIdentity)
                { /* autogenerálódjon Identityre az oszlop értéke */
                  if (IsOracle && (!isScript || tableCasCha))
                  {
                    // The sequence name does not depend on the table, so every identity column
                    // uses the same sequence.
                    var sequenceName = ColumnSequenceName();
                    this.OracleEnsureSequence(sequenceName, transaction, executeMode, ref scriptList);
                    var seq = OracleSequenceSelectIdSql(column);
                    string updateColumnSeq = NorneniaDBConnection.UpdateColumnWithSequenceSql(table.FullName, column.ColumnName, sequenceName, seq);
                    this.ExecMode(transaction, updateColumnSeq, ref scriptList, executeMode);
                  }
                }
              }
              else
              {
                this.AddColumn(transaction, table.FullName, column, executeMode, ref scriptList);
              }
            }
            else
            {
              // For an existing column only a missing default is added; type, length and
              // nullability are not compared.
              if (colInfo.DefaultValue == null)
              {
                if (column.DefaultValue != null)
                {
                  this.AlterTableAddDefaultColumn(transaction, table.FullName, column, executeMode, ref scriptList);
                }
              }
            }
          }
          // A table that has no primary key yet gets one over all key columns, as a new table
          // does; an existing key is kept as it is.
          if (keyColumnAdded && TablePrimaryKeyColumnsEx(transaction, table.Owner, table.TableName).Length == 0)
          {
            AddTablePrimaryKey(transaction, table.FullName, table.PrimaryKeys.Select(x => x.ColumnName).ToList(), executeMode, ref scriptList, table.ConstraintName);
          }
          // Foreign keys and indexes are passed on for every existing table, even when no column
          // changed.
          if (table.HasForeignKey)
          {
            foreach (var fk in table.ForeignKeys)
            {
              var b = this.AddForeignKey(fk, transaction, executeMode, ref scriptList);
            }
          }
          if (table.HasIndex)
          {
            foreach (var id in table.Indexes)
            {
              var b = this.AddTableIndex(id, transaction, executeMode, ref scriptList);
            }
          }
        }
        else
        { // Tábla nem létezik, létre kell hozni!
          // The builder stays null until the first column; a table with no columns would throw at
          // the closing parenthesis.
          StringBuilder addSql = null;
          foreach (DBColumn column in table.Columns)
          {
            if (addSql == null)
            {
              addSql = new StringBuilder("CREATE TABLE ");
              addSql.Append(table.FullName);
              addSql.AppendLine(" (");
            }
            else
            {
              addSql.AppendLine(", ");
            }
            addSql.Append(column.ToSqlDefinition(this));
            // Finding a second identity column throws before the statement is run.
            if (firstIdentity)
            {
              if (column.IsIdentity)
                throw new NorneniaArgumentException("PrimaryKeyErrorInIdentity", LangString.CreateOwnRes("PrimaryKeyErrorInIdentity", table.FullName));
            }
            if (!firstIdentity)
            {
              firstIdentity = column.IsIdentity;
              if (firstIdentity)
                existedIdentity = column;
            }
            if (column.IsPrimaryKey)
            {
              if (column.IsIdentity)
              {
                // The IDENTITY clause goes right after the column definition, before the comma for
                // the next column.
                if (this.IsMSSQL && (!isScript || tableCasCha))
                {
                  var s = string.Format(" IDENTITY({0},{1})", column.IdentitySpecification.Seed, column.IdentitySpecification.Increment);
                  addSql.AppendLine(s);
                }
              }
            }
          }
          addSql.AppendLine(")");
          this.ExecMode(transaction, addSql.ToString(), ref scriptList, executeMode);
          // The primary key is added as its own statement after CREATE TABLE, so the constraint
          // name is always given explicitly.
          if (table.HasPrimaryKey)
          {
            var primaryKeyList = table.PrimaryKeys.Select(x => x.ColumnName).ToList();
            AddTablePrimaryKey(transaction, table.FullName, primaryKeyList, executeMode, ref scriptList, table.ConstraintName);
            if (firstIdentity)
            { /* autogenerálódjon Identityre oszlop értéke */
              if (this.IsOracle && (!isScript || tableCasCha))
              {
                /* szekvencia létrehozása amennyiben szükséges */
                var sequenceName = ColumnSequenceName();
                this.OracleEnsureSequence(sequenceName, transaction, executeMode, ref scriptList);
                var seq = OracleSequenceSelectIdSql(existedIdentity);
                // The sequence fills the first identity column in column order, which is the same
                // column stored in existedIdentity.
                string updateColumnSeq = NorneniaDBConnection.UpdateColumnWithSequenceSql(table.FullName, table.Columns.Where(x => x.IsIdentity).ToList()[0].ColumnName, sequenceName, seq);
                this.ExecMode(transaction, updateColumnSeq, ref scriptList, executeMode);
              }
            }
          }
          // Foreign keys come after the primary key, so a reference to this table's own key can
          // already find it.
          if (table.HasForeignKey)
          {
            foreach (var fk in table.ForeignKeys)
            {
              var b = this.AddForeignKey(fk, transaction, executeMode, ref scriptList);
            }
          }
          if (table.HasIndex)
          {
            foreach (var id in table.Indexes)
            {
              var b = this.AddTableIndex(id, transaction, executeMode, ref scriptList);
            }
          }
          // A newly created table always counts as a change.
          isModified = true;
        }
        return isModified;
      }

      /// <summary>
      /// Tábla elsődleges kulcsának létrehozása.
      /// </summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="fullTableName">Tábla neve.</param>
      /// <param name="primaryKey">Létrehozandó elsődleges kulcs.</param>
      /// <remarks>Par.: FrmUpdate abrázolási rutinban.</remarks>
      public override void AddTablePrimaryKey(IDbTransaction transaction, string fullTableName, string primaryKey)
      {
        AddTablePrimaryKey(transaction, fullTableName, new List<string>() { primaryKey });
      }

      /// <summary>Tábla elsődleges kulcsának létrehozása.</summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="fullTableName">Tábla neve.</param>
      /// <param name="primaryKeyColumns">Létrehozandó elsődleges kulcs.</param>
      /// <remarks>Par.: FrmUpdate abrázolási rutinban.</remarks>
      public void AddTablePrimaryKey(IDbTransaction transaction, string fullTableName, List<string> primaryKeyColumns)
      {
        var executeMode = ScriptExecuteMode.ExecuteOnly;
        List<string> scriptList = new List<string>();
        AddTablePrimaryKey(transaction, fullTableName, primaryKeyColumns, executeMode, ref scriptList, null);
      }

      /// <summary>
      /// Tábla elsődleges kulcsának létrehozása.
      /// </summary>
      /// <param name="transaction">Adatbáziós tranzakció.</param>
      /// <param name="fullTableName">Tábla neve.</param>
      /// <param name="primaryKeyColumns">Létrehozandó elsődleges kulcs.</param>
      /// <param name="executeMode">Végrehajtás módja.</param>
      /// <param name="scriptList">Végrehajtási dokumentum.</param>
      /// <param name="constraintName">Korlátozási név.</param>
      private void AddTablePrimaryKey(IDbTransaction transaction, string fullTableName, List<string> primaryKeyColumns, ScriptExecuteMode executeMode, ref List<string> scriptList, string constraintName = null)
      {
        if (fullTableName == null)
        {
          throw new NorneniaArgumentException("Az objectName objektum nem inicializált", LangString.CreateOwnRes("ObjectIsNull", "objectName", "string"));
        }

        if (primaryKeyColumns == null)
        {
          throw new NorneniaArgumentException("Az primaryKeyColumns objektum nem inicializált", LangString.CreateOwnRes("ObjectIsNull", "primaryKeyColumns", "List<string>"));
        }

        SplitObjectName(fullTableName, out string schema, out string obName);

        // Without a given constraint name the name is "PK_" plus the table name without schema,
        // for example dbo.DOC becomes PK_DOC.
        var constraintName1 = constraintName;
        if (constraintName == null)
        {
          constraintName1 = "PK_" + obName;
        }

        // The statement ends with a semicolon in every mode, so the recorded script can be run as
        // is.
        string s = string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY ({2});", fullTableName, constraintName1, string.Join(", ", primaryKeyColumns));
        this.ExecMode(transaction, s, ref scriptList, executeMode);
      }

      /// <summary>
      /// Ellenőrzi és szükség esetén létrehozza a szekvenciát
      /// </summary>
      /// <param name="fullObjectName">Szekvencia teresz nev" a neve</param>
      /// <param name="transaction">Transztakció (hívó létrehozza)</param>
      /// <returns>True ha lett legalább egy módosítás</returns>
      public override bool OracleEnsureSequence(string fullObjectName, IDbTransaction transaction)
      {
        var executeMode = ScriptExecuteMode.ExecuteOnly;
        List<string> scriptList = new List<string>();
        return OracleEnsureSequence(fullObjectName, transaction, executeMode, ref scriptList);
      }

      /// <summary>
      /// Ellenőrzi és szükség esetén létrehozza a szekvenciát
      /// </summary>
      /// <param name="fullObjectName">Szekvencia teljes név</param>
      /// <param name="transaction">Transztakció (hívó létrehozza)</param>
      /// <param name="executeMode">Végrehajtási mód</param>
      /// <param name="scriptList">Végrehajtási dokumentum</param>
      /// <returns>True ha lett legalább egy módosítás</returns>
      private bool OracleEnsureSequence(string fullObjectName, IDbTransaction transaction, ScriptExecuteMode executeMode, ref List<string> scriptList)
      {
        // A sequence is created only when it is missing and always starts at 1, so an existing
        // sequence keeps its current value.
        if (!OracleSequenceExists(fullObjectName, transaction))
        {
          var addSql = NorneniaDBConnection.BuildSequenceStartingWithId(this, fullObjectName, 1);
          this.ExecMode(transaction, addSql, ref scriptList, executeMode);
          return true;
        }
        return false;
      }

      /// <summary>
      /// Oszlop átnevezés
      /// </summary>
      /// <param name="dbTrans">Adatbáziós tranzakció</param>
      /// <param name="fullTableName">Tábla neve</param>
      /// <param name="oldColumnName">Eredeti oszlopnév</param>
      /// <param name="newColumnName">Új oszlopnév</param>
      public override void RenameColumn(IDbTransaction dbTrans, string fullTableName, string oldColumnName, string newColumnName)
      {
        // A null script list is passed with false; that overload is expected to run the rename
        // without recording it.
        List<string> scriptList = null; RenameColumn(dbTrans, fullTableName, oldColumnName, newColumnName, ref scriptList, false);
      }
    }
  }
}
