/*
 * Declares one method that takes a source property dictionary and a mail item object and returns a
 * bool.
 */
using System.Collections.Generic;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    public interface IFileParserBridgeWpf
    {
        bool tryParseMailItem(IDictionary<string, object> sourceProperties, object mailItem);
    }
}
