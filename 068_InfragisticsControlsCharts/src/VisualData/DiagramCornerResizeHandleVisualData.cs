/*
 * Handle snapshot for corner resizing; adds nothing to DiagramHandleVisualData.
 */
namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramCornerResizeHandleVisualData : DiagramHandleVisualData
	{
	}
}
