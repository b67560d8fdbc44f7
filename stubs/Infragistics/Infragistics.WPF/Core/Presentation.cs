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

    /// <summary>Argument checks and small comparisons.</summary>
    public static class CoreUtilities
    {
        public static void ValidateNotNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        public static void ValidateEnum(string paramName, Type enumType, object value)
        {
            if (value == null || !Enum.IsDefined(enumType, value))
                throw new System.ComponentModel.InvalidEnumArgumentException(paramName);
        }

        /// <summary>True when the values are equal up to rounding error.</summary>
        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
                return true;
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131E-16;
            double delta = value1 - value2;
            return -eps < delta && eps > delta;
        }

        /// <summary>True when both arrays hold the same items in the same order.</summary>
        public static bool AreEqual<T>(T[] x, T[] y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.Length != y.Length)
                return false;
            for (int i = 0; i < x.Length; i++)
                if (!Equals(x[i], y[i]))
                    return false;
            return true;
        }

        public static object GetWeakReferenceTargetSafe(WeakReference reference)
        {
            try
            {
                return reference?.Target;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }

    /// <summary>Boxed values shared to avoid boxing.</summary>
    public static class KnownBoxes
    {
        public static readonly object TrueBox = true;
        public static readonly object FalseBox = false;
        public static readonly object VisibilityVisibleBox = Visibility.Visible;
        public static readonly object VisibilityCollapsedBox = Visibility.Collapsed;
        public static readonly object VisibilityHiddenBox = Visibility.Hidden;
        public static readonly object OrientationVerticalBox = Orientation.Vertical;
        public static readonly object OrientationHorizontalBox = Orientation.Horizontal;
        public static readonly object ZeroBox = 0;
    }

    /// <summary>Calls back when the keyboard focus enters or leaves an element of a registered type.</summary>
    public static class FocusWithinManager
    {
        public static void RegisterType(Type type, PropertyChangedCallback callback)
        {
            void Handler(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
            {
                if (sender is UIElement element)
                {
                    bool now = element.IsKeyboardFocusWithin;
                    callback(element, new DependencyPropertyChangedEventArgs(UIElement.IsKeyboardFocusWithinProperty, !now, now));
                }
            }

            EventManager.RegisterClassHandler(type, System.Windows.Input.Keyboard.GotKeyboardFocusEvent, new System.Windows.Input.KeyboardFocusChangedEventHandler(Handler), true);
            EventManager.RegisterClassHandler(type, System.Windows.Input.Keyboard.LostKeyboardFocusEvent, new System.Windows.Input.KeyboardFocusChangedEventHandler(Handler), true);
        }
    }

    public static class DependencyPropertyUtilities
    {
        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, object defaultValue, PropertyChangedCallback callback)
            => DependencyProperty.RegisterReadOnly(name, propertyType, ownerType, new PropertyMetadata(defaultValue, callback));

        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, object defaultValue, PropertyChangedCallback callback)
            => DependencyProperty.RegisterAttachedReadOnly(name, propertyType, ownerType, new PropertyMetadata(defaultValue, callback));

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
