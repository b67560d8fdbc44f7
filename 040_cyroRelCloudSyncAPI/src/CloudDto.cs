namespace cyroRel.CloudSync.API;

/// <summary>
/// Stored as its number, so existing values must not be renumbered.
/// </summary>
public enum CloudType
{
    NotSet = 0,
    O365 = 1,
}

/// <summary>
/// A cloud account linked to one cyroRel tenant; all subscriptions and synced items hang off
/// CloudId.
/// </summary>
public class CloudDto
{
    /// <summary>
    /// PK for cloud addition
    /// </summary>
    public int CloudId { get; set; }

    /// <summary>
    /// Cloud type for future differentiation between different clouds
    /// </summary>
    public CloudType Type { get; set; }

    /// <summary>
    /// Friendly name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Associated tenat
    /// </summary>
    public int CyroRelTenant { get; set; }

    /// <summary>
    /// Cloud tenant id
    /// </summary>
    public string TenantCloud { get; set; }

    /// <summary>
    /// In Point internal use only
    /// Archive Id used by Cloud Sync for upload all files from Sharepoint
    /// </summary>
    public int ArchiveId { get; set; }
}
