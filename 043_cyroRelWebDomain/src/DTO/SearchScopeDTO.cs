namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum SearchScopeDTO
{
    /// <summary>
    /// Search scope, from widest to narrowest.
    /// </summary>
    AllSites,
    AllFolders,
    CurrentFolder
}
