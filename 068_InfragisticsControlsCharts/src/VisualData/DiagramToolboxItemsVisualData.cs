using System.Collections.Generic;

namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents the items data that is needed to render items data in the <see cref="DiagramToolbox">diagram toolbox.</see>
	/// </summary>
	public class DiagramToolboxItemsVisualData : List<DiagramToolboxItemVisualData>
    {
    }
}
