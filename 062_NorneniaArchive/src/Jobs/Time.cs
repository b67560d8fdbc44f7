using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Nornenia.Archive.Jobs
{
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
