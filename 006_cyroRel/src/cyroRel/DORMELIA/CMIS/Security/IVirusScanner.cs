namespace cyroRel.DORMELIA.CMIS.Security;

/// <summary>
/// Enum representing possible scan results
/// </summary>
public enum VirusScanResult
{
    /// <summary>
    /// Scan completed and no threats found
    /// Scan result code: ok
    /// </summary>
    Clean = 0,

    /// <summary>
    /// Scan completed, but threats not found
    /// Scan result code: found_nothing
    /// </summary>
    NotDetected = 1,

    /// <summary>
    /// Scan was blocked by administrator
    /// Scan result code: access_denied
    /// </summary>
    BlockedByAdmin = 1 << 14,

    /// <summary>
    /// Scan completed and threats found
    /// Scan result code: failed or virus_found or other
    /// </summary>
    Detected = 1 << 15
}

/// <summary>
/// Interface for no-copy virus scanning
/// </summary>
public interface IVirusScanner : IDisposable
{
    /// <summary>
    /// Method to perform scan.
    /// </summary>
    /// <param name="content">Content to scan</param>
    /// <param name="contentName">Content name</param>
    /// <returns>The result of the scan</returns>
    VirusScanResult Scan(ReadOnlySpan<byte> content, string contentName);

    /// <summary>
    /// Method to perform scan.
    /// </summary>
    /// <param name="stream">Content stream to scan</param>
    /// <param name="contentName">Content name</param>
    /// <returns>The result of the scan</returns>
    VirusScanResult Scan(Stream stream, string contentName);
}
