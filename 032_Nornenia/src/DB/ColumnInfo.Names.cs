namespace Nornenia.DB
{
    public partial class ColumnInfo
    {
        /// <summary>The column name (Name).</summary>
        public string LongName => Name;

        public string ColumnName => Name;
    }
}
