/*
 * Holds the property-grid settings for a grid node: the column names, which are changed with the
 * column editor and applied as list-view columns.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using Infragistics.Controls.Charts;

  internal class GridProperties : NodeProperties
  {
    [CategoryAttribute("Grid properties")]
    [DisplayNameAttribute("Columns")]
    [DescriptionAttribute("List of columns.")]
    [DefaultValueAttribute("")]
    public List<string> Columns { get; set; }

    public GridProperties(DiagramNode node) : base(node)
    {
    }
  }
}
