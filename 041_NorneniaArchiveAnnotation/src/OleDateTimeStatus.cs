/*
 * Three-way validity flag; an unset value defaults to Valid, the zero member.
 */
namespace Nornenia.Archive.Annotation
{
    public enum OleDateTimeStatus
    {
        Valid,
        Invalid,
        Null
    }
}
