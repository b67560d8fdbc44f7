/*
 * Code-behind for the icon control, whose ViewModel reads and writes the grid's DataContext so
 * TemplateEditWindow can share one TemplateIconViewModel instance.
 */
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Interaktionslogik für TemplateIconControl.xaml
    /// </summary>
    public partial class TemplateIconControl : UserControl
    {
		public TemplateIconControl()
		{
			InitializeComponent();
		}

		internal TemplateIconViewModel ViewModel
		{
			get
			{
				return this.grid.DataContext as TemplateIconViewModel;
			}
			set
			{
				this.grid.DataContext = value;
			}
		}
	}
}
