using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.FieldSelection
{
	/// <summary>
	/// Interaction logic for FieldSelectionWindow.xaml
	/// </summary>
	public partial class FieldSelectionWindow
	{

		#region Fields
		private readonly FieldSelectionViewModel _vm = null;
		#endregion


		#region Properties
		/// <summary>
		/// CreatedFormat
		/// </summary>
		public ElementFormat CreatedFormat { get; set; }
		#endregion


		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public FieldSelectionWindow(HierarchyElement element, int preSelectFormatId = 0, ElementType preSelectElementType = 0)
		{
			// The view model is created before InitializeComponent so that bindings resolve
			// against it during XAML loading.
			_vm = new FieldSelectionViewModel(this, element, preSelectFormatId, preSelectElementType);
			this.DataContext = _vm;

			// Close callbacks are only assigned when the view model has not already supplied its
			// own.
			if (this._vm.CloseWindow == null)
			{
				this._vm.CloseWindow = new Action(() => this.Close());
			}
			if (this._vm.CloseWindowOK == null)
			{
				this._vm.CloseWindowOK = new Action(() =>
				{
					// Setting DialogResult closes a dialog shown with ShowDialog and makes it
					// return true; Close follows as well.
					this.DialogResult = true;
					this.Close();
				});
			}

			InitializeComponent();
		}
		#endregion


		/// <summary>
		/// Fire the Close event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// The view model is disposed after the base close handling, once the window is gone.
			_vm?.Dispose();
		}



		#region Event Methods
		/// <summary>
		/// Loading....
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The following Activate is to guarantee that a new and opened Dialog window is shown at the top of window stack
			this.Activate();
		}

		/// <summary>
		/// Simulates a right mouse button up on the add plugin button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// The click is marked handled and a right mouse-up is sent to AddPluginButton, so a
			// left click opens whatever responds to a right click there.
			e.Handled = true;
			MouseButtonEventArgs eventArg = new MouseButtonEventArgs(
				Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
			{
				RoutedEvent = Mouse.MouseUpEvent,
				Source = AddPluginButton
			};
			InputManager.Current.ProcessInput(eventArg);
		}


		private void DRP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only the active record with a data record opens plugin properties, and only when the
			// properties command allows it.
			if ((sender as Infragistics.Windows.DataPresenter.DataRecordPresenter) is { IsActive: true, DataRecord: { } dataRecord } && _vm.Button_Properties_Plugin_CanExecute())
			{
				_vm.Button_Properties_Plugin_Execute();
			}
		}
		#endregion
	}
}
