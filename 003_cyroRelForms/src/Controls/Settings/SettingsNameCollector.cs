using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Settings
{
    /// <summary>
    /// The names of the settings a settings window (AdminWindow, SettingsWindow) shows, for its SettingsProvider, which
    /// only loads and saves the names it is given (an unlisted name throws KeyNotFoundException). They are read from
    /// the window's own settings controls (every element with a SettingsName set in the XAML), or for a settings level
    /// from the SettingInfo of the SettingsName members.
    /// </summary>
    public static class SettingsNameCollector
    {
        /// <summary>
        /// The distinct SettingsName values set on the elements of the logical tree below root, in
        /// tree order. Elements whose SettingsName was never set are skipped.
        /// </summary>
        public static SettingsName[] FromTree(DependencyObject root)
        {
            var names = new List<SettingsName>();
            Collect(root, names);
            return names.Distinct().ToArray();
        }

        /// <summary>
        /// Every SettingsName whose SettingInfo allows the given level (the settings a provider of that level can
        /// carry), in enum order. Names without SettingInfo are skipped.
        /// </summary>
        public static SettingsName[] ForLevel(SettingsLevel level)
        {
            var enumType = typeof(SettingsName);
            return Enum.GetValues(enumType).Cast<SettingsName>().Distinct()
                .Where(name => enumType.GetMember(name.ToString()).FirstOrDefault(m => m.DeclaringType == enumType)?
                    .GetCustomAttributes(typeof(SettingInfoAttribute), false).OfType<SettingInfoAttribute>()
                    .Any(attr => (attr.SettingsLevels & level) == level) == true)
                .ToArray();
        }

        private static void Collect(DependencyObject element, List<SettingsName> names)
        {
            if (element == null)
                return;

            var descriptor = DependencyPropertyDescriptor.FromName("SettingsName", element.GetType(), element.GetType());
            if (descriptor != null && descriptor.PropertyType == typeof(SettingsName)
                && element.ReadLocalValue(descriptor.DependencyProperty) != DependencyProperty.UnsetValue)
            {
                names.Add((SettingsName)element.GetValue(descriptor.DependencyProperty));
            }

            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
                Collect(child, names);
        }
    }
}
