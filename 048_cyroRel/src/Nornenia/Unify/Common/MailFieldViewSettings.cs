/*
 * Describes one mail column: the MailField it shows and, through Visibility, where it is shown, on
 * top of the shared FieldViewSettings members. Type maps a field to its value type, and
 * GetDefaultMailViewSettings builds the default column set straight from the enum. Equality and
 * hashing combine the field, the visibility and the base settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// View settings of the mail columns, shaped like ElementFieldViewSettings and DocumentFieldViewSettings.
    /// </summary>
    [Serializable, ProtoContract]
    public class MailFieldViewSettings : FieldViewSettings, IEquatable<MailFieldViewSettings>
    {
        /// <summary>The mail view has a fixed format id; it is built locally, never fetched.</summary>
        public const int MailFormatId = -1;

        [ProtoMember(1)] public MailField Field { get; set; }
        /// <summary>
        /// A field rather than a property; OptionalField lets formatter deserialisation of data
        /// written without it leave the default value.
        /// </summary>
        [ProtoMember(2), OptionalField(VersionAdded = 7)] public MailVisibility Visibility;

        public MailFieldViewSettings() { }

        public override string ToString() { return GetType().Name + "(" + new { Field, Visibility }.FormatParameters() + ", " + ToStringArguments().FormatParameters() + ")"; }

        public override bool Equals(object obj) { return Equals(obj as MailFieldViewSettings); }
        public bool Equals(MailFieldViewSettings toCompare) { if (toCompare == null) { return false; } return Field == toCompare.Field && Visibility == toCompare.Visibility && base.Equals((FieldViewSettings)toCompare); }
        /// <summary>
        /// XORs the base hash with both members, so equal settings hash equally as long as the base
        /// hash follows base.Equals.
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode() ^ Field.GetHashCode() ^ Visibility.GetHashCode(); }

        /// <summary>
        /// True when the mask built for this setting and Visibility share at least one bit.
        /// </summary>
        public bool IsVisible() { return (VisibilityMaskBuilder.BuildNotNull(this) & Visibility) != 0; }

        /// <summary>
        /// Dates map to DateTime, counts and sizes to Decimal, and NotSet to NotSet; every other
        /// field, such as Subject or From, counts as String.
        /// </summary>
        public static TypeEnum Type(MailField field)
        {
            switch (field)
            {
                case MailField.ReceivedDate:
                case MailField.SentDate:
                case MailField.ModifiedDate:
                    return TypeEnum.DateTime;
                case MailField.AttachmentCount:
                case MailField.Version:
                case MailField.FileSize:
                    return TypeEnum.Decimal;
                case MailField.NotSet:
                    return TypeEnum.NotSet;
                default:
                    return TypeEnum.String;
            }
        }

        /// <summary>One setting per mail field (NotSet left out), in field order, with the default visibility.</summary>
        public static List<MailFieldViewSettings> GetDefaultMailViewSettings()
        {
            // Captured by the lambda and incremented once per kept field, so the columns get Order
            // 0, 1, 2 and so on, in the order Enum.GetValues returns; ToList runs the query only
            // once.
            int order = 0;
            return Enum.GetValues(typeof(MailField)).Cast<MailField>()
                .Where(f => f != MailField.NotSet)
                .Select(f =>
                {
                    var s = new MailFieldViewSettings
                    {
                        Field = f,
                        Caption = f.ToString(),
                        CommonName = f.ToString(),
                        ColumnName = f.ToString(),
                        Order = order++,
                        ColumnWidth = 100,
                        SystemField = true,
                        ReadOnly = true,
                    };
                    return s.SetDefaultVisibility();
                })
                .ToList();
        }
    }
}
