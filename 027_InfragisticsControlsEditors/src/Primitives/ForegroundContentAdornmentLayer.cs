/*
 * Content layer for the foreground plane; all layout and child hosting come from
 * ContentAdornmentLayerBase, and the Foreground value returned below selects this layer's layout
 * provider from the document view.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class ForegroundContentAdornmentLayer : ContentAdornmentLayerBase
	{
		#region Constructor

		internal ForegroundContentAdornmentLayer( RichDocumentView documentView, AdornmentLayerInfo adornmentLayerInfo )
			: base( documentView, adornmentLayerInfo )
		{
		}
		#endregion // Constructor

		#region LayoutPlane

		internal override LayoutPlane LayoutPlane
		{
			get
			{
				return LayoutPlane.Foreground;
			}
		}
		#endregion // LayoutPlane
	}
}
