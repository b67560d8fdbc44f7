#nullable enable
#pragma warning disable CS1591
namespace copiedFromUtils.cyroRel.Utils;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Utils;

/// <summary>
/// Null-safe hashing, value comparison and retry helpers shared across the back end.
/// </summary>
static class CommonHelper
{
    /// <summary>
    /// Gets hashcode of a given value. will be 0 if <paramref name="value"/> is null;
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int SafeGetHashCode(object? value)
    {
        return value == null ? 0 : value.GetHashCode();
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <param name="o">The object</param>
    /// <returns>The hashcode</returns>
    public static int SafeHashCodeIfNotNull(this object? o)
    {
        if (o == null)
        {
            return 0;
        }

        // Strings hash ordinally, so the result does not depend on the current culture.
        switch (o)
        {
            case string s:
                return s.GetHashCode(StringComparison.Ordinal);
            // Items are combined with XOR, so order is ignored and equal items cancel out: a list
            // holding the same value twice hashes to 0, as an empty list does.
            case IEnumerable enumerable:
            {
                var hash = 0;
                foreach (var item in enumerable)
                {
                    hash ^= item.SafeHashCodeIfNotNull();
                }

                return hash;
            }
            default:
                return o.GetHashCode();
        }
    }

    /// <summary>
    /// Rotates the bits left; the uint cast makes the right shift logical so no sign bits leak in.
    /// Example: ROL(1, 1) is 2 and ROL(int.MinValue, 1) is 1.
    /// </summary>
    public static int ROL(int value, int count)
    {
        uint val = (uint)value;
        return (int)((val << count) | (val >> (32 - count)));
    }

    /// <summary>
    /// Compares by value: convertible values across types, sequences item by item, everything else
    /// with Equals.
    /// </summary>
    public static bool ObjectValueEquals(object? a, object? b)
    {
        if (a == b)
        {
            return true;
        }

        if (a is null || b is null)
        {
            return false;
        }

        // Converts each side to the other's type and requires both directions to match, so 1 and
        // "1" are equal but 1 and "1.5" are not. A failed conversion counts as unequal instead of
        // throwing.
        if (a is IConvertible aConv && b is IConvertible bConv)
        {
            try
            {
                return aConv.Equals(bConv.ToType(a.GetType(), null)) &&
                       bConv.Equals(aConv.ToType(b.GetType(), null));
            }
            catch (Exception)
            {
                return false;
            }
        }

        if (a.GetType() != b.GetType())
        {
            return false;
        }

        // Strings are excluded here because they were already handled as IConvertible and must not
        // be compared char by char.
        if (a.GetType() != typeof(string) && a is IEnumerable aEnum)
        {
            IEnumerator aIt = aEnum.GetEnumerator();
            IEnumerator bIt = ((IEnumerable)b).GetEnumerator();
            while (aIt.MoveNext())
            {
                if (!bIt.MoveNext())
                {
                    return false;
                }

                if (!ObjectValueEquals(aIt.Current, bIt.Current))
                {
                    return false;
                }
            }

            // If b still has items after a is exhausted, the sequences differ in length.
            if (bIt.MoveNext())
            {
                return false;
            }

            return true;
        }

        return b.Equals(a);
    }

    /// <summary>
    /// reties a function <paramref name="func"/> <paramref name="totalRuns"/> times
    /// and waits <paramref name="delay"/> between retries.
    /// Eventually occuring exceptions are ignored. Throws an exception if all retries failed.
    /// </summary>
    /// <typeparam name="T">type of expected result</typeparam>
    /// <param name="func">function to run. Eventually occurring exceptions will be ignored</param>
    /// <param name="totalRuns">total amount of runs <paramref name="func"/> will run max</param>
    /// <param name="delay">Optional delay before the next retry.The first parameter is the number of the last retry (starts with 0).
    /// The second parameter is the last nextDelay</param>
    /// <param name="handleError">call on error</param>
    /// <param name="log">if set a log message will be written</param>
    /// <param name="logLevel">log level, used only if <paramref name="log"/> is set</param>
    /// <param name="methodName">optional name of this method, usefull for logging</param>
    /// <returns>
    /// A task with the result </returns>
    /// <exception cref="Exception">Unwinded exceptions that were thrown in all runs.</exception>
    public static async Task<T> RetryAsync<T>(
        Func<Task<T>> func,
        int totalRuns,
        Func<int, TimeSpan?, TimeSpan?>? delay = null,
        ILogger? log = null,
        LogLevel logLevel = LogLevel.Trace,
        Func<Exception, bool>? handleError = null,
        [CallerMemberName] string? methodName = null)
    {
        // Every failure is kept so that a single failure can be rethrown or several can be
        // reported together.
        var errors = new List<Exception>();
        TimeSpan? nextDelay = null;
        var run = 0;
        // The watch logs the start, the outcome and each retry message under the caller's name.
        using var w = log.Watch(new { totalRuns }, logLevel, methodName);
        if (totalRuns > 0)
        {
            while (true)
            {
                try
                {
                    return w.SetResult(await func().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    totalRuns--;
                    run++;
                    w.SetFailed(ex);
                    errors.Add(ex);
                    // Stops once the runs are used up or when handleError returns false for this
                    // exception; without a handleError every exception is retried.
                    if (totalRuns == 0 || handleError != null && !handleError(ex))
                    {
                        break;
                    }

                    // The first delay call gets retry index 0 and no previous delay; later calls
                    // get the preceding delay, so a growing back-off can be built, e.g. 1s, then
                    // 2s, then 4s.
                    if (run == 1)
                    {
                        nextDelay = delay?.Invoke(0, null);
                    }
                    else
                    {
                        nextDelay = delay?.Invoke(run - 1, nextDelay);
                    }

                    if (nextDelay != null && nextDelay.HasValue)
                    {
                        w.LogMessage($"retry {run}, waiting {nextDelay.FormatDuration(true)}");
                    }
                    else
                    {
                        w.LogMessage($"retry {run}");
                    }

                    // A null delay retries at once, without waiting.
                    if (nextDelay != null && nextDelay.HasValue)
                    {
                        await Task.Delay(nextDelay.Value).ConfigureAwait(false);
                    }
                }
            }
        }

        // Errors can only be empty here when totalRuns was 0 or negative, so func never ran.
        if (errors.Count == 0)
        {
            throw new RetryException($"Error after retrying {run} times: Retry disabled!");
        }

        // Identical failures from repeated runs are merged so the same exception is not reported
        // several times.
        List<Exception> packed = PackExceptions(errors);
        if (packed.Count != 1)
        {
            throw new RetryException($"Errors after retrying {run} times.", packed);
        }
        else
        {
            // Rethrows the single failure with its original stack trace; the throw after it only
            // satisfies the compiler and is never reached.
            ExceptionDispatchInfo.Capture(packed[0]).Throw();
            throw packed[0];
        }
    }
    /// <summary>
    /// Keeps the first of each group of exceptions with the same type, message, stack trace and
    /// inner exceptions. Lists with 0 or 1 entries come back unchanged.
    /// </summary>
    static List<Exception> PackExceptions(List<Exception>? errors)
    {
        if (errors?.Count > 1)
        {
            return errors
                   .GroupBy(ToCompareString)
                   .Select(a => a.First())
                   .ToList();
        }
        else
        {
            return errors!;
        }
    }

    static string? ToCompareString(Exception? ex)
    {
        if (ex == null) return null;
        // Type, message and stack trace together define when two failures count as the same.
        string? result = $"t{ex.GetType()} m{ex.Message} s{ex.StackTrace}";
        if (ex.InnerException != null)
        {
            if (ex is AggregateException aggregateException)
            {
                result += " i" + aggregateException.InnerExceptions.Select(ToCompareString).JoinNotNull(" ");
            }
            else
            {
                result += " i" + ToCompareString(ex.InnerException);
            }
        }

        return result;
    }

    public static CultureInfo GetCulture()
    {
        // Prefers the process-wide default UI culture, then the default culture, then the current
        // thread's UI culture and culture.
        return CultureInfo.DefaultThreadCurrentUICulture ?? CultureInfo.DefaultThreadCurrentCulture ?? System.Threading.Thread.CurrentThread.CurrentUICulture ?? System.Threading.Thread.CurrentThread.CurrentCulture;
    }
}

#pragma warning restore CS1591
#nullable restore
