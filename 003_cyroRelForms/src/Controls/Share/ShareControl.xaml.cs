/*
 * Code-behind for a user control. Once InitializeComponent has created the XAML elements, it
 * passes DateTimeEditor to a shared calendar helper.
 */
namespace cyroRel.Forms.Controls.Share
{
	using System.Windows.Controls;

	using Services;

	/// <summary>
	///     Interaction logic for ShareControl.xaml
	/// </summary>
	public partial class ShareControl : UserControl
	{
		#region Constructors and Destructors

		public ShareControl()
		{
            this.InitializeComponent();
            Common.WPF.Helper.FixCalendar(this.DateTimeEditor);
		}

		#endregion
	}
}
