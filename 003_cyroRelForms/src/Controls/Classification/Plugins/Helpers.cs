using System.Windows;
// using Aga.Controls.Tree; -- not built: names what exists nowhere
using cyroRel.API;
// using cyroRel.API.WCF.NET; -- not built: names what exists nowhere
using cyroRel.Resources;
// using cyroRel.ShPg.BOL; -- not built: names what exists nowhere
// using cyroRel.ShPg.BOL.Predefined; -- not built: names what exists nowhere
using cyroRel.SharedRibbon;
using cyroRel.Utils;
// using cyroRel.Utils.Cmd; -- not built: names what exists nowhere
// using cyroRel.Utils.DataAccessorFlags; -- not built: names what exists nowhere
// using cyroRel.Utils.Interop.XmlSerializer; -- not built: names what exists nowhere
// using cyroRel.Utils.Localization; -- not built: names what exists nowhere
// using cyroRel.Utils.Predefined; -- not built: names what exists nowhere
// using cyroRel.Utils.Privileges; -- not built: names what exists nowhere
using log4net;
using Microsoft.Win32;
using Nornenia.Unify.Common;
// using Nornenia.Unify.Common.Classifications; -- not built: names what exists nowhere
// using Nornenia.Unify.Common.Structures; -- not built: names what exists nowhere
// using Nornenia.Unify.Common.Units; -- not built: names what exists nowhere
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Diagnostics;
using System.Reflection.Metadata;
using System.Xml.XPath;
// using Curion.WPF.Windows; -- not built: names what exists nowhere

namespace cyroRel.Forms.Controls.Classification.Plugins
{
    /// <summary>
    /// Looks up the plugin configuration that matches the MEF "Name" export metadata on a plugin's
    /// class.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Returns null when the class has no "Name" metadata or when no enabled plugin of that
        /// name exists in the element format.
        /// </summary>
        public static ElementFormatPluginInfo? GetPluginInfo(object @class, ElementFormat elementFormat)
        {
            // Only the first "Name" attribute counts; any others are ignored.
            var pluginNameAttribute = ((ExportMetadataAttribute[])Attribute.GetCustomAttributes(@class.GetType(), typeof(ExportMetadataAttribute))).Where(a => a.Name == "Name").FirstOrDefault();
            if (pluginNameAttribute == null)
            {
                return null;
            }
            var info = elementFormat.Plugins.GetFirstEnabledPlugin(pluginNameAttribute.Value.ToString());
            if (info != null)
            {
                return info;
            }
            return null;
        }
    }
}
