using System.Collections.Generic;

namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents categories data that is needed to render the categories in the <see cref="DiagramToolbox">diagram toolbox.</see>
	/// </summary>
	public class DiagramToolboxCategoriesVisualData : List<DiagramToolboxCategoryVisualData>
    {
    }
}
