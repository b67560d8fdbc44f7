using cyroRel.API.Plugins;
using cyroRel.Common;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Reflection;

namespace cyroRel.Plugins.Helpers
{
    public static class Form
    {
        /// <summary>
        /// Line endings go to \n first, so "\r\n" becomes one break rather than two. "&lt;tabitem"
        /// must be replaced before "&lt;tab", or it would turn into "&lt;boxitem". Example:
        /// "&lt;TabItem Header=\"A\"&gt;" becomes "&lt;box title=\"A\"&gt;".
        /// </summary>
        public static string PrepareLayout(string layout)
        {
            return layout
                .Replace("\r\n", "\n")
                .Replace("\r", "\n")
                .Replace("\n", Environment.NewLine)
                .Replace("\t", string.Empty)
                .Replace("<tabitem", "<box", StringComparison.OrdinalIgnoreCase)
                .Replace("</tabitem>", "</box>", StringComparison.OrdinalIgnoreCase)
                .Replace("<tab", "<box", StringComparison.OrdinalIgnoreCase)
                .Replace("</tab>", "</box>", StringComparison.OrdinalIgnoreCase)
                .Replace(" header=", " title=", StringComparison.OrdinalIgnoreCase);
        }
        #region GetPluginInfo

        /// <summary>
        /// Get the PluginInfo from a type.
        /// 
        /// It looks in the attribute of type T
        /// </summary>
        /// <typeparam name="T">PluginType, cyroRel, should be read by attribute</typeparam>
        /// <param name="elementFormat">ElementFormat to search plugininfo</param>
        /// <returns>PluginInfo or null if not found</returns>
        public static ElementFormatPluginInfo GetPluginInfo<T>(ElementFormat elementFormat)
        {
            var plugintype = typeof(T);
            return GetPluginInfoType(plugintype, elementFormat);
        }


        /// <summary>
        /// Get the PluginInfo from a type.
        /// 
        /// It looks in the attribute of the type from object
        /// </summary>
        /// <param name="class">PluginType, cyroRel, should be read by attribute</param>
        /// <param name="elementFormat">ElementFormat to search plugininfo</param>
        /// <returns>PluginInfo or null if not found</returns>
        public static ElementFormatPluginInfo GetPluginInfo(object @class, ElementFormat elementFormat)
        {
            // Throws NullReferenceException when @class is null.
            var plugintype = @class.GetType();
            return GetPluginInfoType(plugintype, elementFormat);
        }

        /// <summary>
        /// Name resolution order: every export attribute is checked and the last one that yields a
        /// name wins. Only if none does is ExportMetadata "Name" used.
        /// </summary>
        private static ElementFormatPluginInfo GetPluginInfoType(Type type, ElementFormat elementFormat)
        {
            string _pluginname = null;
            // Get Plugin Export Attribute for this class
            foreach (var attribute in type.GetCustomAttributes(true).OfType<ExportAttribute>().ToArray())
            {
                // These checks are not exclusive. An attribute that matches more than one type
                // takes the name from the last matching check.
                if (attribute is IPluginMetadata meta_default)
                {
                    _pluginname = meta_default.Name;
                }

                if (attribute is ExportClassificationAttribute meta_classification)
                {
                    _pluginname = meta_classification.Name;
                }

                if (attribute is ExportClassificationWpfAttribute meta_classification_wpf)
                {
                    _pluginname = meta_classification_wpf.Name;
                }

                if (attribute is ExportExtraAttributeEditorControl meta_extra_attribute)
                {
                    _pluginname = meta_extra_attribute.Name;
                }

                if (attribute is ExportExtraAttributeEditorControlWpfAttribute meta_extra_attribute_wpf)
                {
                    _pluginname = meta_extra_attribute_wpf.Name;
                }
            }
            // if we didnt find a plugin interface search for the simple Name match
            if (_pluginname == null)
            {
                var found_meta_name = ((ExportMetadataAttribute[])Attribute.GetCustomAttributes(type, typeof(ExportMetadataAttribute))).Where(a => a.Name == "Name").FirstOrDefault();
                if (found_meta_name != null)
                {
                    _pluginname = found_meta_name.Value.ToString();
                }
            }

            // Returns the first enabled plugin of the format with that name, or null.
            var pluginon = elementFormat.Plugins.GetFirstEnabledPlugin(_pluginname);
            if (pluginon != null)
            {
                return pluginon;
            }
            return null;
        }

        #endregion
    }
}
