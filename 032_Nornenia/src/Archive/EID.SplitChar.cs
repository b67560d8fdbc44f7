// Separator of the EID text form ("00000180-a00-000-DOCID"): ToString/Prefix join the parts
// with it and EID.cs splits on it.
namespace Nornenia.Archive
{
    public partial class EID
    {
        private const string SplitChar = "-";
    }
}
