namespace cyroRel.Web.Domain.DTO;

/// <inheritdoc/>
public class TransferItemDTO : IItemUri
{
    /// <summary>
    /// Operation type.
    /// </summary>
    public TransferType Type { get; set; }

    /// <summary>
    /// The name to set with the operation (relative to the <see cref="TargetItemUri"/>).
    /// </summary>
    public string Name { get; set; }

    /// <inheritdoc />
    public string ItemUri { get; set; }

    /// <summary>
    /// Target item URI.
    /// </summary>
    public string TargetItemUri { get; set; }
}
