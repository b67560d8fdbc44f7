/*
 * Maps an icon source string to one of five packed-resource icons and classifies it. Lookups match
 * the source exactly against each icon's URI. Unmatched sources fall back to the first entry, the
 * generic template icon. The classifier treats a source equal to the file extension as the system
 * default. It treats a known URI as predefined, and anything else as custom.
 */
using System;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class DocTemplateIconBuilder : IDocTemplateIconBuilder
    {
        /// <summary>
        /// Index 0 is the fallback used by GetPredefinedIconOrDefault, so reordering this array
        /// changes the default icon.
        /// </summary>
        private static PredefinedIcon[] _predefinedIcons =
        {
            new PredefinedIcon(Localization.DocTemplates_Icon_GenericTemplate,  @"pack://application:,,,/cyroRel.Resources;Component/Icons/document_template_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_GenericDocument,  @"pack://application:,,,/cyroRel.Resources;Component/Icons/doc_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_NotFound,         @"pack://application:,,,/cyroRel.Resources;Component/Icons/delete_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_cyroRel,      @"pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_Message,          @"pack://application:,,,/cyroRel.Resources;Component/Icons/mailbox_32.png")
        };

        public PredefinedIcon[] PredefinedIcons => _predefinedIcons;

        /// <summary>
        /// Matching is ordinal and case-sensitive; a null or unlisted source yields null, since
        /// every URI here is non-null and distinct.
        /// </summary>
        public PredefinedIcon GetPredefinedIcon(string iconSource) => _predefinedIcons.SingleOrDefault(a => string.Equals(a.Uri, iconSource));

        /// <summary>
        /// For example, "doc_32" alone is not a full URI, so it finds nothing and returns the
        /// document_template_32 entry.
        /// </summary>
        public PredefinedIcon GetPredefinedIconOrDefault(string iconSource) => GetPredefinedIcon(iconSource) ?? _predefinedIcons[0];

        public IconTypeValues DetectIconType(string iconSource, string fileExtension)
        {
            // The extension test runs first, so a source matching both the extension and a URI
            // counts as SystemDefault; two nulls also compare equal here.
            if (string.Equals(iconSource, fileExtension))
                return IconTypeValues.SystemDefault;
            if (GetPredefinedIcon(iconSource) != null)
                return IconTypeValues.SystemPredefined;
            return IconTypeValues.Custom;
        }

        /// <summary>
        /// Returns the URI string as object, never null, because the fallback entry always exists.
        /// </summary>
        public object GetSystemPredefinedIconOrDefault(string iconSource) => GetPredefinedIconOrDefault(iconSource).Uri;

        public class PredefinedIcon
        {
            public PredefinedIcon(string name, string uri)
            {
                Name = name;
                Uri = uri;
            }

            public string Name { get; }
            public string Uri { get; }
        }

        public enum IconTypeValues
        {
            SystemDefault,
            SystemPredefined,
            Custom
        }
    }
}
