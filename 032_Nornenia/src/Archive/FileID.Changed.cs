namespace Nornenia.Archive
{
    public partial struct FileID
    {
        /// <summary>True while the id is empty, that is the file has not been stored yet.</summary>
        public bool Changed => IsEmpty();
    }
}
