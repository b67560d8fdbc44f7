using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive.Jobs
{
    /// <summary>A daily run window: on ScheduleDays between StartTime and StopTime, repeated every RecurSeconds.</summary>
    [Serializable]
    [DataContract(Name = "DailySchedule", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public class DailySchedule
    {
        [DataMember] public int RecurSeconds { get; set; }
        [DataMember] public Days ScheduleDays { get; set; }
        [DataMember] public Time StartTime { get; set; }
        [DataMember] public Time StopTime { get; set; }

        /// <summary>Every day, the whole day, every five minutes (the defaults JobManager reads a schedule row with).</summary>
        public static DailySchedule Always => new DailySchedule
        {
            ScheduleDays = Days.AllDays,
            StartTime = Time.MinTime,
            StopTime = Time.MaxTime,
            RecurSeconds = 5 * 60,
        };

        public bool Contains(DateTime time)
        {
            if ((ScheduleDays & ToDays(time.DayOfWeek)) == 0)
                return false;
            TimeSpan t = time.TimeOfDay;
            return (StartTime ?? Time.MinTime).ToTimeSpan() <= t && t <= (StopTime ?? Time.MaxTime).ToTimeSpan();
        }

        private static Days ToDays(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return Days.Monday;
                case DayOfWeek.Tuesday: return Days.Tuesday;
                case DayOfWeek.Wednesday: return Days.Wednesday;
                case DayOfWeek.Thursday: return Days.Thursday;
                case DayOfWeek.Friday: return Days.Friday;
                case DayOfWeek.Saturday: return Days.Saturday;
                default: return Days.Sunday;
            }
        }
    }
}
