/*
 * Hosts the content-element visuals of one layout block in a WPF panel and keeps a border surface
 * as the last visual child. Measuring and arranging are handed to the LayoutProvider that
 * Initialize supplies, so Initialize must run before layout. Children arrive through the explicit
 * IContentElementHost methods and live in a private VisualCollection rather than in
 * Panel.Children.
 */
using System;
using Infragistics.Documents.RichText;
using System.Windows;
using Infragistics.Controls.Editors;
using System.Windows.Media;
using System.Collections.Generic;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class ContentElementClippingHost : System.Windows.Controls.Panel, IContentElementHost
	{
		#region Variables

		private bool _isInitialized;
		/// <summary>
		/// Created with this panel as its owner; the visual-tree overrides below expose these
		/// entries instead of Panel.Children.
		/// </summary>
		private VisualCollection _childVisuals;
		/// <summary>
		/// Sits after every content visual in the child order, so WPF draws it on top of them.
		/// </summary>
		private BorderRenderingSurface _borderRenderingSurface;

		#endregion Variables

		#region Constructor

		internal ContentElementClippingHost(ILayoutBlock layoutBlock)
		{
			CoreUtilities.ValidateNotNull(layoutBlock, "layoutBlock");

			this.LayoutBlock = layoutBlock;

			_childVisuals = new VisualCollection(this);
			_borderRenderingSurface = new BorderRenderingSurface(this);
 		}

		#endregion Constructor

		#region ArrangeOverride

		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
		{
			// Arrangement belongs entirely to the provider, which is null until Initialize has
			// run.
			return this.LayoutProvider.ArrangeContentElements(finalSize);
		}

		#endregion //ArrangeOverride

		#region GetVisualChild

		protected override Visual GetVisualChild(int index)
		{
			// Index Count is valid and maps to the border; with three content visuals, indices 0
			// to 2 return content and index 3 returns the border.
			if (index < 0 || index > _childVisuals.Count)
				throw new ArgumentOutOfRangeException();

			if (index == _childVisuals.Count)
			{
				return _borderRenderingSurface;
			}
			else
			{
				return _childVisuals[index]; 
			}
		}

		#endregion //GetVisualChild

		#region MeasureOverride

		protected override Size MeasureOverride(Size availableSize)
		{
			Size desiredSize = this.LayoutProvider.CreateAndMeasureContentElements(availableSize);

			// The border is redrawn on each measure pass so that it follows the new content size.
			_borderRenderingSurface.InvalidateVisual();

			// When the provider reports NaN for a dimension, GetNonNanSize resolves it using
			// availableSize, so neither the border nor the layout system receives a NaN size.
			desiredSize = RichTextEditorUtilities.GetNonNanSize(availableSize, desiredSize);
			// The border is measured with the same size the panel reports, after any NaN has been
			// resolved.
			_borderRenderingSurface.Measure(desiredSize);
			return desiredSize;
		}

		#endregion MeasureOverride

		#region VisualChildrenCount

		protected override int VisualChildrenCount
		{
			get
			{
				// The extra one counts the border surface.
				return _childVisuals.Count + 1;
			}
		}

		#endregion VisualChildrenCount

		#region Public Properties

		#region LayoutBlock

		internal ILayoutBlock LayoutBlock { get; private set; }

		#endregion LayoutBlock

		#region DocumentView

		private RichDocumentView DocumentView { get; set; }

		#endregion DocumentView

		#region LayoutProvider

		private LayoutProvider LayoutProvider { get; set; }

		#endregion LayoutProvider

		#endregion Public Properties

		#region Methods

		#region Public Methods

		#region Initialize

		/// <summary>
		/// Only the first call has any effect; later calls return early, even when they pass a
		/// different or null provider.
		/// </summary>
		internal void Initialize(LayoutProvider layoutProvider)
		{
			if (_isInitialized)
				return;

			CoreUtilities.ValidateNotNull(layoutProvider, "layoutProvider");

			this.LayoutProvider = layoutProvider;
			// The document view is read once, here, and is not refreshed later.
			this.DocumentView = layoutProvider.DocumentView;

			_isInitialized = true;
		} 

		#endregion Initialize
		#endregion Public Methods

		#region Explicit IContentElementHost Implementation

		#region AddChild

		void IContentElementHost.AddChild(DependencyObject child)
		{
			_childVisuals.Add( child as Visual );
		}

		#endregion AddChild

		#region InsertChild

		void IContentElementHost.InsertChild(int index, DependencyObject child)
		{
			// The index counts only content visuals, so the border surface stays last.
			_childVisuals.Insert( index, child as Visual );
		}

		#endregion InsertChild

		#region ClearContent

		void IContentElementHost.ClearChildren()
		{
			_childVisuals.Clear();
		}

		#endregion ClearContent

		#region RemoveChild

		void IContentElementHost.RemoveChild(DependencyObject child)
		{
			_childVisuals.Remove(child as Visual);
		}

		#endregion RemoveChild

		#region GetLineVisuals

		IEnumerable<Visual> IContentElementHost.GetLineVisuals()
		{
			foreach (Visual visual in _childVisuals)
				yield return visual;

			// Callers receive the content visuals first and the border surface last, in the same
			// order as the visual children.
			yield return _borderRenderingSurface;
		}

		#endregion GetLineVisuals

		#region IsRootContentElementHost

		bool IContentElementHost.IsRootContentElementHost
		{
			// Hosts of this type always report that they are not the root host.
			get { return false; }
		}

		#endregion IsRootContentElementHost

		#region LayoutPlane

		LayoutPlane IContentElementHost.LayoutPlane
		{
			get { return this.LayoutProvider.LayoutPlane; }
		}

		#endregion LayoutPlane

		#region LayoutProvider

		LayoutProvider IContentElementHost.LayoutProvider
		{
			get { return this.LayoutProvider; }
		}

		#endregion LayoutProvider

		#endregion Explicit IContentElementHost Implementation

		#endregion Methods
	}
}
