// Clone of the document/element field view settings, which FieldSelectionViewModel (ShowModifyFieldWindow: the
// modify window edits a copy) calls. A member-by-member copy of the shared FieldViewSettings members (the list of
// 048's FieldViewSettings copy constructor), the field and the visibility (048's copy constructors of the two
// subtypes are obsolete with error).
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.FieldSelection
{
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
