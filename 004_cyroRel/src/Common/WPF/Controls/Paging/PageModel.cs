/*
 * View model for one page button: its display text and the command run on click, both raising
 * change notifications through SetProperty.
 */
using cyroRel.Utils;
using System.Windows.Input;

namespace cyroRel.Common.WPF.Controls.Paging
{
  public class PageModel : ViewModelBase
  {
    public PageModel() { }

    public PageModel(string number) => _number = number;

    private string _number;
    public string Number { get => _number; set => SetProperty(ref _number, value); }

    private ICommand _clicked;
    public ICommand Clicked { get => _clicked; set => SetProperty(ref _clicked, value); }
  }
}
