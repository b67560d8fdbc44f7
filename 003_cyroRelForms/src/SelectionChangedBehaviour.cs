/*
 * Forwards a Selector's selection changes to an ICommand set through an attached property, passing
 * the selected item as the parameter. Setting the property hooks the SelectionChanged event, and
 * the handler looks up the command on the same element each time the event fires, so replacing the
 * command later needs no new subscription.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace cyroRel.Forms
{
    public class SelectionChangedBehaviour
    {
        public static readonly DependencyProperty CommandProperty =
          DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(SelectionChangedBehaviour),
            new PropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// Subscribes once, however often the Command value changes. The target must be a
        /// Selector, otherwise the cast throws.
        /// </summary>
        public static void PropertyChangedCallback(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            Selector element = (Selector)depObj;
            if (element != null)
            {
                element.SelectionChanged -= SelectionChanged;
                element.SelectionChanged += SelectionChanged;
            }
        }

        public static ICommand GetCommand(UIElement element)
        {
            return (ICommand)element.GetValue(CommandProperty);
        }

        public static void SetCommand(UIElement element, ICommand command)
        {
            element.SetValue(CommandProperty, command);
        }

        private static void SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Selector element = (Selector)sender;
            if (element != null)
            {
                // Setting the command to null leaves the handler attached, and it then does
                // nothing.
                ICommand command = element.GetValue(CommandProperty) as ICommand;
                if (command != null)
                {
                    // With nothing selected, SelectedItem is null and the command receives null.
                    command.Execute(element.SelectedItem);
                }
            }
        }
    }
}
