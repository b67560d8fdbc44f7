/*
 * Holds the shared text constants of the DB layer: SQL type names, format templates for DDL and
 * metadata queries, and message strings. Some templates use SQL Server syntax and others Oracle
 * syntax. Callers fill the numbered placeholders with string.Format, so each template's
 * placeholder numbers must match the arguments the caller passes.
 */
namespace Nornenia.DB
{
    /// <summary>SQL type names, DDL templates and messages of the DB layer.</summary>
    internal static class Lang
    {
        // SQL type names
        public const string BIGINT = "BIGINT";
        /// <summary>
        /// Type names come from both SQL Server and Oracle vocabularies. They are written exactly
        /// as they appear in DDL text.
        /// </summary>
        public const string BINARY = "BINARY";
        public const string BIT = "BIT";
        public const string BLOB = "BLOB";
        public const string CHAR = "CHAR";
        public const string CHAR_1 = "CHAR(1)";
        public const string CLOB = "CLOB";
        public const string DATE = "DATE";
        public const string DATETIME = "DATETIME";
        /// <summary>
        /// Has the same value as DATE, so either name yields identical SQL.
        /// </summary>
        public const string Datum = "DATE";
        public const string DECIMAL = "DECIMAL";
        public const string FLOAT = "FLOAT";
        public const string IMAGE = "IMAGE";
        public const string INT = "INT";
        public const string INTERVAL_NDAY_TO_SECOND = "INTERVAL DAY TO SECOND";
        public const string MONEY = "MONEY";
        public const string NCHAR = "NCHAR";
        public const string NCLOB = "NCLOB";
        public const string NTEXT = "NTEXT";
        public const string NUMBER = "NUMBER";
        public const string NUMERIC = "NUMERIC";
        public const string NVARCHAR = "NVARCHAR";
        public const string NVARCHAR2 = "NVARCHAR2";
        public const string RAW = "RAW";
        public const string REAL = "REAL";
        public const string SMALLINT = "SMALLINT";
        public const string TEXT = "TEXT";
        public const string TIMESTAMP = "TIMESTAMP";
        public const string TINYINT = "TINYINT";
        public const string UNIQUEIDENTIFIER = "UNIQUEIDENTIFIER";
        public const string VARCHAR = "VARCHAR";
        public const string VARCHAR2 = "VARCHAR2";
        public const string XML = "XML";
        public const string XmlType = "XMLTYPE";
        public const string COLUMN_NAME = "COLUMN_NAME";

        // DDL and metadata statements
        public const string ALTER_TABLE__0__ADD__1 = "ALTER TABLE {0} ADD {1}";
        /// <summary>
        /// The placeholders are {0} for the table and {1} for the column.
        /// </summary>
        public const string ALTER_TABLE_0_DROP_COLUMN_1 = "ALTER TABLE {0} DROP COLUMN {1}";
        /// <summary>
        /// Two statements in one string. {2}, the constraint, is dropped before {1}, the column, so
        /// the column is no longer tied to that constraint when it is removed.
        /// </summary>
        public const string ALTER_TABLE_0_DROP_COLUMN_1_DROP_CONSTRAINT_2 = "ALTER TABLE {0} DROP CONSTRAINT {2}; ALTER TABLE {0} DROP COLUMN {1}";
        /// <summary>
        /// An Oracle PL/SQL block that runs the rename as dynamic SQL through EXECUTE IMMEDIATE.
        /// The argument order is {0} table, {1} old name, {2} new name.
        /// </summary>
        public const string Use_EXECUTE_IMMEDIATE_ALTER_TABLE_0_RENAME_COLUMN_1_TO_2 = "BEGIN EXECUTE IMMEDIATE 'ALTER TABLE {0} RENAME COLUMN {1} TO {2}'; END;";
        /// <summary>
        /// sp_pkeys and sp_rename are SQL Server system procedure names. Callers invoke them by
        /// name.
        /// </summary>
        public const string sp_pkeys = "sp_pkeys";
        public const string sp_rename = "sp_rename";
        /// <summary>
        /// Reads the primary-key columns from the Oracle dictionary, where constraint type 'P'
        /// marks a primary key, ordered by position in the key. {0} is the table and {1} the owner.
        /// </summary>
        public const string Select_Constraint_Name_As = "SELECT cols.COLUMN_NAME AS COLUMN_NAME FROM ALL_CONSTRAINTS cons, ALL_CONS_COLUMNS cols WHERE cols.TABLE_NAME = {0} AND cons.CONSTRAINT_TYPE = 'P' AND cons.CONSTRAINT_NAME = cols.CONSTRAINT_NAME AND cons.OWNER = cols.OWNER AND cons.OWNER = {1} ORDER BY cols.POSITION";

        // Messages (from the key names)
        public const string Keine = " ";
        /// <summary>
        /// The message texts are German. Several are prefixes that a name is appended to, such as
        /// the unknown-column and unknown-table messages.
        /// </summary>
        public const string Adresse_nEntdeckt = "Adresse entdeckt";
        public const string Adresse_ne = "Adresse";
        public const string Sie_nDieseUeberpruefung = "Ungueltiger Spaltenname: ";
        public const string UnbekannterSpaltenname = "Unbekannter Spaltenname in ";
        public const string UnbekannterSpaltenname2 = "Unbekannter Spaltenname: ";
        public const string UnbekannterTabellenname = "Unbekannter Tabellenname: ";
        public const string UnbekannterSchemenname = "Unbekannter Schemaname: ";
        public const string Tabellenname = "Tabellenname";
        public const string Tabellenname2 = "Spaltenname";
        public const string Schemename = "Schemaname";
        public const string BeimErmittelnDesDatentyps = "Beim Ermitteln des Datentyps ist ein Fehler aufgetreten.";
        /// <summary>
        /// {0} takes the name of the mode the function requires.
        /// </summary>
        public const string DieseFunktionistNurImModus0Verfuegbar = "Diese Funktion ist nur im Modus {0} verfuegbar.";

        /// <summary>
        /// Key names kept as plain strings whose value equals the constant's own name.
        /// </summary>
        internal static class NORNENIAUtils
        {
            public const string DBOBJECTNAME = "DBOBJECTNAME";
            public const string DBOWNERNAME = "DBOWNERNAME";
            public const string DBTYPENAME = "DBTYPENAME";
            public const string INVALIDOBJNAME = "INVALIDOBJNAME";
            public const string UNKNOWNCOLUMN = "UNKNOWNCOLUMN";
            public const string WRONGDATABASELINQOPERATIONS = "WRONGDATABASELINQOPERATIONS";
        }
    }
}
