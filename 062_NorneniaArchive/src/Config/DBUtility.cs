using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nornenia.DB;

namespace Nornenia.Archive.Config
{
	/// <summary>
	/// Exception der geworfen wird wenn ein Column nicht leer,
	/// z.B. beim drop.
	/// </summary>
    [Serializable]
	public class NorneniaColumnNotEmptyException: NorneniaException
	{
        /// <exclude/>
        public NorneniaColumnNotEmptyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
        /// <exclude/>
        public NorneniaColumnNotEmptyException(object thrower, string columnName)
			: base(thrower, MakeArgs(new object[] { columnName }))
		{}
        /// <exclude/>
        public string ColumnName
        {
            get
            {
                // The column name is the first argument the constructor passed to MakeArgs, so it
                // is only present when built through that constructor or restored with the same
                // args.
                return args[0].ToString();
            }
        }
        /// <exclude/>
        override protected string ResourcePath()
        {
            // Message texts for this exception are looked up in this resource set, shared with the
            // table exception.
            return "Nornenia.Archive.Config.Strings.DBUtilityStrings";
        }

    }

	/// <summary>
	/// Exception der geworfen wird wenn eine Tabelle nicht
	/// leer ist der rows. (z.B. vorm drop)
	/// </summary>
    [Serializable]
	public class NorneniaTableNotEmpty : NorneniaException
	{
	    /// <exclude/>
        public NorneniaTableNotEmpty(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
        /// <exclude/>
        public NorneniaTableNotEmpty(object thrower, string tableName)
			: base(thrower, MakeArgs(new object[] { tableName }))
		{}
        /// <exclude/>
        public string TableName
        {
            get
            {
                // The table name is the first argument passed to MakeArgs by the constructor.
                return args[0].ToString();
            }
        }
            /// <exclude/>
        override protected string ResourcePath()
        {
            return "Nornenia.Archive.Config.Strings.DBUtilityStrings";
        }
    }

	/// <summary>
	/// Type enthaelt alle DB Type Infos
	/// um die Columns zu erstellen
	/// </summary>
	[Serializable]
	public class Column : ColumnType
	{
		/// <summary>
		/// Column name in the database table; len1 and len2 are the size values used according to
		/// lenType.
		/// </summary>
		public string colName;
		public int len1;
		public int len2;
		public bool nullAble;

		/// <summary>
		/// Standard Konstruktor
		/// </summary>
		public Column(DbType type, 
			string guiName,
			LenType lenType,
			string colName,
			int len1, 
			int len2,
			bool nullAble) : base(type, guiName, lenType)
		{
			this.colName = colName;
			this.len1 = len1;
			this.len2 = len2;
			this.nullAble = nullAble;
		}
		/// <summary>
		/// override the toString function to produce human readable
		/// output usable from gui
		/// </summary>
		/// <returns>human readable type infos as string</returns>
		public override string ToString()
		{
			// Output has the form "colName:guiName", since the base returns the GUI name.
			return string.Format("{0}:{1}", colName, base.ToString());
		}
	}

	[Serializable]
	public class ColumnType
	{
		/// <summary>
		/// Display name for the GUI, returned as-is by ToString.
		/// </summary>
		public string guiName;
		public LenType lenType;
		public DbType type;

		public ColumnType(DbType type, string guiName, LenType lenType)
		{
			this.type = type;
			this.guiName = guiName;
			this.lenType = lenType;
		}

		public override string ToString()
		{
			return this.guiName;
		}
	}

    internal class UnitCreationOptionsHelper
    {
        public static bool HasOption(UnitCreationOptions options, UnitCreationOptions option)
        {
            // True only when every bit of option is set in options; an option value of zero always
            // yields true.
            return (options & option) == option;
        }
    }
    
    /// <summary>
    /// Links a column of a table type to the unit creation option that covers it.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ColumnName:{ColumnName} TableType:{TableType} CoveredByFeature:{CoveredByFeature}")]
    public struct FeatureColumn
    {
        public string ColumnName;
        public TableType TableType;
        public UnitCreationOptions CoveredByFeature;

        public FeatureColumn(string columnName, TableType tableType, UnitCreationOptions option)
        {
            this.ColumnName = columnName;
            this.TableType = tableType;
            this.CoveredByFeature = option;
        }

        public static List<FeatureColumn> CreateFeatureColumns(string[] columnNames, TableType tableType, UnitCreationOptions option)
        {
            // Throws if columnNames is null; an empty array gives an empty list, and duplicate
            // names give duplicate entries.
            return columnNames.Select(x => new FeatureColumn(x, tableType, option)).ToList();
        }
    }

}
