/*
 * Extension methods that read and write the visibility of field view settings while keeping the
 * legacy Visible flag in step. The element, document and mail settings types each carry their own
 * visibility mask. SetVisibility stores the mask and sets Visible from HasAnyFlag on it, and
 * SetDefaultVisibility first builds the mask through VisibilityMaskBuilder. IsVisible uses each
 * subtype's own check and falls back to Visible only for other settings types.
 */
using System;

namespace Nornenia.Unify.Common
{
    public static class VisibilityExtensions
    {
        /// <summary>
        /// The subtype tests come before the fallback. A settings object of any other type is
        /// judged by the legacy Visible flag alone.
        /// </summary>
        public static bool IsVisible(this FieldViewSettings settings)
        {
            if (settings is ElementFieldViewSettings elementSettings)
                return elementSettings.IsVisible();

            if (settings is DocumentFieldViewSettings documentSettings)
                return documentSettings.IsVisible();

            if (settings is MailFieldViewSettings mailSettings)
                return mailSettings.IsVisible();

            return ReadObsoleteVisibility(settings);
        }

        [Obsolete("Reads the obsolete Visible flags")]
        private static bool ReadObsoleteVisibility(FieldViewSettings settings)
        {
            return settings.Visible;
        }

        /// <summary>
        /// Called by every SetVisibility overload to mirror the new mask into the legacy flag.
        /// </summary>
        [Obsolete("Writes the obsolete Visible flags")]
        private static void WriteObsoleteVisibility(FieldViewSettings settings, bool newValue)
        {
            settings.Visible = newValue;
        }

        public static ElementVisibility GetVisibility(this ElementFieldViewSettings settings)
        {
            return settings.Visibility;
        }

        public static DocumentVisibility GetVisibility(this DocumentFieldViewSettings settings)
        {
            return settings.Visibility;
        }

        public static MailVisibility GetVisibility(this MailFieldViewSettings settings)
        {
            return settings.Visibility;
        }

        /// <summary>
        /// Returns the same instance so calls can be chained. Visible is set from HasAnyFlag on the
        /// given mask.
        /// </summary>
        public static ElementFieldViewSettings SetVisibility(this ElementFieldViewSettings settings, ElementVisibility visibility)
        {
            settings.Visibility = visibility;
            WriteObsoleteVisibility(settings, visibility.HasAnyFlag());
            return settings;
        }

        public static DocumentFieldViewSettings SetVisibility(this DocumentFieldViewSettings settings, DocumentVisibility visibility)
        {
            settings.Visibility = visibility;
            WriteObsoleteVisibility(settings, visibility.HasAnyFlag());
            return settings;
        }

        public static MailFieldViewSettings SetVisibility(this MailFieldViewSettings settings, MailVisibility visibility)
        {
            settings.Visibility = visibility;
            WriteObsoleteVisibility(settings, visibility.HasAnyFlag());
            return settings;
        }

        /// <summary>
        /// Builds the mask from the settings with BuildNotNull, then applies it through
        /// SetVisibility, so the legacy flag is updated as well.
        /// </summary>
        public static ElementFieldViewSettings SetDefaultVisibility(this ElementFieldViewSettings settings)
        {
            var visibility = VisibilityMaskBuilder.BuildNotNull(settings);
            return settings.SetVisibility(visibility);
        }

        public static DocumentFieldViewSettings SetDefaultVisibility(this DocumentFieldViewSettings settings)
        {
            var visibility = VisibilityMaskBuilder.BuildNotNull(settings);
            return settings.SetVisibility(visibility);
        }

        public static MailFieldViewSettings SetDefaultVisibility(this MailFieldViewSettings settings)
        {
            var visibility = VisibilityMaskBuilder.BuildNotNull(settings);
            return settings.SetVisibility(visibility);
        }

        /// <summary>
        /// Copies only the legacy Visible and IsSearchField flags and leaves the target's
        /// Visibility mask as it is.
        /// </summary>
        [Obsolete("Clones the obsolete Visible and IsSerachField flags")]
        public static void CloneObsoletesFrom<T>(this T target, T source) where T : FieldViewSettings
        {
            target.Visible = source.Visible;
            target.IsSearchField = source.IsSearchField;
        }
    }
}
