/*
 * Paging state made of first, current and last page indices, shown through a fixed set of slots:
 * first, previous, current, next and last, plus two separator visibilities. Initialize validates
 * the range, stores it and rebuilds every slot with display numbers one higher than the indices.
 * Each visible slot gets the matching command. The commands go through changeTo, which raises the
 * cancelable PageChanging, rebuilds through Initialize, then raises PageChanged.
 */
using System;
using System.Windows;
using System.Windows.Input;
using cyroRel.Utils;

namespace cyroRel.Common.WPF.Controls.Paging;

public class PagingModel : ViewModelBase
{
  public int FirstPage { get; private set; }

  public int CurrentPage { get; private set; }

  public int LastPage { get; private set; }

  ICommand _first, _previous, _next, _last;

  public event EventHandler<PagingInfo> PageChanging;

  public event EventHandler<PagingInfo> PageChanged;

  public PagingModel()
  {
    initializeCommands();
    // Indices 0 to 9 with 4 current display as pages 1 to 10 with 5 current.
    Initialize(firstPage: 0, currentPage: 4, lastPage: 9);
  }

  public PagingModel(int firstPage, int currentPage, int lastPage)
  {
    initializeCommands();
    Initialize(firstPage, currentPage, lastPage);
  }

  private void initializeCommands()
  {
    _first = new DelegateCommand(executeFirst);
    _previous = new DelegateCommand(executePrevious);
    _next = new DelegateCommand(executeNext);
    _last = new DelegateCommand(executeLast);
  }

  private void executeFirst() => changeTo(FirstPage);

  private void executePrevious() => changeTo(CurrentPage - 1);

  private void executeNext() => changeTo(CurrentPage + 1);

  private void executeLast() => changeTo(LastPage);

  private void changeTo(int nextCurrent)
  {
    // The same info object goes to both events, so in PageChanged, LastCurrentPage still holds the
    // page before the move.
    PagingInfo info = new PagingInfo(FirstPage, CurrentPage, nextCurrent, LastPage);
    PageChanging?.Invoke(this, info);
    // A cancelling handler leaves the indices and slots untouched, and PageChanged is not raised.
    if (info.Cancel) return;
    Initialize(FirstPage, nextCurrent, LastPage);
    PageChanged?.Invoke(this, info);
  }

  public PagingModel Initialize(int firstPage, int currentPage, int lastPage)
  {
    if (currentPage < firstPage)
    {
      throw new ArgumentException($"{nameof(currentPage)}={currentPage} cannot be smaller than {nameof(firstPage)}={firstPage}", nameof(lastPage));
    }
    if (lastPage < currentPage)
    {
      throw new ArgumentException($"{nameof(lastPage)}={lastPage} cannot be smaller than {nameof(currentPage)}={currentPage}", nameof(lastPage));
    }
    if (lastPage < firstPage)
    {
      throw new ArgumentException($"{nameof(lastPage)}={lastPage} cannot be smaller than {nameof(firstPage)}={firstPage}", nameof(lastPage));
    }

    // == store currents
    this.FirstPage = firstPage;
    this.CurrentPage = currentPage;
    this.LastPage = lastPage;

    // From here the locals are display numbers. Example 0/4/9 becomes 1/5/10: Page1 " 1", left
    // separator visible (3<5), Page4 " 4", Page5 " 5 ", Page6 "6 ", right separator visible
    // (7<10), Page10 "10 ".
    firstPage++;
    currentPage++;
    lastPage++;
    // The first slot appears only when current is past the first page.
    this.Page1 = new PageModel(number: (currentPage > firstPage ? $" {firstPage}" : null));
    this.LeftSeparator = firstPage + 2 < currentPage ? Visibility.Visible : Visibility.Collapsed;
    // Previous is hidden when it would equal the first page, so the same number never shows twice;
    // Page6 mirrors this against the last page.
    this.Page4 = new PageModel(number: (firstPage + 1 < currentPage ? $" {currentPage - 1}" : null));
    this.Page5 = $" {currentPage} ";
    this.Page6 = new PageModel(number: (currentPage + 1 < lastPage ? $"{currentPage + 1} " : null));
    this.RightSeparator = currentPage + 2 < lastPage ? Visibility.Visible : Visibility.Collapsed;
    // When first, current and last are equal, only Page5 remains and both separators collapse.
    this.Page10 = new PageModel(number: (currentPage < lastPage ? $"{lastPage} " : null));

    // Hidden slots get no command. Previous and next move by one page, while first and last jump
    // to the ends.
    this.Page1.Clicked = (this.Page1.Number is null) ? null : this._first;
    this.Page4.Clicked = (this.Page4.Number is null) ? null : this._previous;
    this.Page6.Clicked = (this.Page6.Number is null) ? null : this._next;
    this.Page10.Clicked = (this.Page10.Number is null) ? null : this._last;

    return this;
  }

  private PageModel _page1;
  public PageModel Page1
  {
    get => this._page1;
    set => SetProperty(ref this._page1, value);
  }

  private Visibility _leftSeparator;
  public Visibility LeftSeparator
  {
    get => this._leftSeparator;
    set => SetProperty(ref this._leftSeparator, value);
  }

  private PageModel _page4;
  public PageModel Page4
  {
    get => this._page4;
    set => SetProperty(ref this._page4, value);
  }

  private string _page5;
  public string Page5
  {
    get => this._page5;
    set => SetProperty(ref this._page5, value);
  }

  private PageModel _page6;
  public PageModel Page6
  {
    get => this._page6;
    set => SetProperty(ref this._page6, value);
  }

  private Visibility _rightSeparator;
  public Visibility RightSeparator
  {
    get => this._rightSeparator;
    set => SetProperty(ref this._rightSeparator, value);
  }

  private PageModel _page10;
  public PageModel Page10
  {
    get => this._page10;
    set => SetProperty(ref this._page10, value);
  }
}
