/*
 * Enumerates constraint violation categories; Default, listed first, is the zero value.
 */
namespace Conditions
{
    public enum ConstraintViolationType
    {
        Default,

        OutOfRangeViolation,

        InvalidEnumViolation
    }
}
