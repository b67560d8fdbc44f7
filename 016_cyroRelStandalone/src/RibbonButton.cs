/*
 * Button state: adds an Enabled value and a nullable system override that GetEnabled prefers, as
 * with visibility.
 */
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
  public class RibbonButton : RibbonElementState
  {
    public RibbonButton(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonButtonType Type { get; set; }
    public bool Enabled { get; set; }
    public bool? EnabledSystem { get; set; }
    public bool GetEnabled() => EnabledSystem ?? Enabled;
  }
}
