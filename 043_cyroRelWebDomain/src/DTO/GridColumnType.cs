namespace cyroRel.Web.Domain.DTO;

/// <summary>Columns holding a value of a special kind (GridColumnExtensions compares by nameof).</summary>
public enum GridColumnType
{
    /// <summary>The (encrypted) item URI of the row.</summary>
    ITEMURI
}
