using SearchValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms
{
    public static class SearchFormFieldTypeExtensions
    {
        /// <summary>
        /// The search value type of a search form field type, mapped by meaning (the two enums number their members
        /// differently): text kinds give String, date-only kinds Date, whole-number kinds Number, Double Decimal, the
        /// rest their namesake.
        /// </summary>
        public static SearchValueType ToSearchValueType(this SearchFormFieldTypeEnum fieldType) => fieldType switch
        {
            SearchFormFieldTypeEnum.String or SearchFormFieldTypeEnum.Mixed or SearchFormFieldTypeEnum.Text or SearchFormFieldTypeEnum.BigText
                or SearchFormFieldTypeEnum.String1 or SearchFormFieldTypeEnum.Text1 => SearchValueType.String,
            SearchFormFieldTypeEnum.DateTime => SearchValueType.DateTime,
            SearchFormFieldTypeEnum.Date1 => SearchValueType.Date,
            SearchFormFieldTypeEnum.Decimal or SearchFormFieldTypeEnum.Double => SearchValueType.Decimal,
            SearchFormFieldTypeEnum.Numeric or SearchFormFieldTypeEnum.Int1 => SearchValueType.Number,
            SearchFormFieldTypeEnum.NumericArray => SearchValueType.NumberArray,
            SearchFormFieldTypeEnum.StringLitteral => SearchValueType.StringLiteral,
            SearchFormFieldTypeEnum.GeoPoint => SearchValueType.GeoPoint,
            SearchFormFieldTypeEnum.GeoArea => SearchValueType.GeoArea,
            SearchFormFieldTypeEnum.StringFieldOnly => SearchValueType.StringFieldOnly,
            SearchFormFieldTypeEnum.DecimalFieldOnly => SearchValueType.DecimalFieldOnly,
            _ => SearchValueType.NotSet,
        };

        /// <summary>The value type of a search form attribute (DisplayContextorDDViewModel): that of its field type.</summary>
        extension(SearchFormAttribute attribute)
        {
            public SearchValueType AsValueType => attribute.FieldType.ToSearchValueType();
        }
    }
}
