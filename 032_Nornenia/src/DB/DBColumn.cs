using static Nornenia.DB.DBAccess;
using NorneniaUtils.Consts;
using NorneniaUtils.Lang;

namespace Nornenia.DB
{
	/// <summary>
	/// Popisuje vlastnosti jednoho tabulkoveho sloupce.
	/// <para />
	/// Pomerne lehky objekt obsahujici vlastnosti jednoho sloupce. Je ve vzajemnem
	/// sladu s typem ColumnInfo. ColumnInfo je vazano na tridu NorneniaDBTableInfo a je soucasti
	/// "typovaneho" dotazu, kde popisuje pole "tabulky" (vlastne dynamicke tridy), nad kterym
	/// se vykonava dotaz typu LINQ (select * from TableInfo where columninfo = ...)
	/// </summary>
	[System.Serializable]
	public class DBColumn : DBColumnBase, IDDLStatement
	{
		/// <summary>
		/// Both constructors end in InitColumn, which throws if the column name or the database
		/// type is blank.
		/// </summary>
		internal DBColumn(string owner, string tableName, string columnName, System.Data.DbType dataType, string type, LenType lenType, int len1, int len2, bool nullable)
			: base(owner, tableName, columnName)
		{
			this.InitColumn(dataType, type, lenType, len1, len2, nullable);
		}

		internal DBColumn(string fullTableName, string columnName, System.Data.DbType dataType, string type, LenType lenType, int len1, int len2, bool nullable)
			: base(fullTableName, columnName)
		{
			this.InitColumn(dataType, type, lenType, len1, len2, nullable);
		}

		private void InitColumn(System.Data.DbType dataType, string type, LenType lenType, int len1, int len2, bool nullable)
		{
			this.DataType = dataType;
			this.Type = type;
			this.LenType = lenType;
			this.Len1 = len1;
			this.Len2 = len2;
			this.Nullable = nullable;

			this.CheckCorrectInitialized();
		}

		private void CheckCorrectInitialized()
		{
			if (string.IsNullOrWhiteSpace(this.ColumnName))
			{
				throw new NorneniaArgumentException(Lang.NORNENIAUtils.DBOBJECTNAME, LangString.CreateOwnRes(Lang.NORNENIAUtils.INVALIDOBJNAME, this.ColumnName));
			}

			if (string.IsNullOrWhiteSpace(this.Type))
			{
				throw new NorneniaArgumentException(Lang.NORNENIAUtils.DBTYPENAME, LangString.CreateOwnRes(Lang.NORNENIAUtils.INVALIDOBJNAME, this.Type));
			}
		}

		/// <summary>
		/// Datovy typ sloupce definovany databazi. priklad: MSSQL `bigint` - to sa da pouzit priamo
		/// pri generovani DDL
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// DataType pouzivany na mapovanie sloupcov do LINQ (_recordset)
		/// </summary>
		public System.Data.DbType DataType { get; set; }

		/// <summary>
		/// Typ len - urcuje typ dlzky (presnost,alebo presnost - mierka, alebo ziadna)
		/// </summary>
		public LenType LenType { get; set; }

		public int Len1 { get; set; }
		public int Len2 { get; set; }
		public bool Nullable { get; set; }

		public string DefaultValue { get; set; }

		public bool IsPrimaryKey
		{
			get;
			set;
		}

		public bool IsIdentity { get; set; }

		public IdentitySpecification IdentitySpecification
		{
			get;
			set;
		}

		/// <summary>
		/// A specification whose expression is blank counts as not computed.
		/// </summary>
		public bool IsComputed => !string.IsNullOrWhiteSpace(this.ComputedColumnSpecification?.ComputedColumnExpression);

		public ComputedColumnSpecification ComputedColumnSpecification
		{
			get;
			set;
		}

		public bool IsForeignKeyColumn => this.ForeignKey != null;

		public DBForeignKeyColumn ForeignKey { get; set; }

		public DDLStatementType DDLStatementType { get; set; }

		public ObjectCreationFlag ObjectCreationFlag { get; set; }

		/// <summary>
		/// Without a connection, the column name is not quoted and the SQL Server rules are used.
		/// </summary>
		public virtual string ToSqlDefinition()
		{
			return this.ToSqlDefinition(null as NorneniaDBConnection);
		}

