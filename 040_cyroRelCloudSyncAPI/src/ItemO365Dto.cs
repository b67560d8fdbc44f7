namespace cyroRel.CloudSync.API;

/// <summary>
/// Graph office365 item model
/// </summary>
public class ItemO365Dto
{
    /// <summary>
    /// Id of item (internal use only)
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// MS Graph item Id
    /// </summary>
    public string ItemId { get; set; }

    /// <summary>
    /// Content Id
    /// </summary>
    public string CTag { get; set; }

    /// <summary>
    /// Archive Unit Id
    /// </summary>
    public int UnitId { get; set; }

    /// <summary>
    /// Archive Item Id
    /// </summary>
    public string DocId { get; set; }
}
