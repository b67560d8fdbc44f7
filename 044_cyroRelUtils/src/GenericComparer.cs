/*
 * Wraps delegates and comparison settings in the IComparer and IEqualityComparer interfaces, and
 * adds helpers for ordering nullable integers and for chaining comparisons. GenericComparer and
 * GenericEqualityComparer pass each call to stored delegates. IntegerComparer sends every nullable
 * overload through a shared NullComparer, which decides the order when either side is null and
 * otherwise hands off to the matching non-nullable overload. ThenCompareBy lets a multi-key
 * comparison be written as a primary result followed by tie-breakers that run only when needed.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Utils
{
    /// <example>
    /// GenericComparer&lt;T&gt; comparer = new GenericComparer&lt;T&gt;((a, b) =&gt; a.? == b.?);
    /// GenericComparer&lt;T&gt; comparer = new GenericComparer&lt;T&gt;((a, b) =&gt; a.? &gt; b.? ? 1 : a.? &gt; b.? ? -1 : 0);
    /// GenericComparer&lt;T&gt; comparer = new GenericComparer&lt;T&gt;((a, b) =&gt; a.?.CompareTo(b.?));
    /// </example>
    /// <typeparam name="T"></typeparam>
    public sealed class GenericComparer<T> : IComparer<T>
    {
        /// <summary>
        /// Never null after construction, because the constructor rejects a null delegate, so
        /// Compare cannot fail for lack of a handler.
        /// </summary>
        Func<T, T, int> CompareHandler { get; }

        public GenericComparer(Func<T, T, int> compare)
        {
            this.CompareHandler = compare ?? throw new ArgumentNullException(nameof(compare));
        }

        /// <summary>
        /// Explicit implementation, so Compare is reachable only through an IComparer&lt;T&gt;
        /// reference, such as when the comparer is passed to a sort.
        /// </summary>
        int IComparer<T>.Compare(T x, T y) => this.CompareHandler(x, y);
    }

    public class StringComparisonComparer : IComparer<string>
    {
        public StringComparison ComparisonType { get; }

        public StringComparisonComparer(StringComparison comparisonType = StringComparison.OrdinalIgnoreCase)
        {
            this.ComparisonType = comparisonType;
        }

        /// <summary>
        /// Uses OrdinalIgnoreCase unless another mode is given, so "abc" and "ABC" compare as 0;
        /// String.Compare orders null before any string.
        /// </summary>
        public int Compare(string x, string y) => String.Compare(x, y, this.ComparisonType);
    }

    /// <example>
    /// Supported: -sbyte, -short, -int, -long, byte, sbyte, short, ushort, int, uint, long, ulong,
    /// "1".CompareTo(null) == "1".CompareTo(new IntegerComparer())
    /// </example>
    public class IntegerComparer : IComparer<byte?>, IComparer<ushort?>, IComparer<uint?>, IComparer<ulong?>,
        IComparer<sbyte?>, IComparer<short?>, IComparer<int?>, IComparer<long?>,
        IComparer<byte>, IComparer<ushort>, IComparer<uint>, IComparer<ulong>,
        IComparer<sbyte>, IComparer<short>, IComparer<int>, IComparer<long>
    {
        /// <summary>
        /// One NullComparer is shared by all IntegerComparer instances and is created on the first
        /// nullable comparison.
        /// </summary>
        private static readonly Lazy<NullComparer> _isNull = new Lazy<NullComparer>(() => new NullComparer());

        /// <summary>
        /// A nullable without a value boxes to null, so CompareNull sees the missing value. The
        /// lambda runs only when both sides have values, and then GetValueOrDefault returns the
        /// real values. Example: null vs 5 gives -1, 3 vs null gives +1, and 2 vs 5 gives
        /// 2.CompareTo(5), which is negative.
        /// </summary>
        public int Compare(byte? x, byte? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(ushort? x, ushort? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(uint? x, uint? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(ulong? x, ulong? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));


        public int Compare(sbyte? x, sbyte? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(short? x, short? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(int? x, int? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));

        public int Compare(long? x, long? y) => this.CompareNull(x, y, () => this.Compare(x.GetValueOrDefault(), y.GetValueOrDefault()));


        public int Compare(byte x, byte y) => x.CompareTo(y);

        public int Compare(ushort x, ushort y) => x.CompareTo(y);

        public int Compare(uint x, uint y) => x.CompareTo(y);

        public int Compare(ulong x, ulong y) => x.CompareTo(y);


        public int Compare(sbyte x, sbyte y) => x.CompareTo(y);

        public int Compare(short x, short y) => x.CompareTo(y);

        public int Compare(int x, int y) => x.CompareTo(y);

        public int Compare(long x, long y) => x.CompareTo(y);

        /// <summary>
        /// The null-coalescing operator makes successor a fallback: it is invoked only when
        /// NullComparer returns null, which means neither argument is null.
        /// </summary>
        private int CompareNull(object x, object y, Func<int> successor) => _isNull.Value.CompareNull(x, y) ?? successor.Invoke();
    }

    public class NullComparer
    {
        /// <summary>
        /// Nulls sort first and two nulls are equal. A null result means both values are present,
        /// and the caller must compare them itself.
        /// </summary>
        public int? CompareNull(object x, object y)
        {
            if (x is null && y is null) return 0;
            if (x is null) return -1;
            if (y is null) return +1;
            return null;
        }
    }

    public static class GenericComparerExtension
    {
        /// <example>firstCompareResult = 0 -&gt; ((Func)(() =&gt; secondCompareResult))()...</example>
        public static int ThenCompareBy(this int firstCompareResult, params Func<int>[] nextCompareResults)
        {
            // A nonzero first result decides the order, and no tie-breaker delegate is invoked.
            if (firstCompareResult != 0) return firstCompareResult;

            var result = firstCompareResult;
            // Delegates run in order, stopping at the first one that returns nonzero. A null array
            // yields 0, and null delegates are skipped. Example: 0.ThenCompareBy(() => 0, () =>
            // -1, () => 3) returns -1 without invoking the third delegate.
            foreach (var compareResult in nextCompareResults ?? Array.Empty<Func<int>>())
            {
                var compareValue = compareResult?.Invoke();
                if (compareValue.HasValue)
                {
                    result = compareValue.Value;
                    if (result != 0) break;
                }
            }
            return result;
        }
    }


    public class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        Func<T, T, bool> EqualsHandler { get; }
        Func<T, int> GetHashCodeHandler { get; }

        public GenericEqualityComparer(Func<T, T, bool> equals = null, Func<T, int> getHashCode = null)
        {
            // Each handler falls back to the default on its own, and the default hash gives 0 for
            // null. When a custom equals is supplied, the IEqualityComparer contract still
            // requires that items it treats as equal produce equal hash codes.
            this.GetHashCodeHandler = getHashCode ?? defaultGetHashCode;
            this.EqualsHandler = equals ?? defaultEquals;
        }

        bool defaultEquals(T x, T y) => EqualityComparer<T>.Default.Equals(x, y);
        int defaultGetHashCode(T obj) => obj == null ? 0 : obj.GetHashCode();

        bool IEqualityComparer<T>.Equals(T x, T y) => this.EqualsHandler(x, y);
        int IEqualityComparer<T>.GetHashCode(T obj) => this.GetHashCodeHandler(obj);
    }
}
