/*
 * Transfer kinds for an item: Copy, Move or Link, numbered 0 to 2.
 */
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public enum TransferType
{
    Copy,

    Move,

    Link
}
