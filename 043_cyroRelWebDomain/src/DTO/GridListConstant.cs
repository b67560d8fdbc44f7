/*
 * Column keys shared by grid lists; note that ItemUri's value is in upper case.
 */
namespace cyroRel.Web.Domain.DTO;

// ReSharper disable InconsistentNaming
public static class GridListConstant
{
    public const string ExtensionIcon = "ExtensionIcon";
    
    public const string IconItemStatus = "IconItemStatus";
    
    public const string ItemUri = "ITEMURI";
}
