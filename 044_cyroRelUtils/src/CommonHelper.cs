using Microsoft.Extensions.Logging;
using Serilog.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// some helper to compare objects especially array items
    /// </summary>
    public static class CommonHelper
    {
        #region Constants

        /// <summary>
        /// max archive number
        /// </summary>
        public const short MaxArchiveNumber = 4095;

        /// <summary>
        /// max archive unit number
        /// </summary>
        public const short MaxArchiveUnitNumber = 999;

        #endregion

        #region Safe getter methods

        /// <summary>
        /// Get (safe) Hashcode the a given value
        /// </summary>
        /// <param name="value">value to get the hashcode from</param>
        /// <returns>Hashcode or 0 if given value is null</returns>
        public static int SafeGetHashCode(object value)
        {
            // if value is not null: return its hash code
            return value != null ? value.GetHashCode() : 0;
        }

        /// <summary>
        /// Shortcut to get hash code only if 'o' is not null, otherwise returns zero.
        /// </summary>
        /// <param name="o">object to retrieve hash code from</param>
        /// <returns>hash code of 'o', or zero if 'o' is null</returns>
        public static int SafeHashCodeIfNotNull(this object o)
        {
            // if 'o' is null, return 0
            if (o == null)
            {
                return 0;
            }

            // Strings are checked before IEnumerable because a string enumerates its chars.
            // Without this check it would get an XOR of char hashes instead of its own hash.
            var s = o as string;
            // if 'o' is a string: return string hash code
            if (s != null)
            {
                return s.GetHashCode();
            }

            var ie = o as IEnumerable;

            // if 'o' is a enumerable: calc hash code of all subitems
            if (ie != null)
            {
                // XOR ignores item order and cancels equal pairs. {1, 2} and {2, 1} hash the same,
                // and {5, 5} hashes to 0, the same as an empty sequence.
                var cmb = 0;
                foreach (var item in ie)
                {
                    // combine hash code of subitems with x-or
                    cmb ^= SafeHashCodeIfNotNull(item);
                }

                return cmb;
            }

            // unknown: just return hash code provided by the object itself
            return o.GetHashCode();
        }

        /// <summary>
        /// Rotates the bits of the given value to the left.
        /// </summary>
        /// <param name="value"> Target that needs to be rotated </param>
        /// <param name="count"> Rotation count, please make sure count >= 0 </param>
        /// <returns></returns>
        public static int ROL(int? value, int count)
        {
            // A null value counts as 0. Shifting as uint keeps the right shift from copying the
            // sign bit. The language masks shift counts to five bits, so count 0 returns the value
            // unchanged (the shift by 32 acts as a shift by 0), and count 33 acts like 1. Example:
            // 0x80000001 rotated by 1 gives 0x00000003.
            var intValue = (uint)(value ?? 0);
            return (int)((intValue << count) | (intValue >> (32 - count)));
        }

        #endregion

        #region Collection comparators

        /// <summary>
        /// Compare two arrays, limited by maximum length
        /// </summary>
        /// <typeparam name="T">array type</typeparam>
        /// <param name="a">first array</param>
        /// <param name="b">second array</param>
        /// <param name="maxLen">maximum count of array items to be compared (-1 is undefined)</param>
        /// <returns>true if both array are equal</returns>
        public static bool ArraysEqual<T>(T[] a, T[] b, int maxLen = -1)
            where T : IComparable<T>
        {
            // if pointers are identical: array are equal by definition
            if (a == b)
            {
                return true;
            }

            // if any of the array are NULL: return a value that indicates they are not equal
            if (a == null || b == null)
            {
                return false;
            }

            // array a must be at least as long as given max length
            if (maxLen >= 0)
            {
                // When maxLen is given, only the first maxLen items are compared and the lengths
                // may differ. {1, 2, 3} and {1, 2, 9} are equal for maxLen 2, and any two non-null
                // arrays are equal for maxLen 0.
                if (a.Length < maxLen)
                {
                    return false;
                }
                if (b.Length < maxLen)
                {
                    return false;
                }
            }
            else
            {
                // check if array length are equal, if true: set comparator to array length
                if (a.Length != b.Length)
                {
                    return false;
                }
                maxLen = a.Length;
            }

            // compare every value of both arrays
            for (var i = 0; i < maxLen; i++)
            {
                // if values are not equal: return value that indicates they are not equal
                if (a[i].CompareTo(b[i]) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares in the specified sequence type two lists for equal.
        /// </summary>
        /// <typeparam name="T">wanna be type</typeparam>
        /// <param name="list1"> </param>
        /// <param name="list2"> </param>
        /// <returns> </returns>
        public static bool OrderedEquals<T>(IList<T> list1, IList<T> list2)
            where T : IEquatable<T>
        {
            if (object.ReferenceEquals(list1, list2))
            {
                return true;
            }

            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (var i = 0; i < list1.Count; i++)
            {
                // Equals is called on the item of list1, so for reference types an item in list1
                // must not be null.
                if (!(list1[i].Equals(list2[i])))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works like OrderedEquals, except that a null list and an empty list count as equal to
        /// each other.
        /// </summary>
        public static bool OrderedEqualsIgnoreNullOrEmptyList<T>(IList<T> list1, IList<T> list2)
            where T : IEquatable<T>
        {
            if (object.ReferenceEquals(list1, list2))
            {
                return true;
            }

            var len1 = list1?.Count ?? 0;
            var len2 = list2?.Count ?? 0;

            if (len1 == 0 && len2 == 0)
            {
                return true;
            }

            if (len1 != len2)
            {
                return false;
            }

            if (list1 != null && list2 != null)
            {
                for (var i = 0; i < len1; i++)
                {
                    if (!(list1[i].Equals(list2[i])))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Accurately equaling possibly null objects as long as they're values.
        ///
        /// This is different from the .Net ValueType.EqualsValue() behavior in that,
        /// EqualsValue won't match boxed values objects of the same type within an object, such as arrays.
        /// How does this affect us? If you change a value of a field from an array to an enumeration,
        /// ValueType.EqualsValue() will throw an exception and won't match every object.
        /// </summary>
        public static bool ObjectValueEquals(object a, object b)
        {
            // For boxed values this is reference equality. Two separately boxed equal ints do not
            // return here and go on to the checks below.
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // IConvertible is the only interface that's equal when only the values are to be compared
            var a_c = a as IConvertible;
            var b_c = b as IConvertible;
            if (a_c != null && b_c != null)
            {
                try
                {
                    // Conversion runs both ways so that a lossy conversion cannot produce a match.
                    // A double 1.5 against an int 2 converts 1.5 to 2 and matches, but 2 converts
                    // back to 2.0, which differs from 1.5, so the result is false. Values of
                    // different IConvertible types still match when both directions agree, such as
                    // int 1 and long 1, or int 1 and string "1".
                    return a_c.Equals(b_c.ToType(a.GetType(), null)) && b_c.Equals(a_c.ToType(b.GetType(), null));
                }
                catch (Exception)
                {
                    // A value that cannot be converted to the other type, such as "abc" against an
                    // int, counts as unequal instead of throwing.
                    return false;
                }
            }

            Type a_type = a.GetType();
            bool is_equaled;
            // Past the IConvertible check the runtime types must be identical, so a List<int> and
            // an int[] with the same items are unequal.
            is_equaled = a_type == b.GetType();
            if (!is_equaled)
            {
                return false;
            }

            // don't use IConvertible below, since comparing strings against any IConvertible
            // can yield false matches
            if (!(a is string))
            {
                // Equal if collections can be enumerated to match
                var a_ie = a as IEnumerable;
                if (a_ie != null)
                {
                    IEnumerator enum_a = a_ie.GetEnumerator();
                    IEnumerator enum_b = ((IEnumerable)b).GetEnumerator();
                    while (enum_a.MoveNext())
                    {
                        if (!enum_b.MoveNext())
                        {
                            return false;
                        }
                        // Items are compared recursively with the same rules. Nested collections
                        // match, and so do an int item and a long item of equal value.
                        if (!ObjectValueEquals(enum_a.Current, enum_b.Current))
                        {
                            return false;
                        }
                    }

                    // Order matters and both sequences must end together, so {1, 2} against {1, 2,
                    // 3} is false.
                    return !enum_b.MoveNext();
                }
            }

            // Strings and other non-enumerable values of the same type fall back to the type's own
            // Equals.
            return b.Equals(a);
        }

        /// <summary>
        /// More preferred way of checking for equality. Object.ReferenceEquals({a}, {b}) reads pretty
        ///  awkward and is not as aligned with conventions in other programming languages as
        /// {a}.ReferenceEquals({b}).
        /// </summary>
        public static bool ReferenceEquals<T>(this T self, T other)
        {
            // For a value type T the two arguments are boxed separately, so the result is false
            // even for the same variable.
            return object.ReferenceEquals(self, other);
        }

        #endregion


        #region Retry method(s)


        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="retryCount">number of repeats</param>
        /// <param name="delay">delay time between retries</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        public static T Retry<T>(Func<T> func, int retryCount, TimeSpan? delay,
            ILogger log = null, LogLevel logLevel = LogLevel.Trace,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // The fixed delay is used for every wait, and a null delay retries at once.
            return Retry(func, retryCount, (i, d) => delay, log, logLevel, handleError, methodName);
        }

        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt determined by a function based on the number of repeats and the last delay time.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="retryCount">number of repeats</param>
        /// <param name="delay">function to determine the delay time</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        public static T Retry<T>(Func<T> func, int retryCount, Func<int, TimeSpan?, TimeSpan?> delay = null,
            ILogger log = null, LogLevel logLevel = LogLevel.Trace,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // retryCount is the total number of attempts, not the number of extra retries. A count
            // of 3 runs func at most three times with at most two waits. A count of zero or less
            // never calls func and ends in the "Retry disabled" RetryException.
            var exceptions = new List<Exception>();
            TimeSpan? nextDelay = null;
            var run = 0;
            using (var w = log.Watch(new { retryCount }, logLevel, methodName))
            {
                if (retryCount > 0)
                {
                    while (true)
                    {
                        try
                        {
                            return w.SetResult(func());
                        }
                        catch (Exception ex)
                        {
                            retryCount--;
                            run++;
                            w.SetFailed(ex);
                            exceptions.Add(ex);

                            // No wait follows the last attempt or an attempt that handleError
                            // rejects. handleError is not called for the last attempt, because the
                            // count check short-circuits it. Returning false stops with the
                            // exceptions gathered so far.
                            if (retryCount == 0 || (handleError != null && !handleError(ex)))
                            {
                                break;
                            }

                            // The delay function gets the zero-based index of the wait and the
                            // previous delay, which is null for the first wait. With (i, d) =>
                            // d.HasValue ? d.Value + d.Value : one second, the waits are 1, 2 and
                            // 4 seconds. A null result retries at once.
                            if (run == 1)
                            {
                                nextDelay = delay?.Invoke(0, null);
                            }
                            else
                            {
                                nextDelay = delay?.Invoke(run - 1, nextDelay);
                            }
                            if (nextDelay.HasValue)
                            {
                                w.LogMessage($"retry {run}, waiting {nextDelay.FormatDuration(true, false, false)}");
                            }
                            else
                            {
                                w.LogMessage($"retry {run}");
                            }

                            if (nextDelay.HasValue)
                            {
                                // Blocks the calling thread for the whole delay.
                                System.Threading.Thread.Sleep(nextDelay.Value);
                            }
                        }
                    }
                }
            }

            // invalid count of retries
            if (exceptions.Count == 0)
            {
                throw new RetryException($"Error after retrying {run} times: Retry disabled!");
            }

            // Attempts that failed the same way are merged. If only one distinct failure remains,
            // it is rethrown below with its original stack trace kept. Otherwise all distinct
            // failures are wrapped in one RetryException, in the order they first occurred.
            var packed = PackExceptions(exceptions);
            if (packed.Count != 1)
            {
                throw new RetryException($"Errors after retrying {run} times.", packed);
            }

            // rethrow the single remaining exception
            ExceptionDispatchInfo.Capture(packed[0]).Throw();

            // this will never be executed
            throw packed[0];
        }

        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="totalRuns">number of repeats</param>
        /// <param name="delay">delay time between retries</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        public static Task<T> Retry<T>(Func<Task<T>> func, int totalRuns, TimeSpan? delay,
            Serilog.ILogger log = null, LogEventLevel logLevel = LogEventLevel.Verbose,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // The fixed delay is used for every wait, and a null delay retries at once.
            return RetryEx(func, totalRuns, (i, curDelay) => delay, log, logLevel, handleError, methodName);
        }

        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="totalRuns">number of repeats</param>
        /// <param name="delay">delay time between retries</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        [Obsolete("Replaced by Retry() with Serilog.ILogger")]
        public static Task<T> RetryAsync<T>(Func<Task<T>> func, int totalRuns, TimeSpan? delay,
            ILogger log, LogLevel logLevel = LogLevel.Trace,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // The fixed delay is used for every wait, and a null delay retries at once.
            return RetryAsync(func, totalRuns, (i, curDelay) => delay, log, logLevel, handleError, methodName);
        }

        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt determined by a function based on the number of repeats and the last delay time.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="totalRuns">number of repeats</param>
        /// <param name="delay">function to determine the delay time</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        public static async Task<T> RetryEx<T>(Func<Task<T>> func, int totalRuns, Func<int, TimeSpan?, TimeSpan?> delay = null,
            Serilog.ILogger log = null, LogEventLevel logLevel = LogEventLevel.Verbose,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // Same rules as the synchronous Retry, with totalRuns counting all attempts. An
            // exception that func throws itself, before it returns a task, is caught like a
            // faulted task.
            var errors = new List<Exception>();
            TimeSpan? nextDelay = null;
            var run = 0;
            using (var w = log.Watch(new { totalRuns }, logLevel, methodName))
            {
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
                            if (totalRuns == 0 || (handleError != null && !handleError(ex)))
                            {
                                break;
                            }

                            if (run == 1)
                            {
                                nextDelay = delay?.Invoke(0, null);
                            }
                            else
                            {
                                nextDelay = delay?.Invoke(run - 1, nextDelay);
                            }
                            if (nextDelay.HasValue)
                            {
                                w.LogMessage($"retry {run}, waiting {nextDelay.FormatDuration(true, false, false)}");
                            }
                            else
                            {
                                w.LogMessage($"retry {run}");
                            }

                            if (nextDelay.HasValue)
                            {
                                // Waits without blocking a thread. Because of
                                // ConfigureAwait(false), later attempts may run on a thread-pool
                                // thread instead of the caller's context.
                                await Task.Delay(nextDelay.Value).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }

            // invalid count of runs
            if (errors.Count == 0)
            {
                throw new RetryException($"Error after retrying {run} times: Retry disabled!");
            }

            var packed = PackExceptions(errors);
            if (packed.Count != 1)
            {
                throw new RetryException($"Errors after retrying {run} times.", packed);
            }

            // rethrow the single remaining exception
            ExceptionDispatchInfo.Capture(packed[0]).Throw();

            // this will never be executed
            throw packed[0];
        }

        /// <summary>
        /// Retry for a specific count with a defined delay between each retry attempt determined by a function based on the number of repeats and the last delay time.
        ///
        /// Throws a RetryException in case the number of retries is greater zero and all attempts failed.
        /// </summary>
        /// <typeparam name="T">type of the return value</typeparam>
        /// <param name="func">function to execute</param>
        /// <param name="totalRuns">number of repeats</param>
        /// <param name="delay">function to determine the delay time</param>
        /// <param name="log">log for logging</param>
        /// <param name="logLevel"></param>
        /// <param name="handleError">function to check the exception of a retry attempt. Can return false to break the retry attempts.</param>
        /// <param name="methodName"></param>
        /// <returns>returns if the function was executed successfully within the retry range</returns>
        [Obsolete("Replaced by RetryEx() with Serilog.ILogger")]
        public static async Task<T> RetryAsync<T>(Func<Task<T>> func, int totalRuns, Func<int, TimeSpan?, TimeSpan?> delay = null,
            ILogger log = null, LogLevel logLevel = LogLevel.Trace,
            Func<Exception, bool> handleError = null,
            [CallerMemberName] string methodName = null)
        {
            // Same attempt, delay and merging rules as RetryEx, but logging through
            // Microsoft.Extensions.Logging.
            var errors = new List<Exception>();
            TimeSpan? nextDelay = null;
            var run = 0;
            using (var w = log.Watch(new { totalRuns }, logLevel, methodName))
            {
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
                            if (totalRuns == 0 || (handleError != null && !handleError(ex)))
                            {
                                break;
                            }

                            if (run == 1)
                            {
                                nextDelay = delay?.Invoke(0, null);
                            }
                            else
                            {
                                nextDelay = delay?.Invoke(run - 1, nextDelay);
                            }
                            if (nextDelay.HasValue)
                            {
                                w.LogMessage($"retry {run}, waiting {nextDelay.FormatDuration(true, false, false)}");
                            }
                            else
                            {
                                w.LogMessage($"retry {run}");
                            }

                            if (nextDelay.HasValue)
                            {
                                await Task.Delay(nextDelay.Value).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }

            // invalid count of runs
            if (errors.Count == 0)
            {
                throw new RetryException($"Error after retrying {run} times: Retry disabled!");
            }

            var packed = PackExceptions(errors);
            if (packed.Count != 1)
            {
                throw new RetryException($"Errors after retrying {run} times.", packed);
            }

            // rethrow the single remaining exception
            ExceptionDispatchInfo.Capture(packed[0]).Throw();

            // this will never be executed
            throw packed[0];
        }

        /// <summary>
        /// Shrinks the provided list to only one exception for each distinct error.
        /// 
        /// The "first" exception for each distinct error is kept.
        /// </summary>
        /// <param name="errors"></param>
        private static List<Exception> PackExceptions(List<Exception> errors)
        {
            // A single exception is returned as it stands, skipping the grouping.
            if (errors.Count > 1)
            {
                // GroupBy keeps the groups in order of first occurrence, and First keeps the
                // earliest exception of each kind.
                return errors.GroupBy(ToCompareString).Select(a => a.First()).ToList();
            }
            return errors;
        }

        /// <summary>
        /// Creates a string to compare an exception to another one.
        /// </summary>
        /// <param name="ex"></param>
        private static string ToCompareString(Exception ex)
        {
            if (ex == null)
            {
                return null;
            }

            // The stack trace is part of the key, so the same type and message thrown from
            // different places stay separate entries.
            var result = $"t{ex.GetType()} m{ex.Message} s{ex.StackTrace}";

            if (ex.InnerException != null)
            {
                // For an AggregateException every inner exception is part of the key, not only the
                // first one.
                if (ex is AggregateException ae)
                {
                    result += " i" + ae.InnerExceptions.Select(ToCompareString).JoinNotNull(" ");
                }
                else
                {
                    result += " i" + ToCompareString(ex.InnerException);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a function that can be used to invoke an action without the need of a variable.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="result">The value that should be returned after the function invoke.</param>
        /// <returns>Returns a function that invokes the given action.</returns>
        public static Func<T> ToFunc<T>(Action action, T result = default(T))
        {
            // result is captured when the function is created. Every call runs action again and
            // returns that same value.
            return () =>
            {
                action();
                return result;
            };
        }

        #endregion


        #region Number finder


        /// <summary>
        /// Finds the next free number in a number range.
        /// </summary>
        /// <param name="values">All already used numbers</param>
        /// <param name="startValue">Start of the range</param>
        /// <param name="endValue">End of the range</param>
        /// <returns>Returns the next free number or null, if all numbers are used.</returns>
        /// <exception cref="ArgumentException">endValue ' + endValue + ' must be greater or equal to startValue ' + startValue + '.', 'endValue'"</exception>
        public static long? NextFreeNumber(IEnumerable<long> values, long startValue, long endValue)
        {
            if (endValue < startValue)
            {
                throw new ArgumentException($"{nameof(endValue)} {endValue} must be greater or equal to {nameof(startValue)} {startValue}.", nameof(endValue));
            }

            // Scans upward from startValue, so the lowest unused number is returned: used {1, 2,
            // 4} in the range 1 to 10 gives 3. Used numbers outside the range have no effect, and
            // null values returns startValue.
            var force = startValue;
            if (values != null)
            {
                // The sequence is read again on every step unless it is an ICollection<long>, so
                // it must yield the same items each time.
                while ((values as ICollection<long> ?? values.ToArray()).Contains(force) && force <= endValue)
                {
                    force++;
                }
            }

            if (force <= endValue)
            {
                return force;
            }

            // null means every number from startValue to endValue is in use.
            return null;
        }

        /// <summary>
        /// Finds the next free number in a number range.
        /// </summary>
        /// <param name="values">All already used numbers</param>
        /// <param name="startValue">Start of the range</param>
        /// <param name="endValue">End of the range</param>
        /// <returns>Returns the next free number or null, if all numbers are used.</returns>
        /// <exception cref="ArgumentException">endValue ' + endValue + ' must be greater or equal to startValue ' + startValue + '.', 'endValue' </exception>
        public static int? NextFreeNumber(IEnumerable<int> values, int startValue, int endValue)
        {
            // The result lies between startValue and endValue, so the cast back to int cannot
            // overflow.
            return (int?)NextFreeNumber(values?.Select(a => (long)a), startValue, endValue);
        }

        /// <summary>
        /// Finds the next free number in a number range.
        /// </summary>
        /// <param name="values">All already used numbers</param>
        /// <param name="startValue">Start of the range</param>
        /// <param name="endValue">End of the range</param>
        /// <returns>Returns the next free number or null, if all numbers are used.</returns>
        /// <exception cref="ArgumentException">endValue ' + endValue + ' must be greater or equal to startValue ' + startValue + '.', 'endValue' </exception>
        public static short? NextFreeNumber(IEnumerable<short> values, short startValue, short endValue)
        {
            // The result lies between startValue and endValue, so the cast back to short cannot
            // overflow.
            return (short?)NextFreeNumber(values?.Select(a => (long)a), startValue, endValue);
        }

        /// <summary>
        /// Finds the next free archive number in a number range.
        /// </summary>
        /// <param name="values">All already used archive unit numbers</param>
        /// <returns>Returns the next free number or null, if all numbers are used.</returns>
        public static short? NextFreeArchiveNumber(IEnumerable<short> values)
        {
            // Archive numbers run from 1 to 4095, so 0 is never returned.
            return (short?)NextFreeNumber(values?.Select(a => (long)a), 1, MaxArchiveNumber);
        }

        /// <summary>
        /// Finds the next free archive unit number in a number range.
        /// </summary>
        /// <param name="values">All already used archive unit numbers</param>
        /// <returns>Returns the next free number or null, if all numbers are used.</returns>
        public static short? NextFreeArchiveUnitNumber(IEnumerable<short> values)
        {
            // Archive unit numbers run from 1 to 999, so 0 is never returned.
            return (short?)NextFreeNumber(values?.Select(a => (long)a), 1, MaxArchiveUnitNumber);
        }
        #endregion

        /// <summary>
        /// The pc name with the FQN
        /// </summary>
        public static string GetFullQualifierMachineName()
        {
            var machine = Dns.GetHostName();
            var iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            var domain = iPGlobalProperties.DomainName ?? string.Empty;
            // Without a domain the host name keeps its original case; only a name joined with a
            // domain is lower-cased.
            if (String.IsNullOrEmpty(domain))
            {
                return machine; // its not possible to join machine and domain together
            }
            else
            {
                // Contains is case-sensitive and matches anywhere in the name. Host "PC1" with
                // domain "corp.local" becomes "pc1.corp.local", while a host name that already
                // holds the domain text in the same case is kept as is.
                if (!machine.Contains(domain)) // is the domain appended?
                {
                    machine += "." + domain;
                }
            }

            return machine.ToLowerInvariant();
        }

        /// <summary>
        /// Gets the culture, preferring the default UI culture, then the default culture, then the current thread's cultures.
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetCulture()
        {
            // Process-wide defaults win over the current thread, and UI culture wins over
            // formatting culture. The defaults are null until something assigns them, such as
            // SetCulture.
            return CultureInfo.DefaultThreadCurrentUICulture
                   ?? CultureInfo.DefaultThreadCurrentCulture
                   ?? Thread.CurrentThread.CurrentUICulture
                   ?? Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Sets the formatting and UI culture of this thread, and the defaults for new threads, to
        /// one culture, which affects the whole process. A null culture throws on the first thread
        /// assignment, before the defaults change.
        /// </summary>
        public static CultureInfo SetCulture(CultureInfo newCultureInfo)
        {
            var old = GetCulture();

            // "normal" culture
            Thread.CurrentThread.CurrentCulture = newCultureInfo;

            // culture for windows messages etc.
            Thread.CurrentThread.CurrentUICulture = newCultureInfo;

            //// culture for new threads
            CultureInfo.DefaultThreadCurrentCulture = newCultureInfo;

            //// culture for new threads
            CultureInfo.DefaultThreadCurrentUICulture = newCultureInfo;

            //// clear cached culture settings to make the retrieving of DateTimeFormats etc. working again
            CultureInfo.CurrentCulture.ClearCachedData();
            CultureInfo.CurrentUICulture.ClearCachedData();

            // The old value comes from GetCulture and may be the previous UI culture. Passing it
            // back sets both cultures to it.
            return old;
        }


        /// <summary>
        /// Gets the culture, if null, invariant culture will be returned.
        /// </summary>
        /// <returns></returns>
        public static CultureSetting GetCultures()
        {
            // Process defaults win over the thread's own cultures, checked separately for culture
            // and UI culture.
            return new CultureSetting
            (
                CultureInfo.DefaultThreadCurrentCulture ?? Thread.CurrentThread.CurrentCulture,
                CultureInfo.DefaultThreadCurrentUICulture ?? Thread.CurrentThread.CurrentUICulture
            );
        }

        public static CultureSetting SetCultures(CultureInfo newCulture, CultureInfo newUiCulture)
        {
            // Null arguments become the invariant culture through the CultureSetting constructor.
            return SetCultures(new CultureSetting(newCulture, newUiCulture));
        }

        /// <summary>
        /// newCulture must not be null. The cultures it holds are read-only, so after this call,
        /// changing a property of the current culture, such as its NumberFormat, throws.
        /// </summary>
        public static CultureSetting SetCultures(CultureSetting newCulture)
        {
            var old = GetCultures();

            // "normal" culture
            Thread.CurrentThread.CurrentCulture = newCulture.Culture;

            // culture for windows messages etc.
            Thread.CurrentThread.CurrentUICulture = newCulture.UiCulture;

            //// culture for new threads
            CultureInfo.DefaultThreadCurrentCulture = newCulture.Culture;

            //// culture for new threads
            CultureInfo.DefaultThreadCurrentUICulture = newCulture.UiCulture;

            //// clear cached culture settings to make the retrieving of DateTimeFormats etc. working again
            CultureInfo.CurrentCulture.ClearCachedData();
            CultureInfo.CurrentUICulture.ClearCachedData();

            // The previous setting is returned so a caller can restore it with another SetCultures
            // call.
            return old;
        }
    }

    /// <summary>
    /// Thrown when retry of command has failed
    /// </summary>
    public class RetryException : AggregateException
    {
        /// <summary>
        /// Thrown when retry of command has failed
        /// </summary>
        public RetryException()
        {

        }

        /// <summary>
        /// Thrown when retry of command has failed
        /// </summary>
        public RetryException(string message) : base(message)
        {

        }

        /// <summary>
        /// Thrown when retry of command has failed
        /// </summary>
        public RetryException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Thrown when retry of command has failed
        /// </summary>
        public RetryException(string message, IEnumerable<Exception> innerExceptions)
            : base(message, innerExceptions)
        {

        }
    }

    /// <summary>
    /// Defines the culture and UI culture.
    /// </summary>
    public class CultureSetting: IEquatable<CultureSetting>
    {
        public CultureSetting(CultureInfo culture = null, CultureInfo uiCulture = null)
        {
            // A null argument becomes the invariant culture, so Culture and UiCulture are never
            // null, which Equals relies on. Read-only cultures keep a setting from changing after
            // it is created.
            Culture = CultureInfo.ReadOnly(culture ?? CultureInfo.InvariantCulture);
            UiCulture = CultureInfo.ReadOnly(uiCulture ?? CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The culture
        /// </summary>
        public CultureInfo Culture { get; }

        /// <summary>
        /// The UI culture
        /// </summary>
        public CultureInfo UiCulture { get; }


        public override string ToString()
        {
            // Example output: "de-AT(ui=en-US)". A culture without a name is shown as "invariant".
            return $"{n2i(Culture.Name)}(ui={n2i(UiCulture.Name)})";
        }

        private static string n2i(string n)
        {
            if (string.IsNullOrEmpty(n))
            {
                return "invariant";
            }

            return n;
        }

        public override int GetHashCode()
        {
            // Rotating by different counts keeps the hash apart when culture and UI culture are
            // swapped. A plain XOR would give zero whenever both are the same culture.
            return CommonHelper.ROL(CommonHelper.SafeGetHashCode(Culture), 1) ^ CommonHelper.ROL(CommonHelper.SafeGetHashCode(UiCulture), 2);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CultureSetting);
        }

        public bool Equals(CultureSetting obj)
        {
            // A null argument compares unequal because Culture is never null. CultureInfo.Equals
            // compares name and CompareInfo, so a read-only culture equals the culture it came
            // from.
            if (!Culture.Equals(obj?.Culture))
            {
                return false;
            }

            return UiCulture.Equals(obj?.UiCulture);
        }

        public static bool operator ==(CultureSetting left, CultureSetting right)
        {
            // null counts as Invariant on either side. So null == CultureSetting.Invariant is
            // true, and two nulls compare equal.
            return (left ?? Invariant).Equals(right ?? Invariant);
        }

        public static bool operator !=(CultureSetting left, CultureSetting right)
        {
            return !(left ?? Invariant).Equals(right ?? Invariant);
        }

        public static CultureSetting Invariant { get; } = new CultureSetting(CultureInfo.InvariantCulture, CultureInfo.InvariantCulture);
    }
}
