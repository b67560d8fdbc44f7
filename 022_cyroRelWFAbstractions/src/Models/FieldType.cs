/*
 * Enum of data kinds for content-type fields, read through IContentTypeField.DataType; Text, as
 * the first member, is the default value.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
    public enum FieldType
    {
        Text,
        Number,
        Decimal,
        DecimalOne,
        DecimalTwo,
        DecimalThree,
        List,
        Date,
        DateTime,
        Time,
        Email,
        Telephone,
        Checkbox
    }
}
