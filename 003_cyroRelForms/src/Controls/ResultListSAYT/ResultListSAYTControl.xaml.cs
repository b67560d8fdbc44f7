/*
 * Code-behind that only loads the search-as-you-type result list layout defined in XAML.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace cyroRel.Forms.Controls.ResultListSAYT
{
  /// <summary>
  /// Interaction logic for ResultListSAYTControl.xaml
  /// </summary>
  public partial class ResultListSAYTControl : UserControl
  {
    public ResultListSAYTControl()
    {
      InitializeComponent();
    }
  }
}
