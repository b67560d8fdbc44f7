/*
 * A plain dialog whose controls InitializeComponent builds.
 */
using System.Windows.Forms;

namespace cyroRel.Shell.Sync
{
	public partial class ProgressForm : Form
	{
		public ProgressForm()
		{
			InitializeComponent();
		}
	}
}
