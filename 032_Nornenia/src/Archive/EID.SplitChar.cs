namespace Nornenia.Archive
{
    public partial class EID
    {
        /// <summary>
        /// Separator of the EID text form ("00000180-a00-000-DOCID"): ToString and Prefix join the parts with it, and
        /// the parser splits on it.
        /// </summary>
        private const string SplitChar = "-";
    }
}
