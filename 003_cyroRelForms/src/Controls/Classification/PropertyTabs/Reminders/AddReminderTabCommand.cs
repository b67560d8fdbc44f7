/*
 * Supplies the reminders tab's custom command. Its content is a localized label, and executing it
 * forwards to the tab ViewModel's AddReminderViewModel, passing the command object itself.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes;
using cyroRel.Resources;
using Prism.Mvvm;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.Reminders
{
    public class AddReminderTabCommand : BindableBase, IPropertyTabCommand
    {
        protected ViewModel vm;

        public string ID => "AddReminderTabCommand";
        public object Content => Localization.AddFollowUp_Add;
        public ICommand Command { get; }

        public AddReminderTabCommand(ViewModel vm)
        {
            this.vm = vm;
            this.Command = new DelegateCommand(() =>
            {
                // arvm is read when the command runs, not when the command is built, so it reaches
                // the AddReminderViewModel created by the latest GetViewControl call.
                vm.arvm.Button_Add_Execute(this);
            });
        }


    }
}
