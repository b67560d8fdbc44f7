using Newtonsoft.Json;

namespace cyroRel.WF.Abstractions.Models
{
  /// <summary>
  /// A string that may be localized and / or annotated with a icon and a description
  /// </summary>
  public class WorkflowString
  {
    /// <summary>
    /// Optional icon identifier
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Icon {get;set;}

    /// <summary>
    /// The string content
    /// </summary>
    public string Caption {get;set;}

    /// <summary>
    /// An optional description that may describe the caption in a more detailed manner
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description {get;set;}
  }
}
