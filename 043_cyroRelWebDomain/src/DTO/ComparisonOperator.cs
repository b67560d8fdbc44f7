/*
 * Bit flags for comparison operators. Each operator owns one bit, so an allowed set is an OR of
 * members: for example, Equals|NotEquals is 1|2 = 3.
 */
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

[Flags]
public enum ComparisonOperator
{
    /// <summary>
    /// None is zero, so HasFlag(None) is true for every value; test against real members instead.
    /// </summary>
    None = 0,

#pragma warning disable CS1591

    Equals = 1 << 0,
    
    NotEquals = 1 << 1,

    LessThan = 1 << 2,

    LessThanOrEqualsTo = 1 << 3,

    GreaterThan = 1 << 4,

    GreaterThanOrEqualsTo = 1 << 5,

    Contains = 1 << 6,

    DoesNotContain = 1 << 7,

    Like = 1 << 8,

    NotLike = 1 << 9,

    Match = 1 << 10,

    DoesNotMatch = 1 << 11,

    StartsWith = 1 << 12,

    DoesNotStartWith = 1 << 13,

    EndsWith = 1 << 14,

    DoesNotEndWith = 1 << 15,

    Top = 1 << 16,

    Bottom = 1 << 17,

    TopPercentile = 1 << 18,

    BottomPercentile = 1 << 19,

    In = 1 << 20,

    NotIn = 1 << 21,

    Between = 1 << 22,

    NotBetween = 1 << 23,

    DateRelative = 1 << 24,

    Empty = 1 << 25,

    NotEmpty = 1 << 26,

    /// <summary>
    /// All covers bits 0 to 21 only, which makes it 0x3FFFFF. Between, NotBetween, DateRelative,
    /// Empty and NotEmpty (bits 22 to 26) are outside it.
    /// </summary>
    All = Equals | NotEquals | LessThan | LessThanOrEqualsTo | GreaterThan | GreaterThanOrEqualsTo | Contains
        | DoesNotContain | Like | NotLike | Match | DoesNotMatch | StartsWith | DoesNotStartWith | EndsWith
        | DoesNotEndWith | Top | Bottom | TopPercentile | BottomPercentile | In | NotIn

#pragma warning restore CS1591
}
