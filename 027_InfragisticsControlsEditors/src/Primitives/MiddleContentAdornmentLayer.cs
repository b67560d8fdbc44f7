/*
 * Content layer for the middle plane. Besides choosing its layout provider, the Middle value makes
 * the base ArrangeOverride update caret and selection offsets and raise the view's layout-changed
 * event after each arrange.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class MiddleContentAdornmentLayer : ContentAdornmentLayerBase
	{
		#region Constructor

		internal MiddleContentAdornmentLayer( RichDocumentView documentView, AdornmentLayerInfo adornmentLayerInfo )
			: base( documentView, adornmentLayerInfo )
		{
		}
		#endregion // Constructor

		#region LayoutPlane

		internal override LayoutPlane LayoutPlane
		{
			get
			{
				return LayoutPlane.Middle;
			}
		}
		#endregion // LayoutPlane

		
	}
}
