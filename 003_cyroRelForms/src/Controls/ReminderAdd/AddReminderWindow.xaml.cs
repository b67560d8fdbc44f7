/*
 * Shows the dialog for adding or editing a reminder on an item. An AddReminderViewModel is built
 * for the item URI and given this window. Its initialization is started in the background, and the
 * view model gets close callbacks that set the dialog result.
 */
using System.Threading.Tasks;
using System.Windows;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.ReminderAdd {
	/// <summary>
	/// Interaktionslogik für AddReminderWindow.xaml
	/// </summary>
	public partial class AddReminderWindow {
		public AddReminderWindow(ItemURI itemURI, Nornenia.Unify.Common.Reminder reminder = null) {
			InitializeComponent();
			var vm = new AddReminderViewModel(itemURI, this);
			// Initialize runs on the thread pool without being awaited, so both DataContexts are
			// bound before initialization has finished.
			Task.Run(() => vm.Initialize(reminder, true));
			DataContext = vm;
			arc.DataContext = vm;

			// The view model's own close handlers are kept; the window supplies them only when
			// none were set.
			if (vm.CloseWindow == null)
				vm.CloseWindow = () => {
					DialogResult = false;
					Close();
				};
			if (vm.CloseWindowOK == null)
				vm.CloseWindowOK = () => {
					DialogResult = true;
					Close();
				};
		}

		/// <summary>
		/// Erstellt einen FollowUp-Dialog Für bestehende FollowUps.
		/// </summary>
		/// <remarks>Wird benutzt, wenn ein Followup bearbeitet wird.</remarks>
		public AddReminderWindow(Nornenia.Unify.Common.Reminder reminder) : this(new Nornenia.Unify.CommonItemURI.ItemURI(reminder.ItemURI), reminder) {
		}

		private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e) {
			Activate();
		}

	}
}
