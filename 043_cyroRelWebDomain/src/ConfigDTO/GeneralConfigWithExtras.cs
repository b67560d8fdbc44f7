using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using cyroRel.Web.Common.Config;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class GeneralConfigWithExtras : GeneralConfig
  {
    /// <summary>
    /// The lists and sub configs start non-null so callers can add to them without a check first.
    /// </summary>
    public IList<ArchiveTargetConfig> ArchiveTargets { get; set; } = new List<ArchiveTargetConfig>();

    public TopbarConfig Topbar { get; set; }

    public IList<CardActionConfig> QuickActions { get; set; } = new List<CardActionConfig>();

    public ItemActionsConfig ItemActions { get; set; } = new();

    public FormActionsConfig FormActions { get; set; } = new();

    /// Folder in which to store the file whilst performing upload virus scan
    public string UploadTemp { get; set; } = @"%TEMP%\tusfiles\";

    /// Expiration duration of temp files uploaded via tus
    public int UploadTempExpirationMin { get; set; } = 30;

    public bool UploadScanAmsi { get; set; }

    public bool UploadSkipAmsiTest { get; set; }

    /// <summary>
    /// Secret that signs the workflow webhook calls: sent with the subscription and checked on receipt.
    /// </summary>
    public string WebHookSecret { get; set; }

    /// <summary>
    /// Stored as the enum name, so valid values are Any, Uppy and Sync.
    /// </summary>
    public string UploadProvider { get; set; } = UploadProviderType.Any.ToString();

    /// Expiration duration of the provider cache
    public int ProviderCacheInactivityMin { get; set; } = 30;

    public IEnumerable<string> ImageViewerExtensions { get; set; }

    public IEnumerable<string> MediaViewerExtensions { get; set; }

    public IEnumerable<string> HtmlViewerExtensions { get; set; }

    public IEnumerable<string> ConversionExtensions { get; set; }

    public GeoConfig Geo { get; set; } = new GeoConfig();

    public SidebarConfig Sidebar { get; set; } = new SidebarConfig();

    /// Flow configuration for DocFlow module (various use cases where files are uploaded and processed)
    public ItemFlowsConfigDTO ItemFlows { get; set; } = new ItemFlowsConfigDTO();

    /// Browser logging forward to server in reports
    public bool BrowserLoggingForwardToServer { get; set; } = false;

    /// Browser log level Serilog numeric conversion for server side sink
    public int BrowserLoggingLevel { get; set; } = 4000;

    public IList<DefaultsDTO> Defaults { get; set; } = new List<DefaultsDTO>();

    public enum UploadProviderType
    {
      Any,
      Uppy,
      Sync,
    }
  }
}
