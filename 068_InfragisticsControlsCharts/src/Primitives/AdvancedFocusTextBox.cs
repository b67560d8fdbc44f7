/*
 * Multi-line, wrapping text box that looks like a plain TextBox and edits text inside an enclosing
 * DiagramItem. On keyboard focus it either selects all text or puts the caret at the end, as
 * FocusBehavior says. A class-level KeyDown handler ends the item's edit when Enter is pressed
 * without Shift and the item's diagram uses EnterKeyBehavior.Confirm. Otherwise Enter is left
 * unhandled for the text box itself, which accepts returns.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Controls.Charts.Primitives
{
	public class AdvancedFocusTextBox : TextBox
	{
		#region Private Members

		private DiagramItem item; //cached item

		#endregion // Private Members

		#region Initialization

		static AdvancedFocusTextBox()
		{
			AdvancedFocusTextBox.FocusBehaviorProperty = DependencyProperty.Register("FocusBehavior",
				typeof(TextBoxFocusBehavior), typeof(AdvancedFocusTextBox), new FrameworkPropertyMetadata(TextBoxFocusBehavior.SelectAllText));

			// Reuses the TextBox default style, so this type needs no style of its own.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AdvancedFocusTextBox), new FrameworkPropertyMetadata(typeof(TextBox)));

			TextBoxBase.AcceptsReturnProperty.OverrideMetadata(typeof(AdvancedFocusTextBox), new FrameworkPropertyMetadata(true));
			TextBoxBase.AcceptsTabProperty.OverrideMetadata(typeof(AdvancedFocusTextBox), new FrameworkPropertyMetadata(true));

			TextBox.TextWrappingProperty.OverrideMetadata(typeof(AdvancedFocusTextBox), new FrameworkPropertyMetadata(TextWrapping.Wrap));

			EventManager.RegisterClassHandler(typeof(AdvancedFocusTextBox), UIElement.KeyDownEvent, new KeyEventHandler(OnKeyDown));
		}

		#endregion Initialization

		#region Public Properties

		public static readonly DependencyProperty FocusBehaviorProperty;

		public TextBoxFocusBehavior FocusBehavior
		{
			get { return (TextBoxFocusBehavior)GetValue(FocusBehaviorProperty); }
			set { SetValue(FocusBehaviorProperty, value); }
		}

		#endregion // Public Properties

		#region Private Properties		

		private DiagramItem Item
		{
			get
			{
				if (this.item == null)
				{
					// The ancestor is cached only once found; while none exists, each read
					// searches again.
					this.item = Windows.Utilities.GetAncestorFromType(this, typeof(DiagramItem), true) as DiagramItem;
				}

				return this.item;
			}
		}

		#endregion // Private Properties

		#region Overrides

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			// Any other FocusBehavior value leaves the selection as it is.
			switch (this.FocusBehavior)
			{
				case TextBoxFocusBehavior.SelectAllText:
					this.SelectAll();
					break;
				case TextBoxFocusBehavior.CaretAtEnd:
					this.CaretIndex = this.Text.Length;
					break;
			}

			base.OnGotKeyboardFocus(e);
		}

		#endregion // Overrides

		#region Event Handlers

		private static void OnKeyDown(Object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				AdvancedFocusTextBox s = (AdvancedFocusTextBox)sender;

				// Holding either Shift key turns Confirm off for this press, so Enter goes on
				// unhandled.
				if (s.Item != null && s.Item.Diagram != null && s.Item.Diagram.EnterKeyBehavior == EnterKeyBehavior.Confirm && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
				{
					e.Handled = true;
					s.Item.EndEdit();
				}
			}
		}

		#endregion // Event Handlers
	}
}