		public string ToSqlDefinition(NorneniaDBConnection dbConn)
		{
			// This rewrites DefaultValue on the column itself. It trims leading spaces and adds
			// "DEFAULT " only when missing, so repeated calls never double the prefix. For
			// example, "0" becomes "DEFAULT 0".
			if (!string.IsNullOrEmpty(this.DefaultValue))
			{
				this.DefaultValue = this.DefaultValue.TrimStart();
				if (!this.DefaultValue.StartsWith("DEFAULT", System.StringComparison.InvariantCultureIgnoreCase))
				{
					this.DefaultValue = "DEFAULT " + this.DefaultValue;
				}
			}

			// With no default this starts with a space. For example, "Id bigint  NOT NULL".
			string defaultValueWithNul = this.DefaultValue + (this.Nullable ? " NULL" : " NOT NULL");
			string fieldName = dbConn == null ? (this.ColumnName) : dbConn.QuoteName(this.ColumnName);
			LenType useLenType = this.LenType;

			if (useLenType == LenType.len)
			{
				// Len1 equal to int.MaxValue marks a "MAX" length. No length is then written. The
				// types listed below return early, varchar and nvarchar are written as (MAX) on
				// SQL Server, character types as CLOB or NCLOB on Oracle, and any other type
				// falls through to the form without a length.
				if (this.Len1 == int.MaxValue)
				{
					useLenType = LenType.none;

					if (dbConn == null || dbConn.IsMSSQL)
					{
						if (string.Equals(this.Type, "text", System.StringComparison.InvariantCultureIgnoreCase)
							||
							string.Equals(this.Type, "ntext", System.StringComparison.InvariantCultureIgnoreCase)
							||
							string.Equals(this.Type, "image", System.StringComparison.InvariantCultureIgnoreCase)
						)
						{
							return string.Format("{0} {1} {2}", fieldName, this.Type, defaultValueWithNul);  // Ak je dlzka "MAX", tak to bude zbytocne, lebo datove typy ako napr. text, ntext nemaju viacej ako toto
						}
						else if (this.Type.IndexOf("varchar", System.StringComparison.OrdinalIgnoreCase) >= 0)
						{
							return string.Format("{0} {1}(MAX) {2}", fieldName, this.Type, defaultValueWithNul);
						}
					}
					else if (dbConn.IsOracle)
					{
						if (string.Equals(this.Type, "text", System.StringComparison.InvariantCultureIgnoreCase)
							||
							string.Equals(this.Type, "clob", System.StringComparison.InvariantCultureIgnoreCase)
							||
							string.Equals(this.Type, "nclob", System.StringComparison.InvariantCultureIgnoreCase)
						)
						{
							// On Oracle, text, clob and nclob are all written as CLOB, whatever
							// Type holds.
							return string.Format("{0} CLOB {1}", fieldName, defaultValueWithNul);
						}
						else if (this.Type.IndexOf("char", System.StringComparison.OrdinalIgnoreCase) >= 0)
						{
							return string.Format("{0} {1} {2}", fieldName, this.Type.StartsWith("n", System.StringComparison.OrdinalIgnoreCase) ? "NCLOB" : "CLOB", defaultValueWithNul);
						}
					}
				}
			}

			switch (useLenType)
			{
				case LenType.precAndScale:
					// For example, "Amount decimal(18,2) NOT NULL".
					return string.Format("{0} {1}({2},{3}) {4}", fieldName, this.Type, this.Len1, this.Len2, defaultValueWithNul);
				case LenType.prec:
					// Precision is written only for Oracle. For SQL Server the bare type is
					// written.
					if (dbConn == null || dbConn.IsMSSQL)
					{
						return string.Format("{0} {1} {2}", fieldName, this.Type, defaultValueWithNul);
					}
					else
					{
						return string.Format("{0} {1}({2}) {3}", fieldName, this.Type, this.Len1, defaultValueWithNul);
					}
				case LenType.len:
					return string.Format("{0} {1}({2}) {3}", fieldName, this.Type, this.Len1, defaultValueWithNul);
				default:
					return string.Format("{0} {1} {2}", fieldName, this.Type, defaultValueWithNul);
			}
		}

		/// <summary>
		/// Default value, key, identity, computed and foreign key data are not carried over.
		/// </summary>
		internal ColumnInfo ToColumnInfo()
		{
			return new ColumnInfo(this.ColumnName, this.DataType, this.Type, this.LenType, this.Len1, this.Len2, this.Nullable);
		}

		/// <summary>
		/// Replaces any earlier identity specification. Always returns true.
		/// </summary>
		internal bool EnableIdentity(int increment = 1, int seed = 1, OraclePrimaryKeyGenerationInfo oraclePrimaryKeyGenerationInfo = null)
		{
			this.IsIdentity = true;
			this.IdentitySpecification = new IdentitySpecification(increment, seed, oraclePrimaryKeyGenerationInfo);
			return true;
		}

		internal void DisableIdentity()
		{
			this.IsIdentity = false;
			this.IdentitySpecification = null;
		}

		/// <summary>
		/// The new column has no default, key, identity or foreign key set.
		/// </summary>
		public static DBColumn FromColumnInfo(string fullTableName, ColumnInfo column)
		{
			return new DBColumn(fullTableName, column.Name, column.DataType, column.Type, column.LenType, column.Len1, column.Len2, column.Nullable);
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", this.ColumnName, this.Type);
		}
	}
}
