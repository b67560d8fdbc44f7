namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Kinds of item a card can hold.
/// </summary>
public enum CardItemType
{
    Folder,

    Doc,

    Search,

    Task,

    SearchForm,

    CommandAction,

    ArchiveTarget
}
