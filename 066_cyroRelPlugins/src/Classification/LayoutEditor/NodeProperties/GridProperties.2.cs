/*
 * Node properties for a grid node, adding an editable list of column names to the shared node
 * properties.
 */
using Infragistics.Controls.Charts;
using System.Collections.Generic;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties
{
    class GridProperties : NodeProperties
    {
        /// <summary>
        /// These attributes give the column list its group, label and help text wherever the
        /// properties are shown.
        /// </summary>
        [System.ComponentModel.Category("Grid properties")]
        [System.ComponentModel.DisplayName("Columns")]
        [System.ComponentModel.Description("List of columns.")]
        [System.ComponentModel.DefaultValue("")]
        public List<string> Columns { get; set; }
        /// <summary>
        /// Only passes the node to the base class; Columns stays null until it is set.
        /// </summary>
        public GridProperties(DiagramNode node)
            : base(node)
        {

        }
    }

}
