/*
 * Declares the roles an address can have on a mail, plus a bridge that fills source properties
 * from a mail item.
 */
using System.Collections.Generic;
using cyroRel.FileParsers;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    public enum AddressType
    {
        Unknown = 0,
        From = 1,
        To = 2,
        CC = 3,
        BCC = 4,
    }

    public interface IFileParserBridgeWpf
    {
        bool tryParseMailItem(IDictionary<string, object> sourceProperties, object mailItem);
    }
}
