namespace Nornenia.Unify.Common.TempFileManagers
{
    /// <summary>A file handed to the temp file manager.</summary>
    public class TempFile
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public int? Position { get; set; }
    }
}
