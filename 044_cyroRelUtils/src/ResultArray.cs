using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Utils
{
    /// <summary>
    /// Wraps an array to give it a custom ToString so loggers can limit how many results they print out.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResultArray<T>
    {
        public int Limit { get; }
        public T[] Items { get; }

        /// <summary>
        /// The default limit is 50 items.
        /// </summary>
        public ResultArray(IEnumerable<T> items) : this(50, items) { }

        public ResultArray(int limit, IEnumerable<T> items)
        {
            Limit = limit;
            switch (items)
            {
                case null:
                    Items = null;
                    break;
                // An existing array is kept without copying, so later changes to it show up in
                // output. Other sequences are copied once here.
                case T[] a:
                    Items = a;
                    break;
                default:
                    Items = items.ToArray();
                    break;
            }
        }

        public override string ToString()
        {
            // Over the limit only the type and count are printed, for example 120 strings give
            // "String[120 items]".
            if (Items != null && Items.Length > Limit)
            {
                return typeof(T).Name + $"[{Items.Length} items]";
            }

            return Items.FormatValue();
        }
    }
}
