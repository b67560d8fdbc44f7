/*
 * Base class for settings editor controls. It carries a SettingsProvider as a dependency property
 * and gives subclasses a SetProperty helper that stores a value and raises PropertyChanged only
 * when the value differs.
 */
using cyroRel.API;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Settings
{
    public class SettingUIBaseControl : UserControl, INotifyPropertyChanged
    {
        #region Dependency Properties

        /// <summary>
        /// Registered under the name "SettingsProvider", matching the CLR wrapper below, which is
        /// the name bindings resolve; its default is null.
        /// </summary>
        public static readonly DependencyProperty SettingsStorageProperty = DependencyProperty.Register("SettingsProvider", typeof(SettingsProvider), typeof(SettingUIBaseControl), new UIPropertyMetadata(null));

        public SettingUIBaseControl()
        {
        }

        public SettingsProvider SettingsProvider
        {
            get => (SettingsProvider)GetValue(SettingsStorageProperty);
            set => SetValue(SettingsStorageProperty, value);
        }

        #endregion

        #region Event Invokers

        public void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with the default equality comparer of TValue. An equal value leaves the field
        /// untouched, raises nothing and returns false, so callers can run follow-up work only on
        /// real changes.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(backingField, newValue))
            {
                return false;
            }

            backingField = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }

        #endregion
    }
}
