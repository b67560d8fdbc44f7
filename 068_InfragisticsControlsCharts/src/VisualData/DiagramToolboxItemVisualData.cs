namespace Infragistics.Controls.Charts.VisualData
{
	/// <summary>
	/// Represents the data that is needed to render an item in the <see cref="DiagramToolbox">diagram toolbox.</see>
	/// </summary>
	public class DiagramToolboxItemVisualData
    {
		#region Properties

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the foreground color.
		/// </summary>
		public string Foreground { get; set; }

		/// <summary>
		/// Gets or sets the item.
		/// </summary>
		public DiagramItemVisualData Item { get; set; }

		/// <summary>
		/// Gets or sets the type of the item.
		/// </summary>
		public DiagramItemType ItemType { get; set; }
		#endregion // Properties
	}
}
