namespace Nornenia.DB
{
    public partial class IP_SETUP_VERSION
    {
        /// <summary>The version id column (ID).</summary>
        public ColumnInfo VERSION_ID => ID;
    }
}
