/*
 * Options pane state: bounds, which edit commands are enabled, and the selected node's or
 * connection's settings, all held as strings. The three color properties turn null or empty input
 * into "transparent"; the other strings are stored exactly as given.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts.VisualData
{
	public class DiagramOptionsPaneVisualData
	{
		#region Private Members

		/// <summary>
		/// Backing fields for the three color properties. They stay null until their setter runs,
		/// so the getters can still return null.
		/// </summary>
		private string itemFill;
		private string stroke;
		private string itemTextColor;

		#endregion // Private Members

		#region Properties

		public double Width { get; set; }

		public double Height { get; set; }

		public double X { get; set; }

		public double Y { get; set; }

		public bool IsCutEnabled { get; set; }

		public bool IsCopyEnabled { get; set; }

		public bool IsPasteEnabled { get; set; }

		public bool IsDeleteEnabled { get; set; }



		/// <summary>
		/// Numbers are kept as text, so whoever reads or writes these must do any parsing and
		/// formatting.
		/// </summary>
		public string NodeWidth { get; set; }

		public string NodeHeight { get; set; }

		public string NodeX { get; set; }

		public string NodeY { get; set; }

		public string ConnectionStartX { get; set; }

		public string ConnectionStartY { get; set; }

		public string ConnectionEndX { get; set; }

		public string ConnectionEndY { get; set; }

		public string ConnectionStartCapType { get; set; }

		public string ConnectionStartCapSize { get; set; }

		public string ConnectionEndCapType { get; set; }

		public string ConnectionEndCapSize { get; set; }

		public string ItemFill
		{
			get { return this.itemFill; }
			set
			{
				this.itemFill = string.IsNullOrEmpty(value) ? "transparent" : value;
			}
		}

		public string ItemOpacity { get; set; }

		public string ItemStroke
		{
			get { return this.stroke; }
			set
			{
				this.stroke = string.IsNullOrEmpty(value) ? "transparent" : value;
			}
		}

		public string ItemStrokeThickness { get; set; }

		public string ItemDashType { get; set; }

		public string ItemText { get; set; }

		public string ItemFontFamily { get; set; }

		public string ItemFontSize { get; set; }

		public string ItemTextColor
		{
			get { return this.itemTextColor; }
			set
			{
				this.itemTextColor = string.IsNullOrEmpty(value) ? "transparent" : value;
			}
		}

		public bool? IsTextBold { get; set; }

		public bool? IsTextItalic { get; set; }

		public bool? IsConnectionStraight { get; set; }

		public bool IsVisible { get; set; }

		#endregion //Properties
	}
}
