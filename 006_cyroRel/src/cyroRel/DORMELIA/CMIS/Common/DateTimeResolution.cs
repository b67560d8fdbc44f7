/*
 * Three resolutions with implicit values, from Year (0) to Time (2).
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum DateTimeResolution
{
    Year,

    Date,

    Time
};
