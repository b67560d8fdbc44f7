namespace cyroRel.WF.Abstractions.Config
{
  /// <summary>
  /// The default "en" is one of Cultures.Supported.
  /// </summary>
  public class DefaultLanguageConfig
  {
    /// <summary>
    /// Default/System language used to render wf principals e.g. comments
    /// </summary>
    public string Principals { get; set; } = "en";
  }
}
