/*
 * Walks the WPF logical tree below an owner element and registers one setting for each named
 * descendant whose type can carry the given dependency property. Collect starts the recursion at
 * the owner. Each qualifying element becomes a DependencyPropertySetting whose current value is
 * stored as its default, and the setting is added to ApplicationSettings when that is set. The
 * base class's OnCollectingSetting can veto single elements.
 */
namespace cyroRel.Configuration
{
    using System;
    using System.Windows;

    public class DependencyPropertySettingCollector : SettingCollector
    {
        private readonly FrameworkElement owner;

        private readonly DependencyProperty dependencyProperty;

        /// <summary>
        /// Both arguments are required; a null argument throws ArgumentNullException.
        /// </summary>
        public DependencyPropertySettingCollector(FrameworkElement owner, DependencyProperty dependencyProperty)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (dependencyProperty == null)
            {
                throw new ArgumentNullException("dependencyProperty");
            }

            this.owner = owner;
            this.dependencyProperty = dependencyProperty;
        }

        public FrameworkElement Owner
        {
            get { return this.owner; }
        }

        public DependencyProperty DependencyProperty
        {
            get { return this.dependencyProperty; }
        }

        public override void Collect()
        {
            this.Collect(this.owner, true);
        }

        /// <summary>
        /// The owner itself is never collected, only its descendants. Children that are not
        /// DependencyObjects are skipped. Descent continues below every DependencyObject child,
        /// whether or not that child was collected.
        /// </summary>
        private void Collect(DependencyObject currentObject, bool recursive)
        {
            var children = LogicalTreeHelper.GetChildren(currentObject);

            foreach (var child in children)
            {
                var childObject = child as DependencyObject;
                if (childObject != null)
                {
                    var childElement = child as FrameworkElement;
                    if (childElement != null)
                    {
                        // An element qualifies when its type is or derives from the property's
                        // OwnerType and it has a name, since the name forms the setting key.
                        var collect = this.dependencyProperty.OwnerType.IsAssignableFrom(childElement.GetType());
                        if (collect && string.IsNullOrEmpty(childElement.Name))
                        {
                            collect = false;
                        }

                        if (collect && !this.OnCollectingSetting(childElement))
                        {
                            collect = false;
                        }

                        if (collect)
                        {
                            // The key joins the element and property names; a TextBox named
                            // userBox with TextProperty gives "userBox.Text".
                            var setting = new DependencyPropertySetting(childElement.Name + "." + this.dependencyProperty.Name, childElement, this.dependencyProperty);
                            setting.DefaultValue = setting.Value;

                            if (this.ApplicationSettings != null)
                            {
                                this.ApplicationSettings.Settings.Add(setting);
                            }
                        }
                    }

                    if (recursive)
                    {
                        this.Collect(childObject, true);
                    }
                }
            }
        }
    }
}
