// Added for the build (issue 12): the separator of the EID text form that EID.cs splits on and
// declares nowhere ("00000180-a00-000-DOCID": ToString/Prefix join the parts with '-').
namespace Nornenia.Archive
{
    public partial class EID
    {
        private const string SplitChar = "-";
    }
}
