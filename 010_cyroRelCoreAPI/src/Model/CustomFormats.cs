using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// Defines CustomFormats
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomFormats
    {
        /// <summary>
        /// Enum None for value: None
        /// </summary>
        [EnumMember(Value = "None")]
        None = 1,

        /// <summary>
        /// Enum NumberIntegerNumber for value: Number_IntegerNumber
        /// </summary>
        [EnumMember(Value = "Number_IntegerNumber")]
        NumberIntegerNumber = 2,

        /// <summary>
        /// Enum NumberDecimalNumberOneDecimal for value: Number_DecimalNumberOneDecimal
        /// </summary>
        [EnumMember(Value = "Number_DecimalNumberOneDecimal")]
        NumberDecimalNumberOneDecimal = 3,

        /// <summary>
        /// Enum NumberDecimalNumberTwoDecimal for value: Number_DecimalNumberTwoDecimal
        /// </summary>
        [EnumMember(Value = "Number_DecimalNumberTwoDecimal")]
        NumberDecimalNumberTwoDecimal = 4,

        /// <summary>
        /// Enum NumberCurrencyEuroTwoDecimal for value: Number_CurrencyEuroTwoDecimal
        /// </summary>
        [EnumMember(Value = "Number_CurrencyEuroTwoDecimal")]
        NumberCurrencyEuroTwoDecimal = 5,

        /// <summary>
        /// Enum NumberCurrencyDollarTwoDecimal for value: Number_CurrencyDollarTwoDecimal
        /// </summary>
        [EnumMember(Value = "Number_CurrencyDollarTwoDecimal")]
        NumberCurrencyDollarTwoDecimal = 6,

        /// <summary>
        /// Enum DateDate for value: Date_Date
        /// </summary>
        [EnumMember(Value = "Date_Date")]
        DateDate = 7,

        /// <summary>
        /// Enum DateTime for value: Date_Time
        /// </summary>
        [EnumMember(Value = "Date_Time")]
        DateTime = 8,

        /// <summary>
        /// Enum TextText for value: Text_Text
        /// </summary>
        [EnumMember(Value = "Text_Text")]
        TextText = 9,

        /// <summary>
        /// Enum TextLookup for value: Text_Lookup
        /// </summary>
        [EnumMember(Value = "Text_Lookup")]
        TextLookup = 10,

        /// <summary>
        /// Enum TextLookupRep for value: Text_LookupRep
        /// </summary>
        [EnumMember(Value = "Text_LookupRep")]
        TextLookupRep = 11,

        /// <summary>
        /// Enum SystemNumberFileSize for value: System_Number_FileSize
        /// </summary>
        [EnumMember(Value = "System_Number_FileSize")]
        SystemNumberFileSize = 12,

        /// <summary>
        /// Enum TextGeoPoint for value: Text_GeoPoint
        /// </summary>
        [EnumMember(Value = "Text_GeoPoint")]
        TextGeoPoint = 13,

        /// <summary>
        /// Enum TextGeoArea for value: Text_GeoArea
        /// </summary>
        [EnumMember(Value = "Text_GeoArea")]
        TextGeoArea = 14,

        /// <summary>
        /// Enum TextEMail for value: Text_EMail
        /// </summary>
        [EnumMember(Value = "Text_EMail")]
        TextEMail = 15,

        /// <summary>
        /// Enum TextTelNumber for value: Text_TelNumber
        /// </summary>
        [EnumMember(Value = "Text_TelNumber")]
        TextTelNumber = 16,

        /// <summary>
        /// Enum TextGeoRaster for value: Text_GeoRaster
        /// </summary>
        [EnumMember(Value = "Text_GeoRaster")]
        TextGeoRaster = 17,

        /// <summary>
        /// Enum TextLink for value: Text_Link
        /// </summary>
        [EnumMember(Value = "Text_Link")]
        TextLink = 18,

        /// <summary>
        /// Enum NumberDecimalNumberThreeDecimal for value: Number_DecimalNumberThreeDecimal
        /// </summary>
        [EnumMember(Value = "Number_DecimalNumberThreeDecimal")]
        NumberDecimalNumberThreeDecimal = 19,

        /// <summary>
        /// Enum NumberCurrencyEuroThreeDecimal for value: Number_CurrencyEuroThreeDecimal
        /// </summary>
        [EnumMember(Value = "Number_CurrencyEuroThreeDecimal")]
        NumberCurrencyEuroThreeDecimal = 20,

        /// <summary>
        /// Enum NumberCurrencyDollarThreeDecimal for value: Number_CurrencyDollarThreeDecimal
        /// </summary>
        [EnumMember(Value = "Number_CurrencyDollarThreeDecimal")]
        NumberCurrencyDollarThreeDecimal = 21,

        /// <summary>
        /// Enum NumberIntegerNumberNotFormatted for value: Number_IntegerNumberNotFormatted
        /// </summary>
        [EnumMember(Value = "Number_IntegerNumberNotFormatted")]
        NumberIntegerNumberNotFormatted = 22
    }

}
