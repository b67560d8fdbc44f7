/*
 * Builds a button for a generated item form that runs an injected command action when clicked.
 * CreateControl first hands the button to the action as its parameter, then asks the action
 * whether the button should be shown. It binds the button's command parameter to the form item, or
 * to a path within it, and wraps the action's Execute and CanExecute in a DelegateCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class CommandColumnFactory : BaseColumnFactory
    {

        /// <summary>
        /// CreateControl dereferences this without a check, so it must be assigned before the form
        /// asks for a control.
        /// </summary>
        public ICommandAction CommandAction = null;
        public string CommandOption = null;

        public CommandColumnFactory()
        {
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var b = new Button();
            b.Content = Header;

            // Set before the visibility check and the command wiring, so the action already holds
            // the button when ShouldBeVisible, CanExecute and Execute run.
            CommandAction.CommandParam = b;

            b.Visibility = CommandAction.ShouldBeVisible() ? Visibility.Visible : Visibility.Collapsed;

            // A binding without a path uses the DataContext itself, so the command parameter is
            // the whole form item unless Path is set.
            var c = new Binding();
            c.Mode = BindingMode.TwoWay;

            if (!string.IsNullOrEmpty(StyleName))
            {
                dynamic o = form.TryFindResource(StyleName);
                b.Style = o;
            }

            if (!string.IsNullOrEmpty(Path))
            {
                c.Path = new PropertyPath(Path);
            }

            b.SetBinding(Button.CommandParameterProperty, c);

            b.Command = new DelegateCommand(CommandAction.Execute, CommandAction.CanExecute);

            if (form.ShowTooltips)
            {
                b.ToolTip = Header;
            }

            b.HorizontalAlignment = HorizontalAlignment.Left;
            b.VerticalAlignment = VerticalAlignment.Center;
            b.Width = Width;
            b.MaxWidth = MaxWidth;
            b.Height = Height;

            return b;
        }
        
    }
}
