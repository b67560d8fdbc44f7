/*
 * Content layer for the background plane: it takes all measuring, arranging and child hosting from
 * ContentAdornmentLayerBase and only reports LayoutPlane.Background, which selects its layout
 * provider.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class BackgroundContentAdornmentLayer : ContentAdornmentLayerBase
	{
		internal BackgroundContentAdornmentLayer( RichDocumentView documentView, AdornmentLayerInfo adornmentLayerInfo )
			: base( documentView, adornmentLayerInfo )
		{
		}

		internal override LayoutPlane LayoutPlane
		{
			get
			{
				return LayoutPlane.Background;
			}
		}
	}
}
