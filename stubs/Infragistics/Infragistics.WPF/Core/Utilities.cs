// Stand-in for the Infragistics WPF core (InfragisticsWPF: Infragistics.Windows.Utilities, licensing, helpers), not served by any registry.
// Only the members the product and the repo's Infragistics fragments use.
namespace Infragistics.Windows
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>Visual-tree and type helpers.</summary>
    public static class Utilities
    {
        /// <summary>The first descendant (depth first) of <paramref name="type"/>; <paramref name="allowSubclassOfType"/> also accepts subclasses.</summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclassOfType)
        {
            return GetDescendant(parent, d => allowSubclassOfType ? type.IsInstanceOfType(d) : d.GetType() == type);
        }

        /// <summary>The first descendant whose Name is <paramref name="name"/>.</summary>
        public static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
        {
            return GetDescendant(parent, d => d is FrameworkElement fe && fe.Name == name) as FrameworkElement;
        }

        /// <summary>The nearest ancestor (visual, else logical parent) of <paramref name="type"/>.</summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclassOfType)
        {
            DependencyObject current = descendant == null ? null : GetParent(descendant);
            while (current != null)
            {
                if (allowSubclassOfType ? type.IsInstanceOfType(current) : current.GetType() == type)
                    return current;
                current = GetParent(current);
            }

            return null;
        }

        /// <summary>True for the numeric primitive types and decimal (and their nullable forms).</summary>
        public static bool IsNumericType(Type type)
        {
            if (type == null)
                return false;
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>A cursor from a resource of <paramref name="type"/>'s assembly; null when the assembly has no such resource.</summary>
        public static System.Windows.Input.Cursor LoadCursor(Type type, string resourcePath)
        {
            try
            {
                var uri = new Uri("pack://application:,,,/" + type.Assembly.GetName().Name + ";component/" + resourcePath, UriKind.Absolute);
                var info = Application.GetResourceStream(uri);
                return info == null ? null : new System.Windows.Input.Cursor(info.Stream);
            }
            catch (System.IO.IOException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>Checks the licence of <paramref name="type"/> through its LicenseProvider; throws LicenseException when none is granted.</summary>
        public static License ValidateLicense(Type type, object instance)
        {
            return LicenseManager.Validate(type, instance);
        }

        private static DependencyObject GetParent(DependencyObject d)
        {
            if (d is Visual || d is System.Windows.Media.Media3D.Visual3D)
            {
                var p = VisualTreeHelper.GetParent(d);
                if (p != null)
                    return p;
            }

            return LogicalTreeHelper.GetParent(d);
        }

        private static DependencyObject GetDescendant(DependencyObject parent, Func<DependencyObject, bool> match)
        {
            if (parent == null)
                return null;
            int count = parent is Visual || parent is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(parent) : 0;
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (match(child))
                    return child;
                var found = GetDescendant(child, match);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}

namespace Infragistics.Windows.Licensing
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The licence provider of the Infragistics controls. The stand-in holds no licence data and grants nothing:
    /// LicenseManager.Validate on a control that names it throws a LicenseException.
    /// </summary>
    public class UltraLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }
    }

    /// <summary>A granted Infragistics licence (never issued by the stand-in provider).</summary>
    public class UltraLicense : License
    {
        private readonly string key;

        protected UltraLicense(string key)
        {
            this.key = key;
        }

        public override string LicenseKey => this.key;

        public override void Dispose()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class UltraLicenseAttribute : Attribute
    {
        public UltraLicenseAttribute(string productName)
        {
            this.ProductName = productName;
        }

        public string ProductName { get; }
    }
}

namespace Infragistics.Windows.Helpers
{
    using System.Windows;

    public static class ClipboardHelper
    {
        /// <summary>Puts <paramref name="text"/> on the clipboard; false when the clipboard is busy.</summary>
        public static bool SetText(string text)
        {
            try
            {
                Clipboard.SetText(text ?? string.Empty);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }
    }
}

namespace Infragistics.Themes
{
    public abstract class ThemeBase
    {
        /// <summary>A pack URI for the resource <paramref name="location"/> inside the assembly <paramref name="assemblyFullName"/>.</summary>
        public static string BuildLocationString(string assemblyFullName, string location)
        {
            string name = assemblyFullName ?? string.Empty;
            int comma = name.IndexOf(',');
            if (comma >= 0)
                name = name.Substring(0, comma);
            return "pack://application:,,,/" + name + ";component/" + (location ?? string.Empty).TrimStart('/');
        }
    }
}

namespace Infragistics
{
    using System;

    public class CancellableEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
