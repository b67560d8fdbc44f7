/*
 * Builds the WPF form column for a telephone-number extra attribute: a text box paired with a
 * button driven by a CallNumberButtonCommand. GetFactoryControl returns a CreateControl callback
 * that delegates to createFactoryControl, which configures a TelephoneBoxColumnFactory. Its
 * CreateControl wraps the base TextBox and the button in a two-column grid inside a Border.
 * numberTextBoxChanged runs once at creation and again on every text change. Each run recolors the
 * border, sets or clears the warning tooltip and refreshes the command's CanExecute state.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Nornenia.Unify.Common;
using Serilog;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Common.WPF;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(TelephoneEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class TelephoneEditorControlWPF : BaseEditorControlWpf
	{
		TelephoneEditorControl Base => (TelephoneEditorControl)base.Base;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return new CreateControl((obj, header, propName) => createFactoryControl(attributeDefinition, obj, header, propName));
		}


		IMakeControl createFactoryControl(ExtraAttributeDefinition attributeDefinition, object obj, string header, string propName)
		{
			string headerValue = !string.IsNullOrEmpty(attributeDefinition.Header) ? attributeDefinition.Header ?? string.Empty : mSupport.CamelToName(header);

			return new TelephoneBoxColumnFactory()
			{
				Path = mSupport.GetPath(obj, propName),
				SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
				IsRequired = IsRequired(attributeDefinition),
				IsReadonly = IsReadonly(attributeDefinition),
				Stretch = true,
				MaxWidth = double.NaN,
				Header = headerValue,
				Height = 24.0
			};
		}
	}

	public class TelephoneBoxColumnFactory : TextBoxColumnFactory
	{
		public override FrameworkElement CreateControl(ItemForm form)
		{			
			//Zobrazeni standardniho controlu pro vstup
			FrameworkElement standardControl = base.CreateControl(form);
			//V pripade, ze je standardni control textbox -> zobraz primo v nem
			if (standardControl is TextBox standardTextBox)
			{
				MyTextBoxColumnFactory.RenderReadOnly(standardTextBox, IsReadonly);
				//Zformatovat do vnoreneho gridu, kde bude textbox pro input a button pro volani cisla
				Grid root = new Grid();
				// The star column gives the text box all spare width, while the Auto column sizes
				// itself to the button.
				root.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
				root.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
								
				var border = new Border() { Child = root };

				// The command reads the text through a lambda, so it sees the box's current
				// contents when it runs, not the text present at creation.
				CallNumberButtonCommand command = new CallNumberButtonCommand(() => standardTextBox.Text);				
				var newContentButton = new Button
				{
					Content = command.GetButtonImage(),
					Command = command,
				};
				
				// Both controls get a 1-pixel border, but the button drops its left edge, so it
				// meets the text box's right edge without a doubled line.
				Thickness previousBorderThickness = new Thickness(1, 1, 1, 1);
				standardTextBox.BorderThickness = new Thickness(previousBorderThickness.Left, previousBorderThickness.Top, previousBorderThickness.Right, previousBorderThickness.Bottom);
				newContentButton.BorderThickness = new Thickness(0, previousBorderThickness.Top, previousBorderThickness.Right, previousBorderThickness.Bottom);
				root.Children.Add(standardTextBox);
				newContentButton.SetValue(Grid.ColumnProperty, 1);
				root.Children.Add(newContentButton);

				// The handler closes over this text box, border and command, so each created
				// control updates only its own wrapper.
				standardTextBox.TextChanged += (object s, TextChangedEventArgs e) => numberTextBoxChanged(standardTextBox, border, command);

				// Applied once here so the border, tooltip and button state match the text present
				// at creation, before any edit.
				numberTextBoxChanged(standardTextBox, border, command);

				return border;
			}
			else
			{
				// A non-TextBox result is logged and returned unwrapped, so it gets neither the
				// call button nor the validation border.
				_log.Error("Unable to initialize control of type {Type}", standardControl?.GetType());
			}

			return standardControl;

		}

		/// <summary>
		/// A valid number gets a 1-pixel transparent border and no tooltip. Non-empty invalid text
		/// gets a red 1-pixel border and the localized warning tooltip. Text that is empty and not
		/// valid gets zero thickness. RaiseCanExecuteChanged makes the button re-query whether its
		/// command can run.
		/// </summary>
		void numberTextBoxChanged(TextBox standardTextBox, Border border, CallNumberButtonCommand command)
		{
			bool isEmpty = command.IsEmptyTelephoneNumber(standardTextBox.Text);
			bool isValid = command.IsValidTelephoneNumber(standardTextBox.Text);
			bool showSipNumberWarning = !isEmpty && !isValid;
			standardTextBox.ToolTip = showSipNumberWarning ? Localization.TelephoneEditorControl_InvalidNumber : null;
			border.BorderBrush = new SolidColorBrush(showSipNumberWarning ? Colors.Red : Colors.Transparent);
			border.BorderThickness = isValid || showSipNumberWarning ? new Thickness(1) : new Thickness(0);
			command.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The static logger is shared by all instances and tags its events with
		/// TelephoneEditorControlWPF as the source context.
		/// </summary>
		static readonly ILogger _log = Log.ForContext<TelephoneEditorControlWPF>();
	}
}
