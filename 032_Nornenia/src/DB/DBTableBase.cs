/*
 * Holds the owner and table name shared by table-level descriptors such as DBIndex, given either
 * separately or split from a full name by DBAccess.SplitObjectName. Both constructors end with
 * CheckTableNameParam, so a blank owner or table name throws NorneniaArgumentException.
 */
using static Nornenia.DB.DBAccess;
using NorneniaUtils.Consts;
using NorneniaUtils.Lang;

namespace Nornenia.DB
{
	public class DBTableBase
	{
		private readonly string owner;
		private readonly string tableName;

		public DBTableBase(string owner, string name)
		{
			this.owner = owner;
			this.tableName = name;
			CheckTableNameParam();
		}
		public DBTableBase(string fullTableName)
		{
			DBAccess.SplitObjectName(fullTableName, out string owner, out string tableName);
			this.owner = owner;
			this.tableName = tableName;
			CheckTableNameParam();
		}

		public string Owner => this.owner;
		public string TableName => this.tableName;
		/// <summary>
		/// Joins owner and table with a dot, e.g. owner dbo and table Users give "dbo.Users".
		/// </summary>
		public string FullName => (this.Owner ?? string.Empty) + "." + (this.TableName ?? string.Empty);

		private void CheckTableNameParam()
		{
			if (string.IsNullOrWhiteSpace(Owner))
			{
				throw new NorneniaArgumentException(Lang.NORNENIAUtils.DBOWNERNAME, LangString.CreateOwnRes(Lang.NORNENIAUtils.INVALIDOBJNAME, Owner));
			}

			if (string.IsNullOrWhiteSpace(TableName))
			{
				throw new NorneniaArgumentException(Lang.NORNENIAUtils.DBOBJECTNAME, LangString.CreateOwnRes(Lang.NORNENIAUtils.INVALIDOBJNAME, TableName));
			}
		}
	}
}
