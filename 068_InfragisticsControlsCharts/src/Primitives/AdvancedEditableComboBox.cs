/*
 * Editable combo box that explicitly pushes its typed text to the Text binding source when Enter
 * is released or the inner text box loses focus. The text-changed handler remembers the last text
 * the binding held without error, and a push that fails validation writes that text back. All of
 * this reads the cached binding expression for ComboBox.Text, so nothing happens while Text is
 * unbound.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Infragistics.Controls.Charts.Primitives
{
	public class AdvancedEditableComboBox : ComboBox
	{
		#region Private members

		private TextBox _editableTextBox;
		private BindingExpression _textBindingExpression;
		private object _lastValidValue;

		#endregion // Private members

		#region Constructor

		public AdvancedEditableComboBox()
		{
			this.IsTextSearchEnabled = false;

			// AdvancedEditableComboBox is always editable
			this.IsEditable = true;
		}

		#endregion // Constructor

		#region Protected properties

		protected TextBox EditableTextBox
		{
			get
			{
				if (_editableTextBox == null)
				{
					// Cached once found; a null result is not cached, so the lookup repeats until
					// the template supplies the part.
					_editableTextBox = this.GetTemplateChild("PART_EditableTextBox") as TextBox;
				}

				return _editableTextBox;
			}
		}

		private BindingExpression TextBindingExpression
		{
			get
			{
				if (_textBindingExpression == null)
				{
					// A null result while Text has no binding is not cached, so a binding added
					// later is still picked up.
					_textBindingExpression = this.GetBindingExpression(ComboBox.TextProperty);
				}
				return _textBindingExpression;
			}
		}

		#endregion // Protected properties

		#region Overrides

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.EditableTextBox.TextChanged += new TextChangedEventHandler(EditableTextBoxTextChanged);
			this.EditableTextBox.LostFocus += new RoutedEventHandler(EditableTextBoxLostFocus);
		}

		#endregion // Overrides

		#region Event Handlers

		private void EditableTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			this.UpdateDataSource();
		}

		private void EditableTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			// A value is recorded only while the binding has no error and no unpushed edit. This makes
			// it the fallback that UpdateDataSource restores.
			if (this.TextBindingExpression != null && this.TextBindingExpression.ValidationError == null && this.TextBindingExpression.HasError == false && this.TextBindingExpression.IsDirty == false)
				_lastValidValue = this.GetValue(ComboBox.TextProperty);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			// Enter commits the typed text without waiting for focus to leave.
			if (e.Key == Key.Enter || e.Key == Key.Enter)
				this.UpdateDataSource();
		}

		#endregion // Event Handlers

		#region Private methods

		private void UpdateDataSource()
		{
			if (this.TextBindingExpression != null)
			{
				this.TextBindingExpression.UpdateSource();

				// Records the value as valid only when validation has passed.
				if (this.TextBindingExpression.ValidationError == null && this.TextBindingExpression.HasError == false)
				{
					_lastValidValue = this.GetValue(ComboBox.TextProperty);
				}
				else if (_lastValidValue != null && this.EditableTextBox.Text != (_lastValidValue as String))
				{
					this.SetValue(ComboBox.TextProperty, _lastValidValue);
					this.EditableTextBox.CaretIndex = this.EditableTextBox.Text.Length;
				}
			}
		}

		#endregion // Private methods
	}
}
