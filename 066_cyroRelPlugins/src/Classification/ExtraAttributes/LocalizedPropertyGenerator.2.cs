/*
 * Localizes the property grid rows that the Infragistics type-descriptor generator produces. Each
 * display name and description that the Localizer flags is looked up first in the WPF plugin
 * resources and then in the Localization resources. If neither has it, the original text is kept
 * and a warning is logged.
 */
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Plugins.WPF;
using Infragistics.Controls.Editors;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public class LocalizedPropertyGenerator : TypeDescriptorPropertyGenerator
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LocalizedPropertyGenerator));
        /// <summary>
        /// The concatenation yields "{1,-65}", which left-aligns the resource key in a 65-character
        /// column.
        /// </summary>
        private static readonly string logFmt = "property {0} with resource {1," + -65 + "} from {2}: {3}";

        /// <summary>
        /// Items from the base generator are changed in place, and the same list is returned; an
        /// empty list comes back untouched.
        /// </summary>
        public override List<PropertyGridPropertyItem> GenerateProperties(object forObject, PropertyGenerationOptions generationOptions, PropertyGridPropertyItem forPropertyItem)
        {
            List<PropertyGridPropertyItem> infragisticsProperties =
                base.GenerateProperties(forObject, generationOptions, forPropertyItem);

            Localizer localizer = Localizer.Instance;

            foreach (PropertyGridPropertyItem infragisticsProperty in infragisticsProperties)
            {
                if (localizer.NeedsLocalization(infragisticsProperty.DisplayName))
                {
                    infragisticsProperty.DisplayName = TryLocalize(localizer, infragisticsProperty.DisplayName, nameof(infragisticsProperty.DisplayName));
                }

                if (localizer.NeedsLocalization(infragisticsProperty.Description))
                {
                    infragisticsProperty.Description = TryLocalize(localizer, infragisticsProperty.Description, nameof(infragisticsProperty.Description));
                }
            }

            return infragisticsProperties;
        }

        private string TryLocalize(Localizer localizer, string message, string propertyName)
        {
            // One result object serves both lookups. The finally block logs it on every exit path,
            // including when a lookup throws.
            LocalizerResult result = new LocalizerResult();
            try
            {
                System.Resources.ResourceManager wpfResMgr = WPF.Localization.ResourceManager;
                localizer.TryLocalize(wpfResMgr, message, result);
                if (result.HasResult)
                {
                    result.LogAll();
                    // A hit in the WPF resources is logged at debug level, while a hit in the
                    // fallback resources is logged at info level.
                    _log.MyDebug(logFmt, logArgs(propertyName, message, typeof(WPF.Localization), result.Result));
                    return result.Result;
                }

                System.Resources.ResourceManager uxResMgr = Localization.ResourceManager;
                localizer.TryLocalize(uxResMgr, message, result);
                if (result.HasResult)
                {
                    result.LogAll();
                    _log.MyInfo(logFmt, logArgs(propertyName, message, typeof(Localization), result.Result));
                    return result.Result;
                }

                // With no match, the caller keeps the unlocalized text.
                _log.Warn("{0} {1} NOT FOUND!", () => new object[] { propertyName, message });
                return message;
            }
            finally
            {
                result.LogAll();
            }
        }

        /// <summary>
        /// Returns a factory, so the argument array and FormatValue run only when it is invoked.
        /// </summary>
        private static Func<object[]> logArgs(string propertyName, string message, Type type, string locValue)
            => () => new object[] { propertyName, message, type.AssemblyQualifiedName, locValue.FormatValue() };
    }
}
