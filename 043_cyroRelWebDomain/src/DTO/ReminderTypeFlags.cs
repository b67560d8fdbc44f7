/*
 * Bit flags for reminder kinds: four single-bit members combine, and NotSet (0) means none.
 */
using System;

namespace cyroRel.Web.Domain.DTO
{
    [Flags]
    public enum ReminderTypeFlags
    {
        NotSet = 0,

        Calendar = 1 << 0,
        Task = 1 << 1,
        Mail = 1 << 2,
        CustomAction = 1 << 3,
    }
}
