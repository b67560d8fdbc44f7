/*
 * Applies one key and value pair to a search form and returns a nullable bool, so null is an
 * outcome besides true and false.
 */
namespace cyroRel.Forms.ViewModel;

public interface ISearchFormKeywordParser
{
    bool? ParseFieldKeyword(string key, string value, Nornenia.Unify.Common.SearchForm form);
}
