using System;
using System.Xaml.Schema;
using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class ImageContainer : Panel
	{
		/// <summary>
		/// Clipping keeps an image that is larger than the container from spilling into the lines
		/// above and below.
		/// </summary>
		internal ImageContainer(bool clipToBounds)
		{
			// ensure that we clip imager larger than our bounds
			// since we dopn't want them scrolling into the line above and
			// below us
			this.ClipToBounds = clipToBounds;
		}

		#region ArrangeOverride

		/// <summary>
		/// Returns the size that this element should use to finalize its layout
		/// </summary>
		/// <param name="finalSize"></param>
		/// <returns></returns>
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
		{
			foreach (UIElement child in this.Children)
				child.Arrange(new Rect(new Point(), child.DesiredSize));
			return base.ArrangeOverride(finalSize);
		}

		#endregion //ArrangeOverride	
    
		#region MeasureOverride
		
		/// <summary>
		/// Returns the size that should be used to layout this element
		/// </summary>
		/// <param name="availableSize"></param>
		/// <returns></returns>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
		{
			// No maximum size
			var baseAvailableSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

			foreach (UIElement child in this.Children)
				child.Measure(baseAvailableSize);

			// The base Panel returns a zero size here, so the container never asks for space based
			// on its children; its size comes from the parent.
			return base.MeasureOverride(availableSize);
		}

		#endregion //MeasureOverride	
	}
}
