/*
 * Pairs a value with a checked flag and reports changes to either one through PropertyChanged, so
 * bound list views can refresh.
 */
using System.ComponentModel;

namespace cyroRel.Forms
{
  /// <summary>
  /// Wraps an item together with a checked state for use in checkable lists.
  /// </summary>
  public class CheckedListItem<T> : INotifyPropertyChanged
  {
    #region Private Members

    private bool isChecked;
    private T item;

    #endregion

    public event PropertyChangedEventHandler PropertyChanged;

    #region Constructor

    public CheckedListItem()
    {
    }

    public CheckedListItem(T item, bool isChecked = false)
    {
      this.item = item;
      this.isChecked = isChecked;
    }

    #endregion

    #region Public Properties

    public T Item
    {
      get { return item; }
      set
      {
        item = value;
        // Raises the event on every assignment, even when the value is unchanged; the name passed
        // must match the property for bindings to refresh.
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("Item"));
      }
    }

    public bool IsChecked
    {
      get { return isChecked; }
      set
      {
        isChecked = value;
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
      }
    }

    #endregion
  }
}
