using System.IO;

namespace Nornenia.Archive
{
    /// <summary>A client file given with its name, size and MD5 (a new content or an annotation).</summary>
    public class NorneniaFileInfoSimple
    {
        public Stream File { get; set; }
        public string FileName { get; set; }
        public long Size { get; set; }
        public Md5Value Md5 { get; set; }
    }
}
