/*
 * Wraps plugin data for the field selection view. PluginInfoVisual copies an
 * ElementFormatPluginInfo for editing, marks the owning FieldSelectionViewModel as changed when
 * IsEnabled really changes, and builds a new info object in AsPluginInfo. PluginContextMenuItem
 * turns a plugin name into a command that asks the owning view model to add that plugin, as long
 * as the item's IsEnabled is true.
 */
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.FieldSelection;

public class PluginInfoVisual : ViewModelBase
{
	private bool _isEnabled;

	private FieldSelectionViewModel _fieldSelectionViewModel;

	public string? PluginName { get; set; }

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			// SetProperty returns true only when the value differs, so assigning the same value
			// leaves HasChanged untouched.
			if (SetProperty(ref _isEnabled, value, "IsEnabled"))
			{
				_fieldSelectionViewModel.HasChanged = true;
			}
		}
	}

	public Dictionary<string, string>? PluginConfig { get; set; }

	public PluginInfoVisual(ElementFormatPluginInfo p, FieldSelectionViewModel fieldSelectionViewModel)
	{
		_fieldSelectionViewModel = fieldSelectionViewModel;
		PluginName = p.PluginName;
		// Writes the backing field, not the property, so loading the initial state does not mark
		// the view model as changed.
		_isEnabled = p.IsEnabled;
		PluginConfig = p.PluginConfig;
	}

	public ElementFormatPluginInfo AsPluginInfo()
	{
		return new ElementFormatPluginInfo
		{
			PluginName = PluginName,
			IsEnabled = IsEnabled,
			PluginConfig = PluginConfig
		};
	}
}
public class PluginContextMenuItem : ViewModelBase
{
	private bool _isEnabled = true;

	private FieldSelectionViewModel _fieldSelectionViewModel;

	public string? Header { get; set; }

	public DelegateCommand? Command { get; set; }

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			_isEnabled = value;
			// The setter re-queries CanExecute so bound menu items update. The constructor writes
			// the field directly because Command is not yet created at that point.
			Command!.RaiseCanExecuteChanged();
		}
	}

	public PluginContextMenuItem(string pluginName, FieldSelectionViewModel fieldSelectionViewModel)
	{
		Header = pluginName;
		_isEnabled = true;
		_fieldSelectionViewModel = fieldSelectionViewModel;
		Command = new DelegateCommand(Command_Execute, Command_CanExecute);
	}

	public void Command_Execute()
	{
		_fieldSelectionViewModel.AddPlugin(Header);
	}

	public bool Command_CanExecute()
	{
		return _isEnabled;
	}
}
