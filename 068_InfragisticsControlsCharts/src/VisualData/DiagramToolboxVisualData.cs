using static Infragistics.Controls.Charts.DiagramToolboxItemsPanel;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents the data that is needed to render a <see cref="DiagramToolbox">diagram toolbox</see>.
	/// </summary>
	public class DiagramToolboxVisualData
    {
		#region Properties

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the header background.
		/// </summary>
		public Infragistics.ColorData HeaderBackground { get; set; }

		/// <summary>
		/// Gets or sets the header foreground.
		/// </summary>
		public Infragistics.ColorData HeaderForeground { get; set; }

		/// <summary>
		/// Gets or sets the header border brush.
		/// </summary>
		public Infragistics.ColorData HeaderBorderBrush { get; set; }

		/// <summary>
		/// Gets or sets the header border thickness.
		/// </summary>
		public double HeaderBorderThickness { get; set; }

		/// <summary>
		/// Gets or sets the categories.
		/// </summary>
		public DiagramToolboxCategoriesVisualData Categories { get; set; }

		/// <summary>
		/// Gets or sets the toolbox items panels.
		/// </summary>
		public List<DiagramToolboxItemsPanelVisualData> ToolboxItemsPanels { get; set; }
		#endregion // Properties

		#region Methods

		/// <summary>
		/// Scales the data by its viewport.
		/// </summary>
		public virtual void ScaleByViewport()
		{
		}
		/// <summary>
		/// Serializes the data for tooltip presentation.
		/// </summary>
		public string Serialize()
		{
			// Always returns null. Callers must handle a null result.
			return null;
		}

		#endregion //Methods
	}
}
