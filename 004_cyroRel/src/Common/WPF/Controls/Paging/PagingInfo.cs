/*
 * Event arguments for a page move: first page, last page, the current page before the move and the
 * requested one. Setting Cancel during PageChanging stops the move.
 */
using System.ComponentModel;

namespace cyroRel.Common.WPF.Controls.Paging;

public class PagingInfo : CancelEventArgs
{
  public int FirstPage { get; }

  public int LastCurrentPage { get; }

  public int NextCurrentPage { get; }

  public int LastPage { get; }

  public PagingInfo(int first, int lastCurrent, int nextCurrent, int last)
  {
    FirstPage = first;
    LastCurrentPage = lastCurrent;
    NextCurrentPage = nextCurrent;
    LastPage = last;
  }
}
