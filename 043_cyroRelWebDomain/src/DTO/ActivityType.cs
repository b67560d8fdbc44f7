/*
 * Lists the kinds of activity recorded against an item, numbered 0 to 7.
 */
using Newtonsoft.Json.Converters;

// ReSharper disable InconsistentNaming
namespace cyroRel.Web.Domain.DTO;

public enum ActivityType
{
    create,
    modifyContent,
    modifyField,
    delete,
    comment,
    locked,
    unlocked,
    system
}
