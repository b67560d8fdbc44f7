/*
 * Holds a node's resize flag and the position and size it had before resizing.
 */
using System.Windows;

namespace Infragistics.Controls.Charts.DraggingControllers
{
    internal class DiagramNodeResizingInfo
    {
        #region Properties
        public bool IsResized { get; set; }
        public Point OldPosition { get; set; }
        public Size OldSize { get; set; }
        #endregion
    }
}
