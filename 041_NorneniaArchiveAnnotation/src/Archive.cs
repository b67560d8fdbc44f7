using System.IO;

namespace Nornenia.Archive.Annotation
{
    /// <summary>A serialization archive over a stream, either loading or storing.</summary>
    public abstract class Archive
    {
        protected Archive(Stream stream, ArchiveOp op)
        {
            Stream = stream;
            Op = op;
        }

        public Stream Stream { get; }

        public ArchiveOp Op { get; }

        public bool IsStoring() => Op == ArchiveOp.store;

        public bool IsLoading() => Op == ArchiveOp.load;
    }
}
