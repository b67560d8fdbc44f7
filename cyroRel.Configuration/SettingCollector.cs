using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace cyroRel.Configuration
{
  /// <summary>
  /// Finds settings at load time (e.g. one per named element) and adds them to its
  /// ApplicationSettings.
  /// </summary>
  public abstract class SettingCollector
  {
    public ApplicationSettings ApplicationSettings { get; internal set; }

    /// <summary>Raised for each candidate; setting Cancel skips it.</summary>
    public event EventHandler<SettingCollectorCancelEventArgs> CollectingSetting;

    public abstract void Collect();

    /// <summary>Returns false when a CollectingSetting handler cancelled the element.</summary>
    protected virtual bool OnCollectingSetting(object element)
    {
      var handler = CollectingSetting;
      if (handler == null) return true;
      var args = new SettingCollectorCancelEventArgs(element);
      handler(this, args);
      return !args.Cancel;
    }
  }

  public class SettingCollectorCancelEventArgs : CancelEventArgs
  {
    public SettingCollectorCancelEventArgs(object element)
    {
      Element = element;
    }

    public object Element { get; }
  }

  public class SettingCollectorCollection : Collection<SettingCollector>
  {
    private readonly ApplicationSettings _owner;

    public SettingCollectorCollection(ApplicationSettings owner)
    {
      _owner = owner;
    }

    protected override void InsertItem(int index, SettingCollector item)
    {
      if (item == null) throw new ArgumentNullException(nameof(item));
      item.ApplicationSettings = _owner;
      base.InsertItem(index, item);
    }
  }
}
