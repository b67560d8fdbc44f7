namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum ItemLinkTypeDTO
{
#pragma warning disable CS1591
    /// <summary>
    /// Kinds of link between items.
    /// </summary>
    Manual,

    WorkflowReport,

    Shortcut
#pragma warning restore CS1591
}
