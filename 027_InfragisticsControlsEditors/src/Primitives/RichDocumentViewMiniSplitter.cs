/*
 * Provides a small control whose template thumb starts splitting the document view. When the
 * thumb's drag begins, it hands the drag to the editor's layout panel, which then attaches its own
 * delta and completion handlers through the Thumb property. The document view and editor are
 * located lazily from the visual tree and cached once found. Only the "Horizontal" visual state is
 * ever applied.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// Small splitter used to start splitting the document view.
    /// </summary>
    [TemplatePart(Name = ThumbName, Type = typeof(Thumb))]
    public class RichDocumentViewMiniSplitter : Control
    {
        #region Constructor

        static RichDocumentViewMiniSplitter()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RichDocumentViewMiniSplitter), new FrameworkPropertyMetadata(typeof(RichDocumentViewMiniSplitter)));
        }

        /// <summary>
        /// Create a new <see cref="RichDocumentViewMiniSplitter"/>
        /// </summary>
		public RichDocumentViewMiniSplitter()
        {            
        }       

        #endregion //Constructor       

		#region Base class overrides

		#region OnApplyTemplate

		/// <summary>
		/// Invoked after the template has been applied to this element.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// If the template has no Thumb named ThumbName, no drag handler is attached and this
			// splitter never starts a split.
			base.OnApplyTemplate();

			// Hook up thumb.
			_thumb = this.GetTemplateChild(ThumbName) as Thumb;

			if (_thumb != null)
			{
				_thumb.DragStarted += this.OnThumbDragStarted;
			}

			// Make sure we have a valid visual state.
			this.EnsureVisualStates();
		}                

		#endregion //OnApplyTemplate

        #endregion //Base class overrides

        #region Properties

		#region Internal

		#region Thumb

		/// <summary>
		/// Exposed so the layout panel can subscribe to and later unsubscribe from the thumb's
		/// DragDelta and DragCompleted events.
		/// </summary>
		internal Thumb Thumb
		{
			get
			{
				return _thumb;
			}
		} 

		#endregion //Thumb	

		#endregion //Internal

        #region Private

		#region DocumentView

		/// <summary>
		/// Cached only once the lookup returns non-null, so a failed lookup is retried on the next
		/// access.
		/// </summary>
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
    
		#region LayoutPanel

		private RichDocumentViewLayoutPanel LayoutPanel
		{
			get
			{
				return this.RichTextEditor.RichDocumentViewLayoutPanel;
			}
		} 

		#endregion //LayoutPanel	
    
		#region RichTextEditor

		/// <summary>
		/// Depends on DocumentView. When reached from OnThumbDragStarted, any exception from a
		/// missing view is caught there.
		/// </summary>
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

        #region Methods

        #region Private

		#region EnsureVisualStates

		/// <summary>
		/// The layout panel only has a horizontal splitter, so this is the only state set.
		/// </summary>
		private void EnsureVisualStates()
		{
			VisualStateManager.GoToState(this, "Horizontal", false);
		}

		#endregion //EnsureVisualStates

		#region OnThumbDragStarted

		/// <summary>
		/// Any exception while starting the split is swallowed, so the drag proceeds without a
		/// split rather than propagating the error.
		/// </summary>
		private void OnThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
		{
			try
			{
				// Notify the document view layout panel of our thumb action.
                this.LayoutPanel.OnMiniSplitterDragStarted(this, e);
			}
			catch
			{
			}
		} 

		#endregion //OnThumbDragStarted	
            
        #endregion //Private

        #endregion //Methods

        #region Member Variables

        /// <summary>
        /// Must match the TemplatePart attribute and the part name in the control template.
        /// </summary>
        private const string ThumbName = "Thumb";

		private Thumb _thumb;

        private RichDocumentView _documentView;
        private XamRichTextEditor _richTextEditor;
    
        #endregion //Member Variables
    }
}
