/*
 * Modal dialog that lists the entries flagged during an export scan, bound through DataContext to
 * the list passed in. Export and Cancel set DialogResult to true or false, which closes it, and
 * SkipErrors treats an undetermined checkbox as unchecked.
 */
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	/// <summary>
	/// Interaction logic for ExportErrorsWindow.xaml
	/// </summary>
	public partial class ExportErrorsWindow : Window
	{
		public bool SkipErrors
		{
			get
			{
				if (chkSkipErrors.IsChecked.HasValue)
				{
					return chkSkipErrors.IsChecked.Value;
				}
				else
					return false;
			}
		}

		public ExportErrorsWindow()
		{
			this.InitializeComponent();
		}

		public ExportErrorsWindow(List<ExportFileEntry> batch)
		{
			this.InitializeComponent();
			this.DataContext = batch;
		}

		private void Export_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
