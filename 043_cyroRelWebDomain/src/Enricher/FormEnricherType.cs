namespace cyroRel.Web.Domain.Enricher;

/// <summary>
/// Explicit numbers; Any is zero.
/// </summary>
public enum FormEnricherType
{
    Any = 0,

    Document = 1,

    Folder = 2,

    Search = 3,

    // Member that 002 and 065 name:
    // None in a request selects every enricher.
    None = -1,

}
