/*
 * Counts concurrent entries without ever blocking. Each Enter atomically increments a counter and
 * returns a scope that records its position; disposing the scope decrements the counter. Callers
 * decide what to do when Exceeded is true.
 */
using System;
using System.Threading;

namespace cyroRel.Utils
{
    public class IncrementScope : IIncrementScope
    {
        private int _count;
        public int MaxCount { get; }

        public int Count => _count;

        public IncrementScope(int maxCount = 1)
        {
            if (maxCount < 1){
                throw new ArgumentException($"Invalid value for maxCount {maxCount}: Positive value expected", nameof(maxCount));
            }
            MaxCount = maxCount;
            this._count = 0;
        }

        public IIncrementScopeScope Enter()
        {
            // With MaxCount 1, a second entry made while the first is still open gets Count 2 and
            // Exceeded true.
            return new Scope(exit, Interlocked.Increment(ref _count), MaxCount);
        }

        private void exit()
        {
            Interlocked.Decrement(ref _count);
        }

        public class Scope : DisposableScope, IIncrementScopeScope
        {
            /// <summary>
            /// Snapshot taken at entry; it does not follow later entries or exits.
            /// </summary>
            public int Count { get; }

            public int MaxCount { get; }

            public bool Exceeded => Count > MaxCount;

            internal Scope(Action disposeAction, int count, int maxCount)
                    : base(disposeAction)
            {
                Count = count;
                MaxCount = maxCount;
            }

            public override string ToString()
            {
                return $"IncrementScope.Scope({Count} of {MaxCount}{(Exceeded ? ": Exceeded!" : "")})";
            }
        }

        public override String ToString()
        {
            return $"IncrementScope({Count} of {MaxCount})";
        }
    }
}
