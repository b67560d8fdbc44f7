namespace cyroRel.Web.Domain.Enricher;

/// <summary>
/// Explicit numbers; Any is zero.
/// </summary>
public enum FormEnricherType
{
    Any = 0,

    Document = 1,

    Folder = 2,

    Search = 3

}
