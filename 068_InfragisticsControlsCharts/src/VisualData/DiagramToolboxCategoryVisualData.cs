namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents the data that is needed to render a category in the <see cref="DiagramToolbox">diagram toolbox.</see>.
	/// </summary>
	public class DiagramToolboxCategoryVisualData
    {
		#region Properties

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		public DiagramToolboxItemsVisualData Items { get; set; }

		#endregion // Properties
	}
}
