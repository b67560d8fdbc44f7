/*
 * Eight property data types; @decimal and @string escape C# keywords.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum PropertyType
{
    boolean,

    id,

    integer,

    datetime,

    @decimal,

    html,

    @string,

    uri
}
