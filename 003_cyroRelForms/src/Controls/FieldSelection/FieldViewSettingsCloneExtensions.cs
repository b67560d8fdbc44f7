using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.FieldSelection
{
    /// <summary>
    /// Copies of the document and element field view settings, for the modify window of FieldSelectionViewModel, which
    /// edits a copy: the shared FieldViewSettings members (those the FieldViewSettings copy constructor copies), the
    /// field and the visibility. The copy constructors of the two subtypes are obsolete with error, so they cannot be
    /// used.
    /// </summary>
    public static class FieldViewSettingsCloneExtensions
    {
        public static DocumentFieldViewSettings Clone(this DocumentFieldViewSettings settings)
            => settings == null ? null : CopyShared(settings, new DocumentFieldViewSettings { Field = settings.Field, Visibility = settings.Visibility });

        public static ElementFieldViewSettings Clone(this ElementFieldViewSettings settings)
            => settings == null ? null : CopyShared(settings, new ElementFieldViewSettings { Field = settings.Field, Visibility = settings.Visibility });

        private static T CopyShared<T>(FieldViewSettings source, T target) where T : FieldViewSettings
        {
            target.Caption = source.Caption;
            target.ColumnWidth = source.ColumnWidth;
            target.Format = source.Format;
            target.IsRequired = source.IsRequired;
            target.IsSearchField = source.IsSearchField;
            target.Order = source.Order;
            target.MaxLength = source.MaxLength;
            target.ExtendedData = source.ExtendedData;
            target.LookupRepositoryId = source.LookupRepositoryId;
            target.CommonName = source.CommonName;
            target.ColumnName = source.ColumnName;
            target.LocID = source.LocID;
            target.ReadOnly = source.ReadOnly;
            target.SystemField = source.SystemField;
            target.IsMultipleSelection = source.IsMultipleSelection;
            target.SeparatorChar = source.SeparatorChar;
            target.ExcludeGlobalSearch = source.ExcludeGlobalSearch;
            return target;
        }
    }
}
