/*
 * Holds share options. Each is nullable and omitted from JSON when null, so only the options a
 * configuration sets are written, and ShareType is written as its enum name through
 * StringEnumConverter. Clone copies all eight values into a new instance.
 */
using System.Diagnostics.CodeAnalysis;

using cyroRel.Web.Domain.DTO;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class ShareConfigDTO : ICloneable<ShareConfigDTO>
  {
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ShareType? ShareType { get; set; }

    /// <summary>
    /// These are three-state flags: null means unset and leaves the option out, while true or false
    /// is written explicitly.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsCyroRelClientAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsCyroRelWebAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsAnonymAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsLinkAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsShareAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsDocSendAsAttachmentAllowed { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsDocSendAsPdfAllowed { get; set; }

    /// <summary>
    /// All members are nullable value types, so assigning them gives the copy values independent of
    /// the source.
    /// </summary>
    public ShareConfigDTO Clone()
    {
      return new ShareConfigDTO
      {
        ShareType = ShareType,
        IsCyroRelClientAllowed = IsCyroRelClientAllowed,
        IsCyroRelWebAllowed = IsCyroRelWebAllowed,
        IsAnonymAllowed = IsAnonymAllowed,
        IsLinkAllowed = IsLinkAllowed,
        IsShareAllowed = IsShareAllowed,
        IsDocSendAsAttachmentAllowed = IsDocSendAsAttachmentAllowed,
        IsDocSendAsPdfAllowed = IsDocSendAsPdfAllowed
      };
    }
  }
}
