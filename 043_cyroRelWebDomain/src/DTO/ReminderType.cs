/*
 * A flag set of reminder kinds; for example, Calendar|Mail is 1|4 = 5.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

[Flags]
public enum ReminderType
{
    None = 0,
    Calendar = 1,
    Task = 2,
    Mail = 4,
    CustomAction = 8,
}
