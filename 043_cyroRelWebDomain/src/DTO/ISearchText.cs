/*
 * Holds the four text parts of a search: Words, Phrase, AnyWords and NonWords.
 */
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

public interface ISearchText
{
    string Words { get; set; }

    string Phrase { get; set; }

    string AnyWords { get; set; }

    string NonWords { get; set; }

}
