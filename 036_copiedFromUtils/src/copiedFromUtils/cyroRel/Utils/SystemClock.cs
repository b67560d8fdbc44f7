/*
 * Supplies the current local and UTC time through ISystemClock, straight from DateTime.
 */
using System;

namespace copiedFromUtils.cyroRel.Utils;

internal class SystemClock : ISystemClock
{
    public DateTime Now => DateTime.Now;
    public DateTime UtcNow => DateTime.UtcNow;
}
