/*
 * Declares a bool attached property, ShowEmptySaytResults, defaulting to false, with the static
 * Get/Set accessors XAML uses to read and set it on any element.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.test
{
    public static class DebugSettings
    {
        public static bool GetShowEmptySaytResults(DependencyObject obj) => (bool)obj.GetValue(ShowEmptySaytResultsProperty);
        public static void SetShowEmptySaytResults(DependencyObject obj, bool value) => obj.SetValue(ShowEmptySaytResultsProperty, value);

        /// <summary>
        /// The registered name must match the Get/Set accessor suffix for XAML to resolve the
        /// attached property.
        /// </summary>
        public static DependencyProperty ShowEmptySaytResultsProperty = DependencyProperty.RegisterAttached(name: "ShowEmptySaytResults",
           propertyType: typeof(bool),
            ownerType: typeof(DebugSettings),
            defaultMetadata: new FrameworkPropertyMetadata(defaultValue: false));
    }

}
