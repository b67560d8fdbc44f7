/*
 * Handle snapshot for side resizing; adds nothing to DiagramHandleVisualData.
 */
namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramSideResizeHandleVisualData : DiagramHandleVisualData
	{
	}
}
