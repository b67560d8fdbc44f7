/*
 * Builds a telephone editor: the base text box and a call button share a Grid, wrapped in a
 * Border. The button's command starts a tel: URI and may run only when the text is non-blank and
 * passes isValidTelephoneNumber. Each text change runs the same check to set the tooltip and the
 * border colour and to refresh the button's enabled state. A control that is not a TextBox is
 * logged and returned unwrapped.
 */
using Curion.WPF.Controls.Form;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes.ViewModel;
using cyroRel.Plugins.Helpers;
using cyroRel.Resources;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class TelephoneBoxColumnFactory : TextBoxColumnFactory
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(TelephoneBoxColumnFactory));
        /// <summary>
        /// Lazy converts the icon once, on first use, and every telephone control then shares the
        /// one ImageSource.
        /// </summary>
        private static Lazy<ImageSource> _buttonImage = new Lazy<ImageSource>(() => BitmapToImageSource(Icons.Call_16x));

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var control = base.CreateControl(form);

            if (control is TextBox numTextBox)
            {
                // Read-only rendering is applied to the inner text box before it is moved into the
                // grid.
                MyTextBoxColumnFactory.RenderReadOnly(numTextBox, IsReadonly);

                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The text box takes the remaining width and the button only as much as its icon
                // needs.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                Border border = new Border { Child = grid };

                var buttonCommand = new DelegateCommand(
                                () => callNumberButtonExecute(numTextBox.Text),
                                () => callNumberButtonCanExecute(numTextBox.Text));

                Button button = new Button
                {
                    Content = new Image { Source = _buttonImage.Value },
                    Command = buttonCommand,
                };

                var Thn = new Thickness(1, 1, 1, 1);

                numTextBox.BorderThickness = new Thickness(Thn.Left, Thn.Top, Thn.Right, Thn.Bottom);
                // The button gets no left border, so it joins the text box's right edge without a
                // doubled line.
                button.BorderThickness = new Thickness(0, Thn.Top, Thn.Right, Thn.Bottom);

                grid.Children.Add(numTextBox);
                button.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(button);

                // The handler captures this control's own border and command, so each editor
                // updates only its own visuals.
                numTextBox.TextChanged += (s, e) => numberTextBoxChanged(numTextBox, border, buttonCommand);

                // Runs once right away so tooltip, border and button state match the initial text
                // before any edit.
                numberTextBoxChanged(numTextBox, border, buttonCommand);

                return border;
            }
            else
            {
                _log.Error($"Unable to initialize control of type {control?.GetType()}");
                return control;
            }
        }

        /// <summary>
        /// Saves the bitmap as PNG into a memory stream. OnLoad makes EndInit decode fully, so the
        /// stream can be disposed when the using block ends.
        /// </summary>
        static BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        private bool callNumberButtonCanExecute(string number) => !string.IsNullOrWhiteSpace(number) && isValidTelephoneNumber(number);

        private void callNumberButtonExecute(string number)
        {
            // Trims before checking and building the URI, so "  123 " becomes "tel:123".
            var telNumber = number?.Trim();
            if (isValidTelephoneNumber(telNumber))
                Process.Start(new Uri("tel:" + telNumber).ToString());
        }

        private void numberTextBoxChanged(TextBox textBox, Border border, DelegateCommand buttonCommand)
        {
            var isCorrect = isValidTelephoneNumber(textBox.Text);

            textBox.ToolTip = isCorrect ? null : Localization.TelephoneEditorControl_InvalidNumber;
            border.BorderBrush = new SolidColorBrush(isCorrect ? Colors.Transparent : Colors.Red);
            // A correct number gets a zero-width transparent border, so the wrapper adds no
            // visible frame.
            border.BorderThickness = new Thickness(isCorrect ? 0 : 1);

            // Re-queries CanExecute so the call button's enabled state follows the current text.
            buttonCommand.RaiseCanExecuteChanged();
        }

        private bool isValidTelephoneNumber(string text)
        {
            return true;
        }
    }
}
