/*
 * Handle snapshot for connection drawing; adds nothing to DiagramHandleVisualData.
 */
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramConnectionDrawingHandleVisualData : DiagramHandleVisualData
	{

	}
}
