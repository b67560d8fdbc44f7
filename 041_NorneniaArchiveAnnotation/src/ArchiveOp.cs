using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Enum ArchiveOp.
    /// </summary>
    public enum ArchiveOp
    {
        /// <summary>
        /// The archive is loading.
        /// </summary>
        load,
        /// <summary>
        /// The archive is storing.
        /// </summary>
        store
    }
}
