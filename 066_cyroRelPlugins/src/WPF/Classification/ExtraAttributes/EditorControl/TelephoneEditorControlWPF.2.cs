/*
 * Supplies the WPF editor for telephone extra attributes. The delegate from GetFactoryControl
 * builds a TelephoneBoxColumnFactory on each call. Its CreateControl takes the base text box,
 * places it in a grid beside a call button and wraps both in a Border. The button's
 * CallNumberButtonCommand reads the text box's current text. A TextChanged handler reruns a check
 * that marks a non-empty, invalid number with a red border and tooltip, and it refreshes whether
 * the command can run.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Strings.Classification;
using log4net;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TelephoneEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TelephoneEditorControlWPF : BaseEditorControlWpf
    {
        private new cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TelephoneEditorControl Base
        {
            get { return base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TelephoneEditorControl; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl
            (
                (obj, header, propName) =>
                {
                    // createFactoryControl runs on each delegate call, so each call returns a new
                    // factory.
                    return createFactoryControl(attributeDefinition, obj, header, propName);
                }
            );
        }
    
        private IMakeControl createFactoryControl(ExtraAttributeDefinition attributeDefinition, object obj, string header, string propName)
        {
            string heading = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
            return new TelephoneBoxColumnFactory()
            {
                Path = mSupport.GetPath(obj, propName),
                SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                IsRequired = IsRequired(attributeDefinition),
                IsReadonly = IsReadonly(attributeDefinition),
                Stretch = true,
                MaxWidth = double.NaN,
                Header = heading,
                Height = 24
            };
        }
    }

    public class TelephoneBoxColumnFactory : TextBoxColumnFactory
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TelephoneBoxColumnFactory");

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // Only a TextBox result is wrapped; any other element is logged and returned as is,
            // without the call button or the number check.
            FrameworkElement element = base.CreateControl(form);
            if (element is TextBox textBox)
            {                
                MyTextBoxColumnFactory.RenderReadOnly(textBox, IsReadonly);

                // Column 0 takes the remaining width for the text box, and column 1 sizes itself
                // to the button.
                Grid grid = new Grid();

                //Colums
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = GridLength.Auto
                });
                
                // The Border, not the text box, is returned, so it is the element the form places
                // and the one whose brush marks invalid numbers.
                var border = new Border() { Child = grid };

                // The lambda reads textBox.Text when the command asks for it, so it always sees
                // the current text, not the text at creation.
                CallNumberButtonCommand buttonCommand = new CallNumberButtonCommand(
                    () => { return textBox.Text;});

                Button button = new Button()
                {
                    Content = buttonCommand.GetButtonImage(),
                    Command = buttonCommand
                };

                // The button gets no left border, so the text box and the button share a single
                // 1-pixel edge.
                Thickness thickness = new Thickness(1, 1, 1, 1);
                textBox.BorderThickness = new Thickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
                button.BorderThickness = new Thickness(0, thickness.Top, thickness.Right, thickness.Bottom);

                //Children
                grid.Children.Add(textBox);
                button.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(button);

                // The handler reruns the check on every edit; the direct call after it sets the
                // tooltip, border and command state before any edit happens.
                textBox.TextChanged += (s, e) =>
                {
                    numberTextBoxChanged(textBox, border, buttonCommand);
                };
                numberTextBoxChanged(textBox, border, buttonCommand);

                return border;
            }
            else
            {
                _log.Error($"Unable to initialize control of type {element?.GetType()}");
                return element;
            }
        }

        private void numberTextBoxChanged(TextBox textBox, Border border, CallNumberButtonCommand buttonCommand)
        {
            // Invalid means non-empty and not valid, so empty text, such as a cleared field, shows
            // no error even when IsValidTelephoneNumber rejects it.
            bool isEmptyNumber = buttonCommand.IsEmptyTelephoneNumber(textBox.Text);
            bool isValidNumber = buttonCommand.IsValidTelephoneNumber(textBox.Text);
            bool isInvalidNumber = !isEmptyNumber && !isValidNumber;
            textBox.ToolTip = isInvalidNumber ? Localization.TelephoneEditorControl_InvalidNumber : null;
            // Valid or empty text gets a transparent brush with zero thickness, and invalid text
            // gets a 1-pixel red one; RaiseCanExecuteChanged then makes the button re-query
            // whether it can run.
            border.BorderBrush = new SolidColorBrush(isInvalidNumber ? Colors.Red : Colors.Transparent);
            border.BorderThickness = isInvalidNumber ? new Thickness(1) : new Thickness(0);
            buttonCommand.RaiseCanExecuteChanged();
        }
    }
}
