/*
 * List of item snapshots; it can hold node and connection subtypes together.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramItemsVisualData : List<DiagramItemVisualData>
	{
	}
}
