/*
 * Computes flag masks that say where element, document and mail fields may appear, choosing the
 * flags from the field kind alone. The settings-taking overloads pass the field to private
 * nullable overloads, which return null when there is no field and otherwise defer to the value
 * overloads that hold the real mapping. IsVisible checks whether a settings object's stored
 * Visibility overlaps the computed mask. The Initialize extensions set column name, field and
 * Visibility, then refresh the legacy Visible flag afterwards.
 */
using System;

namespace Nornenia.Unify.Common
{
    public static class VisibilityMaskBuilder
    {
        /// <summary>
        /// Picks the overload from the runtime type and boxes the typed mask as Enum; a null
        /// argument or any other settings type yields null.
        /// </summary>
        public static Enum Build(FieldViewSettings elementOrDocumentFieldViewSettings)
        {
            if (elementOrDocumentFieldViewSettings is ElementFieldViewSettings elementSettings)
            {
                return Build(elementSettings.Field);
            }

            if (elementOrDocumentFieldViewSettings is DocumentFieldViewSettings documentSettings)
            {
                return Build(documentSettings.Field);
            }

            if (elementOrDocumentFieldViewSettings is MailFieldViewSettings mailSettings)
            {
                return Build(mailSettings.Field);
            }

            return null;
        }

        /// <summary>
        /// For null settings, settings?.Field becomes a nullable field with no value, which selects
        /// the private overload and returns null rather than throwing.
        /// </summary>
        public static ElementVisibility? Build(ElementFieldViewSettings settings)
        {
            return Build(settings?.Field);
        }

        /// <summary>
        /// Unlike Build, this dereferences settings directly, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static ElementVisibility BuildNotNull(ElementFieldViewSettings settings)
        {
            return Build(settings.Field);
        }

        /// <summary>
        /// Returns null when there is no field value; otherwise the result comes from the mapping
        /// overload below.
        /// </summary>
        private static ElementVisibility? Build(ElementField? field)
        {
            if (!field.HasValue)
            {
                return null;
            }

            return Build(field.Value);
        }

        /// <summary>
        /// The four listed fields also get Properties; every other field gets the same mask without
        /// it. For example, FileSize includes Properties, while any field not in the list omits it.
        /// </summary>
        public static ElementVisibility Build(ElementField field)
        {
            if (field == ElementField.FileSize || field == ElementField.DisplayPath 
                || field == ElementField.CreatorName || field == ElementField.ModifiedName)
            {
                return ElementVisibility.NewClassification | ElementVisibility.EditClassification | ElementVisibility.Properties | ElementVisibility.ElementToolTip | ElementVisibility.SearchResult;
            }
            return ElementVisibility.NewClassification | ElementVisibility.EditClassification | ElementVisibility.ElementToolTip | ElementVisibility.SearchResult;
        }

        public static DocumentVisibility? Build(DocumentFieldViewSettings settings)
        {
            return Build(settings?.Field);
        }

        public static DocumentVisibility BuildNotNull(DocumentFieldViewSettings settings)
        {
            return Build(settings.Field);
        }

        private static DocumentVisibility? Build(DocumentField? field)
        {
            if (!field.HasValue)
            {
                return null;
            }

            return Build(field.Value);
        }

        /// <summary>
        /// The seven listed fields add Properties; all fields, listed or not, get both grid flags
        /// plus classification, tooltip and search result.
        /// </summary>
        public static DocumentVisibility Build(DocumentField field)
        {
            switch (field)
            {
                case DocumentField.FileSize:
                case DocumentField.CreatorName:
                case DocumentField.CreationDate:
                case DocumentField.Version:
                case DocumentField.ModifiedDate:
                case DocumentField.ModifiedName:
                case DocumentField.Extension:
                    return DocumentVisibility.NewClassification
                        | DocumentVisibility.EditClassification | DocumentVisibility.Properties | DocumentVisibility.DocumentToolTip | DocumentVisibility.SearchResult
                        | DocumentVisibility.VersionGrid | DocumentVisibility.DocumentGrid;

                default:
                    return DocumentVisibility.NewClassification
                        | DocumentVisibility.EditClassification  | DocumentVisibility.DocumentToolTip | DocumentVisibility.SearchResult
                        | DocumentVisibility.VersionGrid | DocumentVisibility.DocumentGrid;
            }
        }

        public static MailVisibility? Build(MailFieldViewSettings settings)
        {
            return Build(settings?.Field);
        }

        public static MailVisibility BuildNotNull(MailFieldViewSettings settings)
        {
            return Build(settings.Field);
        }

        private static MailVisibility? Build(MailField? field)
        {
            if (!field.HasValue)
            {
                return null;
            }

            return Build(field.Value);
        }

