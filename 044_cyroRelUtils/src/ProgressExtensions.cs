using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Provides extensions to seamlesly provide a way to report progress and calculate the percentage
    /// of the progress in reference to an external system that might not know about those classes and interfaces.
    /// </summary>
    public static class ProgressExtensions
    {
        /// <summary>
        /// Calculates a percentage of the progress, returning <see cref="double.NaN"/> if the range is infinite
        /// or considered undefined.
        /// </summary>
        /// <param name="range">The range to calculate from, does not matter if zero or infinite.</param>
        /// <returns>A value between 0 and 100 representing the current progress, or <see cref="double.NaN"/>.</returns>
        public static double CalculatePercent(this IProgressRange range)
        {
            // A null range gives NaN rather than throwing.
            if (range == null)
                return double.NaN;

            try
            {
                // The result is not clamped: Current outside the range gives values below 0 or
                // above 100. Example: Min 10, Range 200, Current 60 gives 25.
                double percentage = (range.Current - range.Min) / (range.Range) * 100.0;

                // A zero Range with Current different from Min yields infinity, which is reported
                // as NaN like the 0/0 case.
                if (double.IsInfinity(percentage))
                    return double.NaN;

                return percentage;
            }
            catch (ArithmeticException)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Provides an adapter that translates the int progress to a generic range provided in the parent.
        /// </summary>
        /// <param name="parent">The parent to translate to.</param>
        /// <param name="parentMin">Override <see cref="IProgressRange.Min"/>.</param>
        /// <param name="parentMax">Override <see cref="IProgressRange.Max"/>.</param>
        /// <param name="min">Minimum for the progress to report.</param>
        /// <param name="max">Maximum for the progress to report.</param>
        /// <returns>The adapter as <see cref="IProgress{T}"/> of <see cref="int"/></returns>
        public static IProgress<int> GetProgress(this IProgressRange parent, double? parentMin = null, double? parentMax = null, int min = 0, int max = 100) => new ProgressIntToProgressRangeAdapter(parent, parentMin, parentMax, min, max);

        /// <summary>
        /// Provides an adapter that translates the int progress to a generic range provided in the parent.
        /// </summary>
        private class ProgressIntToProgressRangeAdapter : IProgress<int>
        {
            public IProgressRange Parent { get; }
            public double ParentMin { get; }
            public double ParentMax { get; }

            public int Min { get; }
            public int Max { get; }

            public ProgressIntToProgressRangeAdapter(IProgressRange parent, double? parentMin, double? parentMax, int min, int max)
            {
                Min = min;
                Max = max;

                Parent = parent ?? throw new ArgumentNullException(nameof(parent));
                // Parent bounds are captured once here. Later changes to the parent's Min or Max
                // are not picked up.
                ParentMin = parentMin ?? parent.Min;
                ParentMax = parentMax ?? parent.Max;
            }

            public void Report(int value)
            {
                try
                {
                    // Linear map from Min..Max onto ParentMin..ParentMax. The cast forces double
                    // division, so 25 of 0..100 onto 0..1 gives 0.25 instead of 0. With Max equal
                    // to Min the double division yields infinity or NaN instead of throwing, and
                    // the result is not clamped.
                    double current = ((double)(value - Min) / (Max - Min)) * (ParentMax - ParentMin) + ParentMin;
                    if (double.IsInfinity(current))
                        current = double.NaN;

                    Parent.Current = current;
                }
                catch (ArithmeticException)
                {
                    Parent.Current = double.NaN;
                }
            }
        }
    }
}
