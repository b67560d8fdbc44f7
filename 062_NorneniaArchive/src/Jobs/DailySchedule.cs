// Added for the build (issue 14): the job description of the job manager (IJobManager, Job,
// JobManager) and its schedule types, missing on the server side. The data contract follows the
// generated client copy in 059 (src/Service/VersionControllingCalss.cs: JobDescription,
// DailySchedule, Time in namespace .../Nornenia.Archive.Jobs); the behaviour (HasSchedule,
// FindSchedule, DailySchedule.Always, Time text form and limits) is written from JobManager's use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Archive.Jobs
{
    [Serializable]
    [DataContract(Name = "JobDescription", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public class JobDescription
    {
        [DataMember] public bool Active { get; set; }
        [DataMember] public string AppBase { get; set; }
        [DataMember] public string AppConfig { get; set; }
        [DataMember] public int CurErrors { get; set; }
        [DataMember] public int ElapsedCount { get; set; }
        [DataMember] public TimeSpan ElapsedTime { get; set; }
        [DataMember] public bool Finished { get; set; }
        [DataMember] public string JobClass { get; set; }
        [DataMember] public string JobId { get; set; }
        [DataMember] public string JobName { get; set; }
        [DataMember] public JobType JobType { get; set; }
        [DataMember] public DateTime LastRun { get; set; }
        [DataMember] public int MaxErrors { get; set; }
        [DataMember] public DateTime ModifiedAt { get; set; }
        [DataMember] public int ModifiedBy { get; set; }
        [DataMember] public int Processed { get; set; }
        [DataMember] public Product Product { get; set; }
        [DataMember] public List<DailySchedule> Schedules { get; set; } = new List<DailySchedule>();
        [DataMember] public byte[] Settings { get; set; }
        [DataMember] public DateTime StartedAt { get; set; }
        [DataMember] public JobStatus Status { get; set; }
        [DataMember] public int Tenant { get; set; }

        /// <summary>True when the job has at least one schedule.</summary>
        public bool HasSchedule() => Schedules != null && Schedules.Count > 0;

        /// <summary>The first schedule whose days and time window contain the given moment; null if none.</summary>
        public DailySchedule FindSchedule(DateTime time) => Schedules?.FirstOrDefault(s => s.Contains(time));

        public override string ToString() => $"{JobId} {JobName} ({JobClass}) {Status}";
    }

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

    /// <summary>A time of day; stored as text "HH:mm:ss" (AsString / the string constructor).</summary>
    [Serializable]
    [DataContract(Name = "Time", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public class Time
    {
        [DataMember] public int Hours { get; set; }
        [DataMember] public int Minutes { get; set; }
        [DataMember] public int Seconds { get; set; }

        public Time()
        {
        }

        public Time(int hours, int minutes, int seconds)
        {
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }

        public Time(string text)
        {
            TimeSpan t = TimeSpan.ParseExact(text.Trim(), new[] { @"hh\:mm\:ss", @"h\:mm\:ss", @"hh\:mm", @"h\:mm" }, CultureInfo.InvariantCulture);
            Hours = t.Hours;
            Minutes = t.Minutes;
            Seconds = t.Seconds;
        }

        public static Time MinTime => new Time(0, 0, 0);

        public static Time MaxTime => new Time(23, 59, 59);

        public string AsString => string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", Hours, Minutes, Seconds);

        public TimeSpan ToTimeSpan() => new TimeSpan(Hours, Minutes, Seconds);

        public override string ToString() => AsString;
    }
}
