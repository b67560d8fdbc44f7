/*
 * Resolves the column width for a field: a nonzero width stored on the settings wins, otherwise
 * the width of the same field in the default format is used. Defaults for each of the three field
 * kinds are read once into a static dictionary keyed by field and reused on later calls. The
 * Generic methods dispatch on the runtime subtype, and any other type gets 0 as its default and
 * its own stored width as its current width.
 */
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Some custom extension methods for the FieldViewSettings contract.
    /// </summary>
    public static class FieldViewSettingsExtensions
    {
        /// <summary>
        /// Each cache stays null until first use and, once filled, keeps its values for the rest of
        /// the process, so later changes to the defaults are not seen.
        /// </summary>
        private static Dictionary<ElementField, int>  defaultElementColumnWidth;
        private static Dictionary<DocumentField, int> defaultDocumentColumnWidth;
        private static Dictionary<MailField, int>     defaultMailColumnWidth;

        public static int DefaultColumnWidth(this ElementFieldViewSettings settings)
        {
            if (null == settings)
            {
                return 0;
            }

            // ??= builds the dictionary only while the field is null; if the default format or its
            // list is null, the cache stays null and the next call tries again. ToDictionary
            // throws ArgumentException if the defaults list one field twice.
            defaultElementColumnWidth ??= ElementFormat
                .GetCompleteDefaultElementFormat()?.ElementFieldViewSettings?
                .ToDictionary(a => a.Field, a => a.ColumnWidth);

            // A field missing from the defaults, or no defaults at all, gives 0.
            if (defaultElementColumnWidth != null && defaultElementColumnWidth.TryGetValue(settings.Field, out int width))
            {
                return width;
            }

            return 0;
        }

        public static int DefaultColumnWidth(this DocumentFieldViewSettings settings)
        {
            if (null == settings)
            {
                return 0;
            }

            defaultDocumentColumnWidth ??= ElementFormat
                .GetCompleteDefaultElementFormat()?.DocumentFieldViewSettings?
                .ToDictionary(a => a.Field, a => a.ColumnWidth);

            if (defaultDocumentColumnWidth != null && defaultDocumentColumnWidth.TryGetValue(settings.Field, out int width))
            {
                return width;
            }

            return 0;
        }

        public static int DefaultColumnWidth(this MailFieldViewSettings settings)
        {
            if (null == settings)
            {
                return 0;
            }

            // Unlike the other two, the mail defaults pass without null checks, so this relies on
            // GetDefaultMailViewSettings returning a sequence.
            defaultMailColumnWidth ??= MailFieldViewSettings
                .GetDefaultMailViewSettings()
                .ToDictionary(a => a.Field, a => a.ColumnWidth);

            if (defaultMailColumnWidth.TryGetValue(settings.Field, out var width))
            {
                return width;
            }

            return 0;
        }

        public static int DefaultColumnWidthGeneric(this FieldViewSettings settings)
        {
            // A null argument matches no type pattern and falls through to the default 0.
            switch (settings)
            {
                case ElementFieldViewSettings elementFieldViewSettings:
                    return elementFieldViewSettings.DefaultColumnWidth();
                case DocumentFieldViewSettings documentFieldViewSettings:
                    return documentFieldViewSettings.DefaultColumnWidth();
                case MailFieldViewSettings mailFieldViewSettings:
                    return mailFieldViewSettings.DefaultColumnWidth();
                default:
                    return 0;
            }
        }

        public static int CurrentColumnWidth(this ElementFieldViewSettings settings)
        {
            // A stored width of 0 means unset, so ColumnWidth 0 with a default of 120 gives 120,
            // while ColumnWidth 80 gives 80. A null settings reaches DefaultColumnWidth, which
            // returns 0.
            if (null != settings && settings.ColumnWidth != 0)
            {
                return settings.ColumnWidth;
            }

            return settings.DefaultColumnWidth();
        }

        public static int CurrentColumnWidth(this DocumentFieldViewSettings settings)
        {
            if (null != settings && settings.ColumnWidth != 0)
            {
                return settings.ColumnWidth;
            }

            return settings.DefaultColumnWidth();
        }

        public static int CurrentColumnWidth(this MailFieldViewSettings settings)
        {
            if (null != settings && settings.ColumnWidth != 0)
            {
                return settings.ColumnWidth;
            }

            return settings.DefaultColumnWidth();
        }

        public static int CurrentColumnWidthGeneric(this FieldViewSettings settings)
        {
            if (null == settings)
            {
                return 0;
            }

            switch (settings)
            {
                case ElementFieldViewSettings elementFieldViewSettings:
                    return elementFieldViewSettings.CurrentColumnWidth();
                case DocumentFieldViewSettings documentFieldViewSettings:
                    return documentFieldViewSettings.CurrentColumnWidth();
                case MailFieldViewSettings mailFieldViewSettings:
                    return mailFieldViewSettings.CurrentColumnWidth();
                default:
                {
                    // Both branches yield ColumnWidth, so the base class or any other subtype
                    // reports its own width, 0 included, without a default lookup.
                    return 0 == settings.ColumnWidth
                        ? 0
                        : settings.ColumnWidth;
                }

            }
        }
    }
}
