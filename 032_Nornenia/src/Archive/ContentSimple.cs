namespace Nornenia.Archive
{
    /// <summary>A content to add: its properties and its file.</summary>
    public class ContentSimple
    {
        public IDescValue[] Properties { get; set; }
        public NorneniaFileInfoSimple ContentFile { get; set; }
    }
}
