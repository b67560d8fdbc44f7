namespace cyroRel.Forms
{
  /// <summary>
  /// Describes how values of a custom format are displayed and edited.
  /// </summary>
  public class CustomFormatDefinition
  {
    /// <summary>
    /// Composite format string passed to String.Format; null means the value is shown with
    /// ToString().
    /// </summary>
    public string Mask { get; set; }

    public string Description { get; set; }

    public string EditMask { get; set; }

    public string CurrencySign { get; set; }
  }
}
