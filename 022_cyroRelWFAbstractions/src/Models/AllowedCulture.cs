namespace cyroRel.WF.Abstractions.Models
{
  /// <summary>
  /// A culture allowed for the workflow host
  /// </summary>
  public class AllowedCulture
  {
    /// <summary>
    /// 2-Letter culture code
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Human readable, localized caption
    /// </summary>
    public string Caption { get; set; }
  }
}
