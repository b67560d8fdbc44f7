/*
 * Three-way validity flag; an unset value defaults to Valid, the zero member.
 */
namespace Nornenia.Archive.Annotation
{
    public enum OleCurrencyStatus
    {
        Valid,
        Invalid,
        Null
    }
}
