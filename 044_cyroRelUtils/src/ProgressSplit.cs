/*
 * Maps a progress range of its own onto a sub-span of a parent range, so a sub-task can report in
 * its own units (0..100 by default) while moving only part of the parent's bar. No current value
 * is stored here: Current converts to and from the parent's Current on each get and set. A
 * non-null StatusPrefix is copied onto the parent before the parent is written or its status is
 * refreshed.
 */
using System;

namespace cyroRel.Utils
{
    public class ProgressSplit : IProgressRange
    {
        public ProgressSplit(IProgressRange parent, double? parentMin = null, double? parentMax = null, double min = 0, double max = 100)
        {
            Min = min;
            Max = max;

            Parent = parent ?? throw new ArgumentNullException(nameof(parent));
            // Without explicit bounds, the split covers the parent's whole range.
            ParentMin = parentMin ?? parent.Min;
            ParentMax = parentMax ?? parent.Max;
        }

        public double Min { get; }
        public double Max { get; }
        public double Range => Max - Min; // Calculated value

        public double Current
        {
            get
            {
                try
                {
                    // Example: with parent span 20..60 and split 0..100, a parent Current of 40
                    // gives (40-20)/40*100+0 = 50. An infinite result, as from a zero ParentRange
                    // with a nonzero offset, is reported as NaN.
                    var splitCurrent = (Parent.Current - ParentMin) / ParentRange * Range + Min;
                    return double.IsInfinity(splitCurrent) ? double.NaN : splitCurrent;
                }
                catch (ArithmeticException)
                {
                    return double.NaN;
                }
            }
            set
            {
                try
                {
                    if (StatusPrefix != null)
                    {
                        Parent.StatusPrefix = StatusPrefix;
                    }
                    // This is the inverse of the getter. With the same spans, setting 50 writes
                    // (50-0)/100*40+20 = 40 to the parent.
                    var value_ = (value - Min) / Range * ParentRange + ParentMin;
                    Parent.Current = double.IsInfinity(value_) ? double.NaN : value_;
                }
                catch (ArithmeticException)
                {
                    Parent.Current = double.NaN;
                }
            }
        }

        public string StatusPrefix { get; set; }

        public void UpdateStatus()
        {
            if (StatusPrefix != null)
            {
                Parent.StatusPrefix = StatusPrefix;
            }
            Parent.UpdateStatus();
        }

        #region IProgressRange implementation

        public IProgressRange Parent { get; } // Cannot be changed after initialized
        public double ParentMin { get; } // Cannot be changed after initialized
        public double ParentMax { get; } // Cannot be changed after initialized
        public double ParentRange => ParentMax - ParentMin; // Calculated value
        #endregion
    }
}
