using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Config
{
  /// <summary>
  /// Derives from List so the section binds as a plain array of events.
  /// </summary>
  public class WebEventsConfig : List<WebEventConfig>
  {
  }

  public class WebEventConfig
  {
    public string Event { get; set; }
    public Uri Url { get; set; }
    public string Method { get; set; } = "post";

    /// <summary>
    /// Exceptions in any of the event handlers will halt the whole chain
    /// by default; Note: Only supported for WorkflowChangeEvents
    /// </summary>
    public bool HaltOnError { get; set; } = true;
  }
}
