/*
 * Group state: the shared visibility layers tagged with its RibbonGroupType.
 */
using cyroRel.SharedRibbon;

namespace cyroRel.Standalone
{
  public class RibbonGroup : RibbonElementState
  {
    public RibbonGroup(bool visible, bool? visibleSystem) : base(visible, visibleSystem) { }
    public RibbonGroupType Type { get; set; }
  }
}
