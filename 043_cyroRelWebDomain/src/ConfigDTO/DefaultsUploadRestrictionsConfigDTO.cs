/*
 * Carries upload limits for a flow: maximum file count, maximum file size and allowed file types,
 * each left out of JSON when null so unset limits are omitted. Clone gives a new instance, and
 * ToString reports only the two numeric limits.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using cyroRel.Web.Domain.Extensions;

using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class DefaultsUploadRestrictionsConfigDTO : ICloneable<DefaultsUploadRestrictionsConfigDTO>
  {
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? MaxNumberOfFiles { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? MaxFileSize { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<string> AllowedFileTypes { get; set; }

    public string FlowId { get; set; }

    /// <summary>
    /// AllowedFileTypes goes through the Clone extension, and ?. keeps a null list null.
    /// </summary>
    public DefaultsUploadRestrictionsConfigDTO Clone()
    {
      return new DefaultsUploadRestrictionsConfigDTO
      {
        MaxNumberOfFiles = MaxNumberOfFiles,
        MaxFileSize = MaxFileSize,
        AllowedFileTypes = AllowedFileTypes?.Clone(),
        FlowId = FlowId
      };
    }

    public override string ToString()
    {
      return $"maxNumberOfFiles={MaxNumberOfFiles}, maxFileSize={MaxFileSize}";
    }
  }
}
