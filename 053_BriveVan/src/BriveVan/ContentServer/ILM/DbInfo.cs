using System.Text;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>
	/// Данные о БД
	/// </summary>
	internal class DbInfo
	{
		/// <summary>
		/// Holds connection details only; every GetConnection call opens a new connection.
		/// </summary>
		public DbInfo(string dbConnectionString, string dbScheme, Nornenia.DB.DatabaseType dbType)
		{
			this.dbConnectionString = dbConnectionString;
			DbScheme = dbScheme;
			DbType = dbType;
		}

		/// <summary>
		/// Получить соединение
		/// </summary>
		/// <returns></returns>
		public Nornenia.DB.DBAccess.NorneniaDBConnection GetConnection()
		{
			return Nornenia.DB.DBAccess.ConnectNorneniaDB(dbConnectionString, DbType);
		}

		/// <summary>
		/// Получить соединение, с начатой транзакцией или нет
		/// </summary>
		public Nornenia.DB.DBAccess.DBContext GetConnection(bool openTransaction)
		{
			return Nornenia.DB.DBAccess.DBContext.CreateOwnDBContext(
						Nornenia.DB.DBAccess.ConnectNorneniaDB(dbConnectionString, DbType),
						openTransaction);
		}

		/// <summary>
		/// Получить соединение, с начатой транзакцией или нет, если нет внешнего контекста
		/// </summary>
		public Nornenia.DB.DBAccess.DBContext GetConnection(bool openTransaction, Nornenia.DB.DBAccess.DBContext ctx)
		{
			if (ctx == null)
			{
				return Nornenia.DB.DBAccess.DBContext.CreateOwnDBContext(
						Nornenia.DB.DBAccess.ConnectNorneniaDB(dbConnectionString, DbType),
						openTransaction);
			}
			return Nornenia.DB.DBAccess.DBContext.CreateExternalDBContext(ctx.Connection, ctx.Transaction);
		}

		/// <summary>
		/// Создать безопасное название (только символы [a-zA-Z]. Byte2Hex)
		/// </summary>
		/// <param name="sapRepository"></param>
		/// <remarks>Использется для создания именны в Oracle</remarks>
		public static string SafeName(string sapRepository)
		{
			StringBuilder result = new StringBuilder(sapRepository.Length);
			foreach (char c in sapRepository)
			{
				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_')
				{
					result.Append(c);
				}
				else
				{
					result.Append(((int)c).ToString("X2"));
				}
			}
			return result.ToString();
		}

		#region Private Fields
		string dbConnectionString;

		#endregion

		#region Public Properties
		public string DbScheme { get; private set; }
		public Nornenia.DB.DatabaseType DbType { get; private set; }
		#endregion
	}
}
