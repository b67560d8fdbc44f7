/*
 * Property-grid object for a grid node. It exposes the column list under "Grid properties", which
 * EditColumns replaces and updateGridColumns turns into ListView columns.
 */
using Infragistics.Controls.Charts;
using System.Collections.Generic;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    class GridProperties : NodeProperties
    {
        [Category("Grid properties")]
        [DisplayName("Columns")]
        [Description("List of columns.")]
        [DefaultValue("")]
        public List<string> Columns { get; set; }

        public GridProperties(DiagramNode node)
            : base(node)
        {
        }
    }
}
