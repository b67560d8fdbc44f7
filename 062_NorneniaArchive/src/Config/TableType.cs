namespace Nornenia.Archive.Config
{
    /// <summary>The tables of a unit: description (documents), content, extension and info.</summary>
    public enum TableType
    {
        None,
        Description,
        Content,
        Extension,
        Info,
    }
}
