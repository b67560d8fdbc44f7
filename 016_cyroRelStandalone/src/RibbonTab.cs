/*
 * Tab state: the shared visibility layers tagged with its RibbonTabType.
 */
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
  public class RibbonTab : RibbonElementState
  {
    public RibbonTab(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonTabType Type { get; set; }
  }
}
