/*
 * Finds the enabled plugin registered on an element format for a given plugin class. The plugin
 * name is read first from the class's export attributes and, failing that, from an export metadata
 * entry called Name. If no name is found the result is null; otherwise the element format's plugin
 * list supplies its first enabled plugin of that name.
 */
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;

namespace cyroRel.API
{
    public static class ElementFormatExtensions
    {
        public static ElementFormatPluginInfo GetPluginInfo<T>(this ElementFormat elementFormat)
        {
            return GetPluginInfoType(elementFormat, typeof(T));
        }

        /// <summary>
        /// Uses the runtime type of the instance, so a subclass is looked up by its own attributes;
        /// a null instance throws NullReferenceException.
        /// </summary>
        public static ElementFormatPluginInfo GetPluginInfo(this ElementFormat elementFormat, object instance)
        {
            return GetPluginInfoType(elementFormat, instance.GetType());
        }

        private static ElementFormatPluginInfo GetPluginInfoType(ElementFormat elementFormat, Type type)
        {
            var typeName = FindNameFromExportAttribute(type);

            if (typeName == null)
            {
                typeName = FindNameFromExportMetadataAttribute(type);
            }

            if (typeName == null)
            {
                return null;
            }

            return FetchFirstEnabledPlugin(elementFormat, typeName);
        }

        /// <summary>
        /// Walks every export attribute, inherited ones included, and overwrites the name at each
        /// match, so the last match in the returned order decides; returns null when none of the
        /// five checked kinds is present.
        /// </summary>
        internal static string FindNameFromExportAttribute(Type type)
        {
            string name = null;
            ExportAttribute[] attributes = type.GetCustomAttributes(true).OfType<ExportAttribute>().ToArray();
            foreach (ExportAttribute attr in attributes)
            {
                cyroRel.API.Plugins.IPluginMetadata ifPluginMetadata = attr as cyroRel.API.Plugins.IPluginMetadata;
                if (ifPluginMetadata != null)
                {
                    name = ifPluginMetadata.Name;
                }
                cyroRel.API.Plugins.ExportClassificationAttribute exportClassification = attr as cyroRel.API.Plugins.ExportClassificationAttribute;
                if (exportClassification != null)
                {
                    name = exportClassification.Name;
                }
                cyroRel.API.Plugins.ExportClassificationWpfAttribute exportClassificationWpf = attr as cyroRel.API.Plugins.ExportClassificationWpfAttribute;
                if (exportClassificationWpf != null)
                {
                    name = exportClassificationWpf.Name;
                }
                cyroRel.API.Plugins.ExportExtraAttributeEditorControl exportExtraAttribEditor = attr as cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
                if (exportExtraAttribEditor != null)
                {
                    name = exportExtraAttribEditor.Name;
                }
                cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpfAttribute exportExtraAttribEditorWpf = attr as cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpfAttribute;
                if (exportExtraAttribEditorWpf != null)
                {
                    name = exportExtraAttribEditorWpf.Name;
                }
            }
            return name;
        }

        internal static string FindNameFromExportMetadataAttribute(Type type)
        {
            // Only an ExportMetadata entry whose key is exactly Name counts; its value is turned
            // into a string, and a missing entry or a null value gives null.
            var nameAttribute = Attribute.GetCustomAttributes(type, typeof(ExportMetadataAttribute))
                    .Cast<ExportMetadataAttribute>()
                    .FirstOrDefault(a => a.Name == "Name");
            return nameAttribute?.Value?.ToString();
        }

        internal static ElementFormatPluginInfo FetchFirstEnabledPlugin(ElementFormat elementFormat, string name)
        {
            // Returns whatever the plugin list finds, including null when no enabled plugin has
            // that name.
            var pluginInfo = elementFormat.Plugins.GetFirstEnabledPlugin(name);
            if (pluginInfo != null)
            {
                return pluginInfo;
            }

            return null;
        }
    }
}
