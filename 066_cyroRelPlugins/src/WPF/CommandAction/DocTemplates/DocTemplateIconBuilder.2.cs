/*
 * Maps icon source strings to a fixed set of five built-in icons, each a localized name paired
 * with a resource pack URI, and sorts any icon source into system default, built-in or custom.
 * Lookups match the URI exactly and case-sensitively. GetPredefinedIconOrDefault and
 * GetSystemPredefinedIconOrDefault fall back to the first entry when nothing matches.
 */
using System.Linq;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public class DocTemplateIconBuilder : IDocTemplateIconBuilder
    {
        public class PredefinedIcon
        {
            public string Name { get; }
            public string Uri { get; }

            public PredefinedIcon(string name, string uri)
            {
                Name = name;
                Uri = uri;
            }
        }

        public enum IconTypeValues
        {
            SystemDefault = 0,
            SystemPredefined = 1,
            Custom = 2,
        }

        private static PredefinedIcon[] _predefinedIcons = {
            new PredefinedIcon(Localization.DocTemplates_Icon_GenericTemplate, "pack://application:,,,/cyroRel.Resources;Component/Icons/document_template_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_GenericDocument, "pack://application:,,,/cyroRel.Resources;Component/Icons/doc_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_NotFound, "pack://application:,,,/cyroRel.Resources;Component/Icons/delete_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_cyroRel, "pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_32.png"),
            new PredefinedIcon(Localization.DocTemplates_Icon_Message, "pack://application:,,,/cyroRel.Resources;Component/Icons/mailbox_32.png")
        };

        public PredefinedIcon[] PredefinedIcons => _predefinedIcons;

        public PredefinedIcon GetPredefinedIcon(string iconSource)
        {
            // SingleOrDefault yields null when no URI matches, such as for a null source, but
            // throws if two entries share a URI, so the URIs in the array must stay distinct.
            return _predefinedIcons.SingleOrDefault(a => string.Equals(a.Uri, iconSource));
        }

        public PredefinedIcon GetPredefinedIconOrDefault(string iconSource)
        {
            // The fallback is the entry at index 0, so reordering the array changes the default
            // icon.
            return GetPredefinedIcon(iconSource) ?? _predefinedIcons[0];
        }

        public IconTypeValues DetectIconType(string iconSource, string fileExtension)
        {
            // This check runs before the built-in lookup, so a source equal to the file extension
            // is always SystemDefault; two null strings also compare equal here.
            if (string.Equals(iconSource, fileExtension))
            {
                return IconTypeValues.SystemDefault;
            }
            if (GetPredefinedIcon(iconSource) != null)
            {
                return IconTypeValues.SystemPredefined;
            }
            return IconTypeValues.Custom;
        }

        public object GetSystemPredefinedIconOrDefault(string iconSource)
        {
            // Never null thanks to the fallback, so an unknown source such as a custom path yields
            // the generic template URI.
            var icon = GetPredefinedIconOrDefault(iconSource);
            return icon.Uri;
        }
    }
}
