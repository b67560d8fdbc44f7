using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// Document view margin panel.
    /// </summary>
    public class RichDocumentViewMarginPanel : Panel
    {
		#region Member Variables

		private RichDocumentView _documentView;
		private XamRichTextEditor _richTextEditor;

		#endregion //Member Variables

		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="RichDocumentViewMarginPanel"/>
		/// </summary>
		public RichDocumentViewMarginPanel()
		{
		} 

		#endregion //Constructor

		#region Properties

		#region Public

		#region Location

		/// <summary>
		/// Identifies the <see cref="Location"/> dependency property
		/// </summary>
		public static readonly DependencyProperty LocationProperty = DependencyPropertyUtilities.Register("Location",
			typeof(RichDocumentViewMarginLocation), typeof(RichDocumentViewMarginPanel), 
			DependencyPropertyUtilities.CreateMetadata(RichDocumentViewMarginLocation.Left));

		/// <summary>
		/// Gets/sets specifying the location of the margin.
		/// </summary>
		/// <seealso cref="LocationProperty"/>
		public RichDocumentViewMarginLocation Location
		{
			get
			{
				return (RichDocumentViewMarginLocation)this.GetValue(LocationProperty);
			}
			set
			{
				this.SetValue(LocationProperty, value);
			}
		}

		#endregion //Location

		#endregion Public

		#region Private

		#region DocumentView

		private RichDocumentView DocumentView
		{
			get
			{
				if (_documentView == null)
					_documentView = RichTextEditorUtilities.GetDocumentViewForElement(this);

				return _documentView;
			}
		} 

		#endregion //DocumentView	
    
		#region Orientation

		private Orientation Orientation
		{
			get
			{
				switch (this.Location)
				{
					case RichDocumentViewMarginLocation.Left:
					case RichDocumentViewMarginLocation.Right:
						return Orientation.Vertical;

					case RichDocumentViewMarginLocation.Top:
					case RichDocumentViewMarginLocation.Bottom:
					default:
						return Orientation.Horizontal;
				}
			}
		}

		#endregion //Orientation	
    
		#region RichTextEditor

		private XamRichTextEditor RichTextEditor
		{
			get
			{
				if (_richTextEditor == null)
					_richTextEditor = this.DocumentView.RichTextEditor;

				return _richTextEditor;
			}
		}

		#endregion //RichTextEditor	

		#endregion //Private

		#endregion //Properties

		#region Base class overrides

		#region ArrangeOverride

		/// <summary>
		/// The size the panel will use to arrange its children.
		/// </summary>
		/// <param name="finalSize">Size that parent wants to use for the panel.</param>
		/// <returns>The panel's arranged size.</returns>
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
		{
			// Until the panel is inside a document view with an editor, layout passes the size
			// through unchanged.
			if (this.RichTextEditor == null)
				return finalSize;

			var marginElements = this.Children;

			// An empty panel takes the full final size when arranged, but measures as 0 x 0.
			if (marginElements.Count < 1)
				return finalSize;

			// Create a list that we can sort
			List<UIElement> sorted = new List<UIElement>();

			// Iterate over our children and add them to the sortable collection
			foreach (UIElement element in marginElements)
				sorted.Add(element);

			if (this.Orientation == Orientation.Vertical)
			{
				// Sort margins from left to right.
				if (this.Location == RichDocumentViewMarginLocation.Left)
					sorted.Sort(new MarginComparer(false));
				else
					sorted.Sort(new MarginComparer(true));

				double xPos = 0;

				// Iterate over our sorted collection for arranging
				foreach (UIElement marginElement in sorted)
				{
					// Use DesiredSize of the element to arrange child.
					marginElement.Arrange(
						new Rect(xPos, 0, marginElement.DesiredSize.Width, finalSize.Height));

					// Elements are stacked edge to edge at their desired widths; any space left
					// over in finalSize stays empty at the far end.
					xPos += marginElement.DesiredSize.Width;
				}
			}
			else if (this.Orientation == Orientation.Horizontal)
			{
				// Sort margins from top to bottom.
				if (this.Location == RichDocumentViewMarginLocation.Top)
					sorted.Sort(new MarginComparer(false));
				else
					sorted.Sort(new MarginComparer(true));

				double yPos = 0;

				// Iterate over our sorted collection for arranging
				foreach (UIElement marginElement in sorted)
				{
					// Use DesiredSize of the element to arrange child.
					marginElement.Arrange(
						new Rect(0, yPos, finalSize.Width, marginElement.DesiredSize.Height));
					yPos += marginElement.DesiredSize.Height;
				}
			}

			return finalSize;
		}

        #endregion //ArrangeOverride

        #region MeasureOverride

		/// <summary>
		/// The size the panel want to use to arrange its children.
		/// </summary>
		/// <param name="availableSize">Available size.</param>
		/// <returns>The size the panel want to use to arrange its children.</returns>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
		{
			if (this.RichTextEditor == null)
				return availableSize;

			var marginElements = this.Children;
			if (marginElements.Count < 1)
				return new Size();

			double resultWidth = 0;
			double resultHeight = 0;
			if (this.Orientation == Orientation.Vertical)
			{
				foreach (UIElement marginElement in marginElements)
				{
					// Every child is measured against the full available size, not the space left
					// after earlier siblings, so the total can exceed what was offered.
					marginElement.Measure(availableSize);

					resultWidth += marginElement.DesiredSize.Width;
					resultHeight = Math.Max(resultHeight, marginElement.DesiredSize.Height);
				}
			}
			else
			{
				foreach (UIElement marginElement in marginElements)
				{
					marginElement.Measure(availableSize);

					resultWidth = Math.Max(resultWidth, marginElement.DesiredSize.Width);
					resultHeight += marginElement.DesiredSize.Height;
				}
			}

			return new Size(resultWidth, resultHeight);
		}

        #endregion //MeasureOverride

        #endregion //Base class overrides

		#region Related Types

		/// <summary>
		/// Orders margin elements by the MarginPosition attached value.
		/// </summary>
		private class MarginComparer : IComparer<UIElement>
		{
			#region Member Variables

			private bool _ascending;

			#endregion Member Variables

			#region Constructor

			internal MarginComparer(bool ascending)
			{
				_ascending = ascending;
			} 

			#endregion Constructor

			#region IComparer<UIElement> Members

			int IComparer<UIElement>.Compare(UIElement x, UIElement y)
			{
				int xPosition = RichDocumentViewPresenter.GetMarginPosition(x);
				int yPosition = RichDocumentViewPresenter.GetMarginPosition(y);
				// The subtraction can overflow for extreme positions and give the wrong sign;
				// ordinary small positions compare correctly.
				if (_ascending)
					return xPosition - yPosition;
				else
					return yPosition - xPosition;
			}

			#endregion IComparer<UIElement> Members
		}

		#endregion //Related Types
	}
}
