/*
 * Enumerations and a small interface shared by the database layer: table kinds, DDL statement
 * kinds, database engine types, DB modes, index column roles and object creation checks.
 */
using System;

namespace Nornenia.DB
{
    public enum DBTableType
    {
        Table,
        GlobalTemporaryTable
    }

    /// <summary>
    /// NotSet is explicitly 0, so an unset DDLStatementType field reads as NotSet.
    /// </summary>
    public enum DDLStatementType
    {
        NotSet = 0,
        Create,
        Alter,
        Drop
    }

    /// <summary>
    /// SQLSERVER is 1, and Sql, SqlServer and MSSQL share that value, so Enum.Parse of any of these
    /// names returns the same value.
    /// </summary>
    public enum DatabaseType
    {
        NONE,
        SQLSERVER,
        MS_ORACLE,
        ORA_ORACLE,
        OLEDB,
        ORACLE,
        Sql = SQLSERVER, SqlServer = SQLSERVER, MSSQL = SQLSERVER // names 053 (BriveVan) uses
    }

    public enum DbMode
    {
        NotSet,
        Default,
        DbSaveDdl,
        DbNoDdl,
        // no restriction; 062 NorneniaConfigSection.DatabaseMode treats it like Default
        ReadWrite
    }

    /// <summary>
    /// The smallest shape for a named database object: only a Name.
    /// </summary>
    public interface IDBObject
    {
        string Name { get; }
    }

    /// <summary>
    /// Key is 0, so a default IndexColumnRole is Key.
    /// </summary>
    public enum IndexColumnRole
    {
        Key = 0,
        Included = 1,
    }

    /// <summary>
    /// NotSet is 0; the other three modes follow as 1, 2 and 3.
    /// </summary>
    public enum ObjectCreationFlag
    {
        NotSet,
        WithoutExistenceCheck,
        CheckExistence,
        CheckExistenceAndDefinition
    }

    [Obsolete("Will be removed after 2023.1!")]
    public enum NorneniaContextVariable
    {
        UserId,
        Language,
        FulltextTriggerDisable,
    }
}
