/*
 * Kinds of search item, numbered 0 to 3: Favorite, Recent, Freetext and Form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public enum SearchItemType
{
    Favorite,

    Recent,

    Freetext,

    Form
}
