using System.Reflection;

namespace cyroRel.Utils.Properties
{
    using System.CodeDom.Compiler;

    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Resources
    {

        private static System.Resources.ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("cyroRel.Utils.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        internal static string FormatDuration_Day
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Day", resourceCulture);
            }
        }
        internal static string FormatDuration_Days
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Days", resourceCulture);
            }
        }
        internal static string FormatDuration_Hour
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Hour", resourceCulture);
            }
        }
        internal static string FormatDuration_Hours
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Hours", resourceCulture);
            }
        }
        internal static string FormatDuration_Millisecond
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Millisecond", resourceCulture);
            }
        }
        internal static string FormatDuration_Milliseconds
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Milliseconds", resourceCulture);
            }
        }
        internal static string FormatDuration_Minute
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Minute", resourceCulture);
            }
        }
        internal static string FormatDuration_Minutes
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Minutes", resourceCulture);
            }
        }
        internal static string FormatDuration_NotSet
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_NotSet", resourceCulture);
            }
        }
        internal static string FormatDuration_Second
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Second", resourceCulture);
            }
        }
        internal static string FormatDuration_Seconds
        {
            get
            {
                return ResourceManager.GetString("FormatDuration_Seconds", resourceCulture);
            }
        }
        internal static string cyroRel_Utils_Test_SampleEnum1__Value1
        {
            get
            {
                return ResourceManager.GetString("cyroRel.Utils.Test.SampleEnum1::Value1", resourceCulture);
            }
        }
        internal static string cyroRel_Utils_Test_SampleEnum1__Value2
        {
            get
            {
                return ResourceManager.GetString("cyroRel.Utils.Test.SampleEnum1::Value2", resourceCulture);
            }
        }
        internal static string cyroRel_Utils_WPF_Test_SampleEnum2__Value1
        {
            get
            {
                return ResourceManager.GetString("cyroRel.Utils.WPF.Test.SampleEnum2::Value1", resourceCulture);
            }
        }
        internal static string cyroRel_Utils_WPF_Test_SampleEnum2__Value2
        {
            get
            {
                return ResourceManager.GetString("cyroRel.Utils.WPF.Test.SampleEnum2::Value2", resourceCulture);
            }
        }
    }
}
