/*
 * Declares searcher kinds numbered explicitly 0 to 4, where zero is NotSet.
 */
namespace Nornenia.Unify.Common
{
    public enum SearcherType
    {
        NotSet = 0,
        Detail = 1,
        Combined = 2,
        BodyOnly = 3,
        MetaDataOnly = 4
    }
}
