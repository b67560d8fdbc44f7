/*
 * Adapts one bucket of a search result to an object that can be displayed: Value and Count are
 * read from the Bucket. A missing bucket gives a null Value and a Count of 0.
 */
using Nornenia.Unify.Common.Search;
using cyroRel.Utils;
using System.Runtime.CompilerServices;


namespace cyroRel.Forms.Controls.SearchForm
{
    public class ContextorValueViewModel
    {
        public ContextorValueViewModel()
        { }

        public ContextorValueViewModel(ResultBuckets resultBucket, Bucket bucket)
        {
            ResultBucket = resultBucket;
            Bucket = bucket;
        }

        public ResultBuckets ResultBucket {get;}
        public Bucket Bucket { get; }
        /// <summary>
        /// The empty setters accept writes without changing anything; both values always come from
        /// Bucket.
        /// </summary>
        public object Value { get { return this.Bucket?.Value; } set { } }
        public int Count { get { return (int)(this.Bucket?.Count ?? 0); } set { } }

        /// <summary>
        /// For example, a bucket with a value formatted as "Red" and a count of 3 gives
        /// "ContextorValueViewModel: Red (3)".
        /// </summary>
        public override string ToString() => $"{nameof(ContextorValueViewModel)}: {Value?.FormatValue()} ({Count})";
    }
}
