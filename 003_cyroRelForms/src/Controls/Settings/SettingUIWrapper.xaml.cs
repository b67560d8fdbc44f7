/*
 * Binds one named setting from a SettingsProvider's cascading settings to a two-way Value, always
 * working on the first Setting in that name's cascade. CurrentSetting is loaded when the provider
 * is assigned, and again on each SettingsChangedEvent received while the control is loaded.
 * Loading copies the setting's value into Value and clears the edited flag. A later change of
 * Value writes into the current setting, marks it edited and flags the provider dirty. The reset
 * command either deletes the setting at the provider's own level or restores the saved value.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Settings
{
	/// <summary>
	/// Interaction logic for SettingUIWrapper.xaml
	/// </summary>
	public partial class SettingUIWrapper : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
	{
		#region Dependency Properties

		public static readonly DependencyProperty SettingsNameProperty = DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(SettingUIWrapper),
																														new UIPropertyMetadata(OnSettingsNameChanged));

		public static readonly DependencyProperty SettingsStorageProperty = DependencyProperty.Register("SettingsProvider", typeof(SettingsProvider), typeof(SettingUIWrapper),
																															 new UIPropertyMetadata(OnSettingsStorageChanged));

		/// <summary>
		/// Two-way by default and pushed on every change, so each keystroke in a bound text box
		/// reaches the callback below.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(SettingUIWrapper),
																								new FrameworkPropertyMetadata(
																									delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
																									{
																										var settingUI = (SettingUIWrapper)d;
																										var value = e.NewValue as string;
																										// Only a value that differs from the current setting
																										// counts as an edit. When the CurrentSetting setter
																										// copies the setting's own value into Value, the two
																										// match and nothing is marked.
																										if (settingUI.CurrentSetting.Value != value)
																										{
																											settingUI.CurrentSetting.Value = value;
																											settingUI.valueChanged = true;
																											settingUI.OnPropertyChanged("Value");
																											settingUI.OnPropertyChanged("IsResetEnabled");
																											if (settingUI.SettingsProvider != null)
																											{
																												settingUI.SettingsProvider.IsDirty = true;
																											}
																										}
																									})
																								{ BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });

		#endregion Dependency Properties

		/// <summary>
		/// Set to true by an edit through Value and cleared whenever CurrentSetting is assigned; it
		/// drives IsResetEnabled and the restoring branch of Button_Reset.
		/// </summary>
		internal bool valueChanged;
		private Setting _currentSetting;

		public SettingUIWrapper()
		{
			InitializeComponent();
		}

		#region Event Handlers

		/// <summary>
		/// Subscribed on Loaded and removed on Unloaded with the same handler, so only loaded
		/// wrappers react to settings changes.
		/// </summary>
		private void me_Loaded(object sender, RoutedEventArgs e)
		{
			// Subscribe to events
			EventAggregatorService.Instance.EventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(onSettingsChangedEvent);
		}

		private void me_Unloaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribe from events
			EventAggregatorService.Instance.EventAggregator.GetEvent<SettingsChangedEvent>().Unsubscribe(onSettingsChangedEvent);
		}

		#endregion

		#region Event subscriptions

		private void onSettingsChangedEvent(SettingsLevel changedSettingsLevel)
		{
			// The reload runs through Helper.CurrentDispatcher, because assigning CurrentSetting
			// sets a dependency property and raises binding notifications.
			Helper.CurrentDispatcher.Invoke(() =>
			{
				if (SettingsProvider?.CascadingSettings?.ContainsKey(SettingsName) == true)
				{
					CascadingSetting setting = SettingsProvider.CascadingSettings[SettingsName];
					if (setting?.Settings != null && setting.Settings.Count > 0)
					{
						CurrentSetting = setting.Settings.First();
					}
				}
			});
		}
		#endregion

		#region Commands

		public DelegateCommand Button_Reset
		{
			get
			{
				return new DelegateCommand(() =>
				{
					// A setting stored at the provider's own level is removed by deleting that
					// level for this name, waiting synchronously for the result; the next cascaded
					// setting is loaded only when the result is true.
					if (CurrentSetting.Level == SettingsProvider.SettingsLevel)
					{
						if (AsyncHelpers.RunSync(() => SettingsProvider.DeleteLevel(SettingsName)) == true)
						{
							// reload cascading settings
							CurrentSetting = SettingsProvider.CascadingSettings[SettingsName].Settings.First();
						}
					}
					else if (valueChanged)
					{
						// An edited setting inherited from another level gets its saved value back
						// instead, and reassigning it clears valueChanged and refreshes Value.
						var setting = SettingsProvider.CascadingSettings[SettingsName].Settings.First();
						setting.Value = SettingsProvider.SavedValues[SettingsName];
						// refresh Current setting
						CurrentSetting = setting;
					}
					SettingsProvider.IsDirty = true;
				});
			}
		}

		public DelegateCommand Button_Lock
		{
			get
			{
				return new DelegateCommand(() =>
				{
				});
			}
		}

		#endregion Commands

		#region Bindable properties

		public SettingsName SettingsName
		{
			get => (SettingsName)GetValue(SettingsNameProperty);
			set => SetValue(SettingsNameProperty, value);
		}

		static void OnSettingsNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		public SettingsProvider SettingsProvider
		{
			get => (SettingsProvider)GetValue(SettingsStorageProperty);
			set => SetValue(SettingsStorageProperty, value);
		}

		/// <summary>
		/// Loading here needs SettingsName to be set already when the provider arrives, because
		/// OnSettingsNameChanged does nothing.
		/// </summary>
		static void OnSettingsStorageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SettingUIWrapper wrapper = (SettingUIWrapper)d;
			if (e.NewValue is SettingsProvider provider)
			{
				if (provider.CascadingSettings.ContainsKey(wrapper.SettingsName))
				{
					CascadingSetting setting = provider.CascadingSettings[wrapper.SettingsName];
					if (setting != null && setting.Settings != null && setting.Settings.Count > 0)
					{
						wrapper.CurrentSetting = provider.CascadingSettings[wrapper.SettingsName].Settings.First();
					}
				}
			}
		}

		/// <summary>
		/// Expects a non-null setting, since the setter reads its Value at once; it raises all
		/// three notifications even when the same setting is assigned again.
		/// </summary>
		public Setting CurrentSetting
		{
			get { return _currentSetting; }
			set
			{
				_currentSetting = value;
				valueChanged = false;
				Value = CurrentSetting.Value;
				OnPropertyChanged("CurrentSetting");
				OnPropertyChanged("IsEditingEnabled");
				OnPropertyChanged("IsResetEnabled");
			}
		}

		public string Value
		{
			get => (string)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		#endregion Bindable properties

		#region UI requirements

		/// <summary>
		/// Example: an editable setting inherited from another level and not yet edited gives
		/// false, so reset stays off until Value changes.
		/// </summary>
		public bool IsResetEnabled => IsEditingEnabled && (valueChanged || CurrentSetting.Level == SettingsProvider.SettingsLevel);

		/// <summary>
		/// True only when the provider has a cascading entry for SettingsName and that entry is not
		/// ReadOnly.
		/// </summary>
		public bool IsEditingEnabled => SettingsProvider?.CascadingSettings != null && SettingsProvider.CascadingSettings.TryGetValue(SettingsName, out CascadingSetting setting) && setting != null && !setting.ReadOnly;

		#endregion UI requirements

		#region INotifyPropertyChanged Implementation

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
			}
		}

		#endregion
	}
}
