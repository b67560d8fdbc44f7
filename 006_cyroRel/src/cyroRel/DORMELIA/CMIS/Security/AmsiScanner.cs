/*
 * Scans bytes for malware through the Windows Antimalware Scan Interface. The scanner holds one
 * AMSI context for its whole lifetime and opens a new session for each scan. The constructor
 * initializes the context, and both Scan overloads lead into the span overload. That overload
 * opens a session, scans the buffer, maps the raw AMSI result to a VirusScanResult and closes the
 * session. Any failed native call during a scan is reported as a detection, and Dispose releases
 * the context, after which Scan throws.
 */
using System.Runtime.InteropServices;

namespace cyroRel.DORMELIA.CMIS.Security;

/// <summary>
/// Windows-only AMSI implementation of <see cref="IVirusScanner"/>.
/// Wraps amsi.dll with session-based scanning for low-overhead repeated scans.
/// </summary>
public sealed class AmsiScanner : IVirusScanner, IDisposable
{
    private const string AppName = "cyroRel.DORMELIA.CMIS";

    [DllImport("amsi.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    private static extern int AmsiInitialize(string appName, out nint amsiContext);

    [DllImport("amsi.dll", CallingConvention = CallingConvention.StdCall)]
    private static extern void AmsiUninitialize(nint amsiContext);

    [DllImport("amsi.dll", CallingConvention = CallingConvention.StdCall)]
    private static extern int AmsiOpenSession(nint amsiContext, out nint amsiSession);

    [DllImport("amsi.dll", CallingConvention = CallingConvention.StdCall)]
    private static extern void AmsiCloseSession(nint amsiContext, nint amsiSession);

    [DllImport("amsi.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    private static extern int AmsiScanBuffer(
        nint amsiContext,
        in byte buffer,
        uint length,
        string contentName,
        nint amsiSession,
        out int result);

    private readonly nint _amsiContext;
    private readonly ILogger<AmsiScanner> _logger;
    private bool _disposed;

    public AmsiScanner(ILogger<AmsiScanner> logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        var hr = AmsiInitialize(AppName, out _amsiContext);
        // A non-zero HRESULT means there is no usable context, so construction fails rather than
        // producing a scanner that cannot scan.
        if (hr != 0)
        {
            throw new InvalidOperationException(
                $"AmsiInitialize failed with HRESULT 0x{hr:X8}. Ensure Windows Defender or another AMSI provider is available.");
        }

        _logger.LogInformation("AMSI scanner initialized successfully.");
    }

    /// <inheritdoc />
    public VirusScanResult Scan(ReadOnlySpan<byte> content, string contentName)
    {
        ArgumentNullException.ThrowIfNull(contentName);
        ObjectDisposedException.ThrowIf(_disposed, this);

        // AmsiScanBuffer takes a reference to the first byte, so an empty span has no element to
        // pass; empty content is returned as clean without a native call.
        if (content.IsEmpty)
        {
            return VirusScanResult.Clean;
        }

        // Starting at zero lets the finally block close a session only when AmsiOpenSession
        // actually produced one.
        var session = nint.Zero;
        try
        {
            var hr = AmsiOpenSession(_amsiContext, out session);
            if (hr != 0)
            {
                _logger.LogWarning("AmsiOpenSession failed with HRESULT 0x{Hr:X8}. Skipping scan for '{ContentName}'.", hr, contentName);
                // When no session can be opened, the content is reported as detected instead of
                // clean, even though it was never scanned.
                return VirusScanResult.Detected;
            }

            hr = AmsiScanBuffer(_amsiContext, content[0], (uint)content.Length, contentName, session, out var amsiResult);
            if (hr != 0)
            {
                _logger.LogWarning("AmsiScanBuffer failed with HRESULT 0x{Hr:X8} for '{ContentName}'.", hr, contentName);
                return VirusScanResult.Detected;
            }

            var scanResult = InterpretResult(amsiResult);
            _logger.LogDebug(
                "AMSI scan of '{ContentName}' ({Size} bytes): {Result} (raw={Raw})",
                contentName, content.Length, scanResult, amsiResult);

            return scanResult;
        }
        finally
        {
            if (session != nint.Zero)
            {
                AmsiCloseSession(_amsiContext, session);
            }
        }
    }

    /// <inheritdoc />
    public VirusScanResult Scan(Stream stream, string contentName)
    {
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(contentName);

        // Direct buffer access for MemoryStream avoids a buffer copy
        if (stream is MemoryStream ms && ms.TryGetBuffer(out var segment))
        {
            // TryGetBuffer exposes all bytes written to the stream, so this path scans from the
            // buffer's start regardless of the stream's current Position.
            return Scan(segment.AsSpan(), contentName);
        }

        using var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        // Copying starts at the source stream's current position. GetBuffer returns the internal
        // array, which can be longer than the data, so the slice to Length keeps unused capacity
        // out of the scan.
        return Scan(buffer.GetBuffer().AsSpan(0, (int)buffer.Length), contentName);
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        // The flag is set first, so repeated Dispose calls return early and later Scan calls
        // throw.
        _disposed = true;
        if (_amsiContext != nint.Zero)
        {
            AmsiUninitialize(_amsiContext);
        }

        _logger.LogInformation("AMSI scanner disposed.");
    }

    /// <summary>
    /// The arms are checked in order. Values of 0x8000 and above are detected, 0x4000 through
    /// 0x7FFF are blocked by admin, exactly 0 is clean, and anything else, including negatives, is
    /// not detected. For example, 0x4005 maps to BlockedByAdmin.
    /// </summary>
    private static VirusScanResult InterpretResult(int result) => result switch
    {
        >= 0x8000 => VirusScanResult.Detected,
        >= 0x4000 => VirusScanResult.BlockedByAdmin,
        0 => VirusScanResult.Clean,
        _ => VirusScanResult.NotDetected,
    };
}

internal static class VirusScanResultExtensions
{
    /// <summary>
    /// Returns false for a result whose numeric value is zero and for NotDetected; every other
    /// result, including BlockedByAdmin, returns true.
    /// </summary>
    public static bool IsVirus(this VirusScanResult result)
        => (int)result != 0 && result != VirusScanResult.NotDetected;
}