        /// <summary>
        /// The listed mail fields map to MailVisibility.Default. NotSet, FileSize and any unlisted
        /// value return 0, meaning no flags.
        /// </summary>
        public static MailVisibility Build(MailField field)
        {
            switch (field)
            {
                case MailField.ReceivedDate:
                case MailField.From:
                case MailField.Subject:
                case MailField.To:
                case MailField.CC:
                case MailField.BCC:
                case MailField.AttachmentCount:
                    return MailVisibility.Default;

                case MailField.NotSet:
                case MailField.FileSize:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Parses the column name case-insensitively, and null is turned into an empty string that
        /// fails to parse. Enum.TryParse also accepts numeric strings. Unlike Build(DocumentField),
        /// no branch here sets NewClassification.
        /// </summary>
        public static DocumentVisibility BuildForFlatAU(string columnName)
        {
            DocumentField? documentField = Enum.TryParse((columnName ?? ""), true, out DocumentField documentFieldValue) ? documentFieldValue : null;

            // For example, "filesize" parses to FileSize and gets Properties, while a name that
            // fails to parse falls through to the fallback mask below.
            if (documentField is DocumentField field)
            {
                switch (field)
                {
                    case DocumentField.FileSize:
                    case DocumentField.CreatorName:
                    case DocumentField.CreationDate:
                    case DocumentField.Version:
                    case DocumentField.ModifiedDate:
                    case DocumentField.ModifiedName:
                    case DocumentField.Extension:
                        return DocumentVisibility.EditClassification
                            | DocumentVisibility.Properties | DocumentVisibility.DocumentToolTip | DocumentVisibility.SearchResult
                            | DocumentVisibility.VersionGrid | DocumentVisibility.DocumentGrid;

                    default:
                        return DocumentVisibility.EditClassification
                            | DocumentVisibility.DocumentToolTip | DocumentVisibility.SearchResult
                            | DocumentVisibility.VersionGrid | DocumentVisibility.DocumentGrid;
                }
            }

            // Matches the default branch, so parse failure and an unlisted field give identical
            // results.
            return DocumentVisibility.EditClassification
                        | DocumentVisibility.DocumentToolTip | DocumentVisibility.SearchResult
                        | DocumentVisibility.VersionGrid | DocumentVisibility.DocumentGrid;
        }

        /// <summary>
        /// Returns true only when the stored Visibility shares at least one flag with the computed
        /// mask. For example, a stored value of Properties alone on a field outside the seven
        /// listed gives 0, so the result is false.
        /// </summary>
        public static bool IsVisible(DocumentFieldViewSettings settings)
        {
            if (settings is null)
            {
                return false;
            }

            return (BuildNotNull(settings) & settings.Visibility) != 0;
        }

        /// <summary>
        /// Same rule as the document overload, using the element mapping.
        /// </summary>
        public static bool IsVisible(ElementFieldViewSettings settings)
        {
            if (settings is null)
            {
                return false;
            }
            return (BuildNotNull(settings) & settings.Visibility) != 0;
        }

        /// <summary>
        /// Mutates and returns the same instance, so calls can be chained.
        /// </summary>
        public static ElementFieldViewSettings Initialize(this ElementFieldViewSettings me, ElementField field, bool visible = true)
        {
            me.ColumnName = field.ToString();
            me.Field = field;
            // the view settings fill UI lists which have fixed configurations for "mandatory visible" fields, so no DefaultVisible check needed

            if (visible)
            {
                me.Visibility = Build(field);
            }
            else
            {
                // Hidden means no flags at all, which IsVisible reports as false.
                me.Visibility = 0;
            }

            //to be obsoleted
            CalculateObsolete(me);

            return me;
        }

        [Obsolete("Updates the old Visible flag from the Visibility enum!")]
        private static void CalculateObsolete(ElementFieldViewSettings me)
        {
            // Copies the instance's own IsVisible result into the older Visible property.
            me.Visible = me.IsVisible();
        }

        public static DocumentFieldViewSettings Initialize(this DocumentFieldViewSettings me, DocumentField field, bool visible = true)
        {
            me.ColumnName = field.ToString();
            me.Field = field;
            // the view settings fill UI lists which have fixed configurations for "mandatory visible" fields, so no DefaultVisible check needed

            if (visible)
            {
                me.Visibility = Build(field);
            }
            else
            {
                me.Visibility = 0;
            }

            //to be obsoleted
            CalculateObsolete(me);

            return me;
        }

        [Obsolete("Updates the old Visible flag from the Visibility enum!")]
        private static void CalculateObsolete(DocumentFieldViewSettings me)
        {
            // Runs after Visibility has been assigned in Initialize.
            me.Visible = me.IsVisible();
            // Every document Initialize call also resets IsSearchField to false, whatever its
            // previous value.
            me.IsSearchField = false;
        }
    }
}
