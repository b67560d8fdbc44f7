/*
 * View models for the flags list: a base item with a display name and a selection state, a generic
 * item that carries its enum value, an observable collection of items, and a view model that holds
 * one such collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.EnumControls
{
  public class FlagsViewModelBase : ViewModelBase
  {
    private bool _isSelected;

    public string Name { get; set; }

    public bool IsSelected
    {
      get { return _isSelected; }
      // Set through SetProperty. The editor listens to each item's PropertyChanged to rebuild
      // Flags.
      set { SetProperty(ref _isSelected, value); }
    }

    public override string ToString()
    {
      return string.Format("{0} Name='{1}', IsSelected={2}",
          GetType(), Name, IsSelected);
    }
  }

  public class FlagsViewModel<T> : FlagsViewModelBase
  {
    public T Value { get; private set; }

    /// <summary>
    /// isSelected defaults to true. Value cannot change after construction.
    /// </summary>
    public FlagsViewModel(T value, string name = null, bool isSelected = true)
    {
      Name = name;
      IsSelected = isSelected;
      Value = value;
    }

    public override string ToString()
    {
      return string.Format("{0}, Value={1}",
          base.ToString(), Value);
    }
  }

  public class FlagsViewModelCollection : ObservableCollection<FlagsViewModelBase>
  {
    public FlagsViewModelCollection()
    {
    }

    public FlagsViewModelCollection(IEnumerable<FlagsViewModelBase> values) : base(values)
    {
    }
  }

  public class FlagsEnumListEditorViewModel : ViewModelBase
  {
    private FlagsViewModelCollection _items;

    public FlagsViewModelCollection Items
    {
      get { return _items; }
      // The collection is replaced as a whole through SetProperty.
      set { SetProperty(ref _items, value); }
    }
  }
}
