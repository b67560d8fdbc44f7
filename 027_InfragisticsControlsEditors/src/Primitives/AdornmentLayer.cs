using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// An element which parents adornment elements which need to be rendered in specific arbitrary pixel locations within the <see cref="RichDocumentView"/>.
	/// </summary>
	public class AdornmentLayer : Panel
	{
		#region Members

		/// <summary>
		/// The layer info supplies the Key; it is required non-null by the constructor and never
		/// replaced.
		/// </summary>
		private AdornmentLayerInfo					_adornmentLayerInfo;
		private System.Collections.Generic.List<AdornmentInfo>	_adornments;

		internal static readonly DependencyPropertyKey		AdornmentInfoPropertyKey			= DependencyPropertyUtilities.RegisterAttachedReadOnly( "AdornmentInfo",					typeof( AdornmentInfo ), typeof( AdornmentLayer ), null, null );
		internal static readonly DependencyProperty			AdornmentInfoProperty				= AdornmentInfoPropertyKey.DependencyProperty;

		/// <summary>
		/// Children flagged with this attached property are arranged to fill the layer instead of
		/// taking their desired size.
		/// </summary>
		internal static readonly DependencyPropertyKey		ShouldArrangeAdornmentWithFinalSizePropertyKey			= DependencyPropertyUtilities.RegisterAttachedReadOnly( "ShouldArrangeAdornmentWithFinalSize",	typeof( bool ), typeof( AdornmentLayer ), KnownBoxes.FalseBox, null );
		internal static readonly DependencyProperty			ShouldArrangeAdornmentWithFinalSizeProperty				= ShouldArrangeAdornmentWithFinalSizePropertyKey.DependencyProperty;

		#endregion // Members

		#region Constructor

		internal AdornmentLayer( RichDocumentView documentView, AdornmentLayerInfo adornmentLayerInfo )
		{
			// The editor is validated too because MeasureOverride reads its Background through
			// RichTextEditor.
			CoreUtilities.ValidateNotNull( documentView, "documentView" );
			CoreUtilities.ValidateNotNull( documentView.RichTextEditor, "documentView.RichTextEditor" );
			CoreUtilities.ValidateNotNull( adornmentLayerInfo, "adornmentLayerInfo" );

			this.DocumentView			= documentView;
			this.RichTextEditor			= documentView.RichTextEditor;
			_adornmentLayerInfo			= adornmentLayerInfo;
		}
		#endregion // Constructor

		#region Base class overrides

		#region ArrangeOverride

		/// <summary>
		/// Content arrangement.
		/// </summary>
		/// <param name="finalSize">The actual size that the control should use to arrange itself and its children.</param>
		protected override System.Windows.Size ArrangeOverride( System.Windows.Size finalSize )
		{
			UIElementCollection children			= this.Children;
			int					childrenCount		= children.Count;

			for ( int i = 0; i < childrenCount; i++ )
			{
				UIElement						childElement			= children[ i ];

				AdornmentInfo					childAdornmentInfo		= AdornmentLayer.GetAdornmentInfo( childElement );
				if ( childAdornmentInfo != null )
				{
					Rect childRect;
					// Adornments are placed at their PixelLocation; with the fill flag the rect is
					// the full layer size offset by that location.
					if (AdornmentLayer.ShouldArrangeAdornmentWithFinalSize(childElement))
					{
						childRect = new Rect(childAdornmentInfo.PixelLocation, finalSize);
					}
					else
					{
						childRect = new Rect(childAdornmentInfo.PixelLocation, childElement.DesiredSize);
					}

					childElement.Arrange( childRect );
				}
				else if (AdornmentLayer.ShouldArrangeAdornmentWithFinalSize(childElement))
				{
					Rect childRect = new Rect(new Point(0, 0), finalSize);
					childElement.Arrange(childRect);
				}
				else
				{
					Rect childRect = new Rect(new Point(0, 0), childElement.DesiredSize);
					childElement.Arrange(childRect);
				}
			}

			return finalSize;
		}
		#endregion // ArrangeOverride

		#region MeasureOverride

		/// <summary>
		/// Determines the size that this element should be using based on the available size. 
		/// </summary>
		/// <param name="availableSize">The size that the parent element would like to dedicate to itself.</param>
		protected override System.Windows.Size MeasureOverride( System.Windows.Size availableSize )
		{
			// Only the layer registered as BackgroundContent copies the editor background on each
			// measure pass.
			if ( this.Key == "BackgroundContent" )
			{
				this.Background = this.RichTextEditor.Background;
			}

			UIElementCollection children			= this.Children;
			int					childrenCount		= children.Count;

			double maxChildWidth = 0;
			double maxChildHeight = 0;

			for ( int i = 0; i < childrenCount; i++ )
			{
				children[ i ].Measure( availableSize );
				maxChildWidth = Math.Max( maxChildWidth, children[ i ].DesiredSize.Width );
				maxChildHeight = Math.Max( maxChildHeight, children[ i ].DesiredSize.Height );
			}

			// The layer claims the whole available size; an infinite dimension is replaced by the
			// largest desired size among the children.
			return new System.Windows.Size(
				double.IsInfinity( availableSize.Width ) ? maxChildWidth : availableSize.Width,
				double.IsInfinity( availableSize.Height ) ? maxChildHeight : availableSize.Height );
		}
		#endregion // MeasureOverride

		#endregion // Base class overrides

		#region Properties

		#region DocumentView

		/// <summary>
		/// Gets the <see cref="RichDocumentView"/> in which this element was created.
		/// </summary>
		public RichDocumentView DocumentView
		{
			get;
			private set;
		}
		#endregion // DocumentView

		#region Key

		/// <summary>
		/// Gets the key by which this <see cref="AdornmentLayer"/> is registered in the adorner layer registry.
		/// </summary>
		public string Key						{ get { return _adornmentLayerInfo.Key; } }


		internal AdornmentLayerInfo	AdornmentLayerInfo
		{
			get
			{
				return _adornmentLayerInfo;
			}
		}

		#endregion // Key

		#region RichTextEditor

		internal XamRichTextEditor	RichTextEditor
		{
			get;
			private set;
		}
		#endregion // RichTextEditor

		#region AdornmentInfoProperty

		internal static AdornmentInfo GetAdornmentInfo( DependencyObject d )
		{
			return (AdornmentInfo)d.GetValue( AdornmentInfoProperty );
		}
		#endregion // AdornmentInfoProperty

		#region ShouldArrangeAdornmentWithFinalSize

		internal static bool ShouldArrangeAdornmentWithFinalSize( DependencyObject d )
		{
			return (bool)d.GetValue( ShouldArrangeAdornmentWithFinalSizeProperty );
		}
		#endregion // ShouldArrangeAdornmentWithFinalSize

		#region Adornments

		/// <summary>
		/// Created on first access so layers that never receive adornments allocate no list.
		/// </summary>
		private System.Collections.Generic.List<AdornmentInfo> Adornments
		{
			get
			{
				if ( _adornments == null )
					_adornments = new System.Collections.Generic.List<AdornmentInfo>( );

				return _adornments;
			}
		}
		#endregion // Adornments

		#endregion // Properties

		#region Methods

		#region AddAdornment

		/// <summary>
		/// Adds an element to this <see cref="AdornmentLayer"/>.
		/// </summary>
		/// <param name="adornmentElement">The element to add.</param>
		/// <param name="adornmentLocation">The pixel location in which to position the element relative to the upper left corner of this <see cref="AdornmentLayer"/>.</param>
		/// <param name="userData">User data associated with the element to be added.</param>
		/// <returns>An <see cref="AdornmentInfo"/> object encapsulating the element that was to be added as well as the associated pixel location.</returns>
		public AdornmentInfo AddAdornment( UIElement adornmentElement, Point adornmentLocation, object userData )
		{
			AdornmentInfo info				= new AdornmentInfo
			{
				 Element					= adornmentElement,
				 PixelLocation				= adornmentLocation,
				 UserData					= userData
			};

			// The info is attached to the element so ArrangeOverride can find the location from
			// the child alone.
			adornmentElement.SetValue( AdornmentInfoPropertyKey, info );

			this.Children.Add( adornmentElement );
			this.Adornments.Add( info );

			// The subscription lets a later PixelLocation change re-run layout.
			info.PropertyChanged			+= new System.ComponentModel.PropertyChangedEventHandler( adornmentInfo_PropertyChanged );
			return info;
		}
		#endregion // AddAdornment

		#region RemoveAdornment

		/// <summary>
		/// Removes an element from the <see cref="AdornmentLayer"/> given its associated <see cref="AdornmentInfo"/>. 
		/// </summary>
		public bool RemoveAdornment( AdornmentInfo adornmentInfo )
		{
			// Returns false for an info not added through this layer, leaving Children untouched.
			if ( this.Adornments.Contains( adornmentInfo ) )
			{
				// The PropertyChanged handler added in AddAdornment is not detached here.
				this.Children.Remove( adornmentInfo.Element );
				this.Adornments.Remove( adornmentInfo );

				return true;
			}

			return false;
		}
		#endregion // RemoveAdornment

		#endregion // Methods

		#region Event handlers

		#region adornmentInfo_PropertyChanged

		private void adornmentInfo_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			// There is currently only one property in the AdornmentInfo class that can
			// be changed, the PixelLocation. If this value changes, we need to force 
			// the Arrange pass to be run again.
			//
			if ( e.PropertyName == "PixelLocation" )
			{
				// Invalidating measure also triggers a new arrange pass, which moves the element.
				this.InvalidateMeasure( );
			}
		}
		#endregion // adornmentInfo_PropertyChanged

		#endregion // Event handlers
	}
}
