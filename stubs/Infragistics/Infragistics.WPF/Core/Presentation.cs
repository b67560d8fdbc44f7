// Stand-in for Infragistics WPF core helpers (InfragisticsWPF), not served by any registry.
// Written minimally for the repo's Infragistics fragments (068 XamDiagram, 069 XamSyntaxEditor).
namespace Infragistics
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public static class DependencyPropertyUtilities
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
            => DependencyProperty.Register(name, propertyType, ownerType, metadata);

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
            => DependencyProperty.RegisterAttached(name, propertyType, ownerType, metadata);

        public static PropertyMetadata CreateMetadata(object defaultValue) => new PropertyMetadata(defaultValue);

        public static PropertyMetadata CreateMetadata(object defaultValue, PropertyChangedCallback callback) => new PropertyMetadata(defaultValue, callback);

        public static string GetName(DependencyProperty property) => property.Name;
    }

    public static class PresentationUtilities
    {
        /// <summary>Adds <paramref name="element"/> to <paramref name="panel"/>'s children (or removes it when <paramref name="add"/> is false).</summary>
        public static void ReparentElement(Panel panel, UIElement element, bool add)
        {
            if (panel == null || element == null)
                return;
            if (add)
            {
                if (VisualTreeHelper.GetParent(element) is Panel oldParent && oldParent != panel)
                    oldParent.Children.Remove(element);
                if (!panel.Children.Contains(element))
                    panel.Children.Add(element);
            }
            else
                panel.Children.Remove(element);
        }
    }

    /// <summary>Reads a (dotted) property path of an object.</summary>
    public class FastReflectionHelper
    {
        private readonly bool useTraversal;
        private readonly string[] path;

        public FastReflectionHelper(bool useTraversal, string propertyPath)
        {
            this.useTraversal = useTraversal;
            this.PropertyName = propertyPath;
            this.path = string.IsNullOrEmpty(propertyPath) ? new string[0] : propertyPath.Split('.');
        }

        public string PropertyName { get; }

        public object GetPropertyValue(object item)
        {
            object current = item;
            foreach (var part in this.path)
            {
                if (current == null)
                    return null;
                if (current is IDictionary<string, object> dict)
                {
                    dict.TryGetValue(part, out current);
                    continue;
                }

                var pd = TypeDescriptor.GetProperties(current)[part];
                if (pd != null)
                {
                    current = pd.GetValue(current);
                    continue;
                }

                var pi = current.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                current = pi?.GetValue(current);
            }

            return current;
        }
    }
}

namespace Infragistics.Themes
{
    using System;
    using System.Collections.Generic;

    /// <summary>Keeps the controls whose themes are applied by the theme manager.</summary>
    public static class ThemeManager
    {
        private static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterControl(Type controlType)
        {
            lock (registered)
                registered.Add(controlType);
        }

        public static bool IsRegistered(Type controlType)
        {
            lock (registered)
                return registered.Contains(controlType);
        }
    }
}
