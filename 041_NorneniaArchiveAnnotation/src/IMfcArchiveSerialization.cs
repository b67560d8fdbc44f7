namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Interface IMfcArchiveSerialization for objects defined by MFC projects, for reading or writing
    /// to a <see cref="MfcArchive" /> archive.
    /// </summary>
    public interface IMfcArchiveSerialization
    {
        /// <summary>
        /// Serializes data to an archive according to <see cref="ArchiveOp" /> of the archive.
        /// </summary>
        /// <param name="ar">An open <see cref="MfcArchive" /> object.</param>
        void Serialize(MfcArchive ar);
    }
}
