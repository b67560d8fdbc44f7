using System;
using System.IO;

namespace cyroRel.CloudSync.O365;

/// <summary>
/// Represents a OneDrive file download.
/// </summary>
public class FileDownload : IDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FileDownload"/> class.
    /// </summary>
    /// <param name="content">The downloaded file content.</param>
    /// <param name="size">The size of the file.</param>
    /// <param name="quickXorHash">The quick xor hash.</param>
    /// <param name="cTag">The version number.</param>
    /// <param name="webUrl">web url to access the file using explorer</param>
    /// <param name="webDavUrl">web dav url to access the file using webdav protocol</param>
    public FileDownload(Stream content, long size, string quickXorHash, string cTag, string webUrl, string webDavUrl)
    {
        // The instance takes ownership of the stream, and disposing it disposes the stream.
        Content   = content;
        Size      = size;
        QuickXorHash   = quickXorHash;
        CTag      = cTag;
        WebUrl    = webUrl;
        WebDavUrl = webDavUrl;
    }

    /// <summary>
    /// Gets the stream of the downloaded file.
    /// </summary>
    public Stream Content { get; internal set; }

    /// <summary>
    /// Gets the size of the file.
    /// </summary>
    public long Size { get; }

    /// <summary>
    /// Gets the quick xor hash of the file.
    /// </summary>
    public string QuickXorHash { get; }

    /// <summary>
    /// Gets the c tag of the file.
    /// </summary>
    public string CTag { get; }

    /// <summary>
    /// web url to access the file using explorer
    /// </summary>
    public string WebUrl { get; }

    /// <summary>
    /// web dav url to access the file using webdav protocol
    /// </summary>
    public string WebDavUrl { get; }

    /// <inheritdoc />
    public void Dispose()
    {
        // The finalizer is suppressed because the stream has already been released here.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases resources used by the object.
    /// </summary>
    /// <param name="disposing"><c>true</c> if the user called Dispose(); otherwise, <c>false</c> if we are finalizing.</param>
    protected virtual void Dispose(bool disposing)
    {
        // The stream is disposed only on an explicit Dispose. During finalization it may already
        // have been finalized, so it is left alone.
        if (disposing)
            Content?.Dispose();

        // Content is cleared so a second Dispose does nothing, and later readers see null rather
        // than a closed stream.
        Content = null;
    }
}
