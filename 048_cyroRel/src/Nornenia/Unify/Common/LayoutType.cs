namespace Nornenia.Unify.Common
{
    /// <summary>
    /// NotSet is 0 and the default.
    /// </summary>
    public enum LayoutType
    {
        NotSet,
        Format,
        FormatUser,
        ItemURI
    }
}
