/*
 * Keeps timing data in static lists for two styles of measurement. StartMeasure and StopMeasure
 * add up total milliseconds and call counts per method, keyed by the caller's member name, without
 * locking. Measure records timed checkpoints under a name inside a lock, and its stop flag ends
 * and discards that sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace cyroRel.Forms.Helpers
{
    public static class MethodTimeMeasurer
    {

        /// <summary>
        /// Active checkpoint sequences, one per name; Measure guards them with _lockObject.
        /// </summary>
        static List<MeasureInfoResult> infoList = new List<MeasureInfoResult>();
        /// <summary>
        /// Per-method totals; entries are never removed.
        /// </summary>
        static List<MeasureMethodResult> resultList = new List<MeasureMethodResult>();
        static object _lockObject = new object();
        public class MeasureMethodResult
        {
            public String MethodName { get; set; }
            public long TotalMilliseconds { get; set; }
            public Stopwatch StopWatch { get; set; }
            public long CallCount { get; set; }
        }

        public class MeasurePoint
        {
            public string Message { get; set; }
            public Stopwatch StopWatch { get; set; }
            public long TotalMilliseconds { get; set; }
            public long TotalMillisecondsSiceLastPoint { get; set; }
        }

        public class MeasureInfoResult
        {
            public String InfoName { get; set; }
            public Stopwatch StopWatch { get; set; }
            public List<MeasurePoint> MeasureInfoPoint { get; set; }
        }

        /// <summary>
        /// Reuses the entry for the name or adds a new one. A new start replaces the stopwatch, so
        /// a nested start with the same name restarts the time that the next StopMeasure reads.
        /// </summary>
        public static void StartMeasure([CallerMemberName]string methodName = "")
        {
            Stopwatch watch = Stopwatch.StartNew();
            var res = resultList.FirstOrDefault(x => x.MethodName == methodName);
            if (res == null)
            {
                res = new MeasureMethodResult { MethodName = methodName, StopWatch = watch, TotalMilliseconds = 0, CallCount = 0 };
                resultList.Add(res);
            }
            res.StopWatch = watch;
            res.CallCount += 1;

        }

        /// <summary>
        /// Must follow a StartMeasure with the same name; otherwise res is null and the call
        /// throws. Adds the time elapsed since the last start to the total.
        /// </summary>
        public static void StopMeasure([CallerMemberName]string methodName = "")
        {
            var res = resultList.FirstOrDefault(x => x.MethodName == methodName);
            res.StopWatch.Stop();
            res.TotalMilliseconds += res.StopWatch.ElapsedMilliseconds;
        }

        public static void Print()
        {
            foreach (var res in resultList)
            {
            }
        }

        /// <summary>
        /// The first call for a name starts a stopwatch for the sequence. Each point stores the
        /// time since the sequence began and, by stopping the previous point's stopwatch, the time
        /// since that point. For example, points at 0 ms and 120 ms give the second point 120 and
        /// 120.
        /// </summary>
        public static void Measure(string infoName, string message, bool stop = false)
        {
            lock (_lockObject)
            {

                var res = infoList.FirstOrDefault(x => x.InfoName == infoName);
                if (res == null)
                {
                    res = new MeasureInfoResult { InfoName = infoName, MeasureInfoPoint = new List<MeasurePoint>(), StopWatch = Stopwatch.StartNew() };
                    infoList.Add(res);
                }

                MeasurePoint point = new MeasurePoint { Message = message, StopWatch = Stopwatch.StartNew(), TotalMilliseconds = res.StopWatch.ElapsedMilliseconds };
                var lastPoint = res.MeasureInfoPoint.LastOrDefault();
                if (lastPoint != null)
                {
                    lastPoint.StopWatch.Stop();
                    point.TotalMillisecondsSiceLastPoint = lastPoint.StopWatch.ElapsedMilliseconds;
                }
                res.MeasureInfoPoint.Add(point);

                // Stopping removes the sequence, so the next call with the same name starts again
                // from zero.
                if (stop)
                {

                    res.StopWatch.Stop();
                    point.StopWatch.Stop();
                    foreach (var mp in res.MeasureInfoPoint)
                    {
                    }

                    res.MeasureInfoPoint.Clear();
                    infoList.Remove(res);
                    res = null;
                }
            }
        }
    }
}
