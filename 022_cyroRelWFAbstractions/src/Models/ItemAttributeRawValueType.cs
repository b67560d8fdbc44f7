/*
 * Enum of raw attribute value kinds, with Empty as the default.
 */
using System;

namespace cyroRel.WF.Abstractions.Models
{
    public enum ItemAttributeRawValueType
    {
        Empty,
        User,
        Group,
        String
    }
}
