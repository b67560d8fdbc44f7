namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum SearchScopeDTO
{
    /// <summary>
    /// Search scope, from widest to narrowest.
    /// </summary>
    AllSites,
    AllFolders,
    CurrentFolder,
    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (SearchExtensions)
    Folder,
    Hierarchy,
    Root
}
