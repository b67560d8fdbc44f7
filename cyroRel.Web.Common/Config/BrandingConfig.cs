namespace cyroRel.Web.Common.Config
{
  /// <summary>The "Branding" section (008, 031, 043).</summary>
  public class BrandingConfig
  {
    public BrandingTopBarConfig Topbar { get; set; } = new BrandingTopBarConfig();

    public class BrandingTopBarConfig
    {
      /// <summary>Logo in the top bar; the stock value is relative so a host base name can be put in front.</summary>
      public string Image { get; set; } = "images/logo.png";
    }
  }
}
