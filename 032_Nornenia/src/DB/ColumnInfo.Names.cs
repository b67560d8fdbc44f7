// Added for the build (issue 12): further DB-layer members the first commit uses and declares
// nowhere. Names with a readable twin hand on to it (named in each comment); the rest get the
// behaviour their callers need.
namespace Nornenia.DB
{
    public partial class ColumnInfo
    {
        /// <summary>The column name (Name).</summary>
        public string LongName => Name;

        public string ColumnName => Name;
    }
}
