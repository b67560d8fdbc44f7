/*
 * Holds one table's description for DDL: the statement kind, the creation flag, columns, a
 * description and indexes, with the table's identity passed to the base class. Primary and foreign
 * keys are not stored; each read derives them by filtering Columns. Both constructors leave
 * Columns null, so key queries report nothing until a column list is assigned.
 */
namespace Nornenia.DB
{
    using System.Collections.Generic;
    using System.Linq;

    public partial class DBTable : DBTableBase, IDDLStatement
    {
        // Constructors
        public DBTable(string owner, string name, DDLStatementType ddlStatementType, ObjectCreationFlag objectCreationFlag)
            : base(owner, name)
        {
            DDLStatementType = ddlStatementType;
            ObjectCreationFlag = objectCreationFlag;
            // While Columns is null, PrimaryKeys and ForeignKeys return null, and HasPrimaryKey
            // and HasForeignKey return false.
            Columns = null;
        }

        public DBTable(string fullTableName, DDLStatementType ddlStatementType, ObjectCreationFlag objectCreationFlag)
            : base(fullTableName)
        {
            DDLStatementType = ddlStatementType;
            ObjectCreationFlag = objectCreationFlag;
            Columns = null;
        }

        // Properties
        private List<DBColumn> _Columns;
        public List<DBColumn> Columns
        {
            get => _Columns;
            set => _Columns = value;
        }

        /// <summary>
        /// Builds a new list on every read, so adding to it leaves Columns unchanged; for example,
        /// columns Id (key) and Name give [Id].
        /// </summary>
        public List<DBColumn> PrimaryKeys => Columns?.Where(column => column.IsPrimaryKey).ToList();
        public bool HasPrimaryKey => Columns is null ? false : PrimaryKeys.Any();

        private string _Description;
        public string Description
        {
            get => _Description;
            set => _Description = value;
        }

        private DDLStatementType _DDLStatementType;
        public DDLStatementType DDLStatementType
        {
            get => _DDLStatementType;
            set => _DDLStatementType = value;
        }

        private ObjectCreationFlag _ObjectCreationFlag;
        public ObjectCreationFlag ObjectCreationFlag
        {
            get => _ObjectCreationFlag;
            set => _ObjectCreationFlag = value;
        }

        public bool HasForeignKey => ForeignKeys is null ? false : ForeignKeys.Any();
        /// <summary>
        /// Keeps only foreign-key columns and returns each one's ForeignKey object, not the column
        /// itself.
        /// </summary>
        public List<DBForeignKeyColumn> ForeignKeys =>
            Columns?.Where(column => column.IsForeignKeyColumn).Select(column => column.ForeignKey).ToList();

        /// <summary>
        /// Starts empty, unlike Columns; if null is assigned later, HasIndex still returns false.
        /// </summary>
        private List<DBIndex> _Indexes = new List<DBIndex>();
        internal string Owner2;

        public bool HasIndex => Indexes is null ? false : Indexes.Any();
        public List<DBIndex> Indexes
        {
            get => _Indexes;
            set => _Indexes = value;
        }
    }
}
