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
    // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions);
    // same numbers as 048 SearchScope.Folder, .Hierarchy and .Root (065 DtoExtensions casts by number)
    Folder = 4,
    Hierarchy = 17,
    Root = 25
}
