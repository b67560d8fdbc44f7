/*
 * Displays the caret and shows whether typing inserts or overwrites text. A tracker watches the
 * editor's TextUpdateMode and calls UpdateCaretModeStates on each change. OnApplyTemplate runs the
 * same update so the template starts in the correct state. The presenter is made non-focusable so
 * it does not take keyboard focus.
 */
using System.Xaml.Schema;
using Infragistics.Windows.Internal;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using System.Windows.Shapes;
using System.Windows;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// Presenter for the <see cref="XamRichTextEditor"/> <see cref="Caret"/> or text insertion point.
    /// </summary>
    [TemplatePart(Name= BackgroundRectName, Type= typeof(Rectangle))]
    public class RichTextCaretPresenter : ContentControl
    {
        #region Constructor

        static RichTextCaretPresenter()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RichTextCaretPresenter), new FrameworkPropertyMetadata(typeof(RichTextCaretPresenter)));
			UIElement.FocusableProperty.OverrideMetadata( typeof(RichTextCaretPresenter), new FrameworkPropertyMetadata(false) );
        }

		/// <summary>
		/// Throws if caret is null. The tracker is bound to the caret's editor, so mode changes on
		/// that editor drive this presenter's states.
		/// </summary>
		internal RichTextCaretPresenter(Caret caret)
		{
			CoreUtilities.ValidateNotNull(caret, "caret");

			this.Caret = caret;

			_textUpdateModeTracker = new PropertyValueTracker(
				this.Caret.RichTextEditor,
				DependencyPropertyUtilities.GetName(XamRichTextEditor.TextUpdateModeProperty),
				this.UpdateCaretModeStates);
		}

		#endregion //Constructor

		#region Base class overrides

		/// <summary>
		/// Invoked when the template has been applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.UpdateCaretModeStates();
		}

		#endregion //Base class overrides

		#region Properties

		#region Public

		#region Caret

		/// <summary>
		/// Returns the caret represented by this presenter.
		/// </summary>
		public Caret Caret
		{
			get;
			private set;
		}

		#endregion //Caret

        

		#endregion //Public

		#endregion //Properties

		#region Methods

		#region Private

		#region UpdateCaretModeStates

		/// <summary>
		/// Modes other than Insert and Overwrite leave the current state unchanged. Passing false
		/// to GoToState switches without playing transitions.
		/// </summary>
		private void UpdateCaretModeStates()
		{
			switch (this.Caret.RichTextEditor.TextUpdateMode)
			{
				case RichDocumentViewTextUpdateMode.Insert:
					VisualStateManager.GoToState(this, "InsertMode", false);
					break;

				case RichDocumentViewTextUpdateMode.Overwrite:
					VisualStateManager.GoToState(this, "OverwriteMode", false);
					break;
			}
		}

		#endregion //UpdateCaretModeStates

		#endregion //Private

		#endregion //Methods

		#region Member Variables

		/// <summary>
		/// Name of the Rectangle part declared in this class's TemplatePart attribute.
		/// </summary>
		private const string BackgroundRectName = "BackgroundRect";
		/// <summary>
		/// Holds the tracker created in the constructor for the presenter's lifetime.
		/// </summary>
		private Infragistics.Windows.Internal.PropertyValueTracker _textUpdateModeTracker;
		#endregion //Member Variables

	}
}
