using System.Windows.Controls;

namespace Infragistics.Controls.Charts.Primitives
{
    /// <summary>
    /// The <see cref="DrawingPanel"/> provides a virtual space for drawing and placement
    /// of the various elements of an <see cref="XamDiagram"/>,
    /// such as shapes, connections and handles.
    /// </summary>
    public class DrawingPanel : Canvas
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPanel"/> class.
        /// </summary>
        public DrawingPanel()
        {

        }
    }
}
