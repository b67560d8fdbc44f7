/*
 * Lookup helpers that find a format's field view settings, mail settings, plugin entries and
 * search-result extra fields, returning null or a default instead of throwing when the source
 * object or list is null. Lookups by name go through EqualsCommonName, so names match ordinally
 * and ignore case, while lookups by field compare with ==. The GetValue overloads read a value
 * from a setting that may be missing, so a GetSetting result can be used without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
    public static class ElementFormatExtensions
    {
        public static ElementFieldViewSettings GetSetting(this ElementFormat self, ElementField field)
        {
            // A null format and a null list both give null; List.Find returns the first setting
            // whose Field matches, or null when none does.
            return self?.ElementFieldViewSettings?.Find(a => field == a.Field);
        }

        public static DocumentFieldViewSettings GetSetting(this ElementFormat self, DocumentField field)
        {
            return self?.DocumentFieldViewSettings?.Find(a => field == a.Field);
        }

        public static string GetMailFieldCommonName(this List<MailFieldViewSettings> mailSettings, MailField field)
        {
            // A missing setting and a null CommonName both become an empty string, so callers
            // never get null.
            return mailSettings.GetSetting(field)?.CommonName ?? "";
        }

        public static MailFieldViewSettings GetSetting(this List<MailFieldViewSettings> mailSettings, MailField field)
        {
            return mailSettings?.Find(a => a.Field == field);
        }

        public static ElementFieldViewSettings GetElementSettings(this ElementFormat self, string commonName)
        {
            // There is no ?. after the list because the lookup it calls checks its own source for
            // null.
            return self?.ElementFieldViewSettings.GetFirstFieldViewSettings<ElementFieldViewSettings>(commonName);
        }

        public static DocumentFieldViewSettings GetDocumentSettings(this ElementFormat self, string commonName)
        {
            return self?.DocumentFieldViewSettings.GetFirstFieldViewSettings<DocumentFieldViewSettings>(commonName);
        }

        public static ElementFormatPluginInfo GetFirstPlugin(this List<ElementFormatPluginInfo> self, string pluginNameName)
        {
            // string.Equals treats two nulls as equal, so a null name matches an entry whose
            // PluginName is null.
            return self?.Find(a => pluginNameName.EqualsCommonName(a.PluginName));
        }

        public static ElementFormatPluginInfo GetFirstEnabledPlugin(this List<ElementFormatPluginInfo> self, string pluginNameName)
        {
            return self?.Find(a => a.IsEnabled && pluginNameName.EqualsCommonName(a.PluginName));
        }

        public static T GetFirstFieldViewSettings<T>(this List<T> self, string commonName) where T : FieldViewSettings
        {
            return self?.Find(a => commonName.EqualsCommonName(a.CommonName));
        }

        public static T GetFirstFieldViewSettings<T>(this IEnumerable<T> self, string commonName) where T : FieldViewSettings
        {
            return self?.FirstOrDefault(a => commonName.EqualsCommonName(a.CommonName));
        }

        public static T GetSingleFieldViewSettings<T>(this IEnumerable<T> self, string commonName) where T : FieldViewSettings
        {
            // SingleOrDefault throws InvalidOperationException when two or more entries share the
            // name.
            return self?.SingleOrDefault(a => commonName.EqualsCommonName(a.CommonName));
        }

        public static IEnumerable<T> GetAllFieldViewSettings<T>(this IEnumerable<T> self, string commonName) where T : FieldViewSettings
        {
            // A null source becomes an empty array, so callers can enumerate the result without a
            // null check. The Where filter runs lazily, only when the result is enumerated.
            return self?.Where(a => commonName.EqualsCommonName(a.CommonName)) ?? Array.Empty<T>();
        }

        public static bool EqualsCommonName(this string commonNameA, string commonNameB)
        {
            // The match is ordinal and ignores case: "Title" equals "TITLE", and null equals null,
            // but null does not equal an empty string.
            return string.Equals(commonNameA, commonNameB, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWithCommonName(this string commonNameA, string commonNameB)
        {
            // A null name only starts with null. A null prefix counts as empty, so every non-null
            // name starts with it. For example, "SubjectLine" starts with "subject".
            if (commonNameA == null)
                return commonNameB == null;
            return commonNameA.StartsWith(commonNameB ?? "", StringComparison.OrdinalIgnoreCase);
        }

        public static SearchResultItemExtraField GetExtraField(this SearchResultItem self, ElementField field)
        {
            return self?.ExtraFields?.Find(a => field == a.ElementField);
        }

        public static SearchResultItemExtraField GetExtraField(this SearchResultItem self, DocumentField field)
        {
            return self?.ExtraFields?.Find(a => field == a.DocumentField);
        }

        public static T GetValue<T>(this ElementFieldViewSettings self, Func<ElementFieldViewSettings, T> get, T defaultValueIfSettingNull = default(T))
        {
            if (self != null)
            {
                return get(self);
            }
            return defaultValueIfSettingNull;
        }

        public static T GetValue<T>(this DocumentFieldViewSettings self, Func<DocumentFieldViewSettings, T> get, T defaultValueIfSettingNull = default(T))
        {
            if (self != null)
            {
                return get(self);
            }
            return defaultValueIfSettingNull;
        }
    }
}
