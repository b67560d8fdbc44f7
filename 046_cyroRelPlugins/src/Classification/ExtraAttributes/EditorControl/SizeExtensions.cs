namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Int Extensions - Size
    /// </summary>
    public static class SizeExtensions
    {
        /// <summary>
        /// Relatives the value.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="currentSize">Size of the current.</param>
        /// <returns>System.Double.</returns>
        public static double SizeFromInt(this int size, double currentSize = double.NaN)
        {
            // A size of 0 or less means keep the current size. For example 0.SizeFromInt() returns
            // NaN, and 120.SizeFromInt(50) returns 120.0.
            if (!size.CurrentSize()) { return System.Convert.ToDouble(size); }
            return currentSize;
        }
        /// <summary>
        /// Calculates the value.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="currentSize">Size of the current.</param>
        /// <returns>System.Int32.</returns>
        public static int SizeFromDouble(this double size, int currentSize = 0)
        {
            // NaN or a size of 0 or less returns currentSize. Convert.ToInt32 rounds to the
            // nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4. Values beyond the
            // int range throw OverflowException.
            if (!size.CurrentSize()) { return System.Convert.ToInt32(size); }
            return currentSize;
        }
        /// <summary>
        /// Returns true if it is current.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns><c>true</c> if [is current] [the specified size]; otherwise, <c>false</c>.</returns>
        public static bool CurrentSize(this int size)
        {
            // True means the size is not set: zero or negative.
            return size <= 0;
        }
        /// <summary>
        /// Returns true if it is current.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns><c>true</c> if [is current] [the specified size]; otherwise, <c>false</c>.</returns>
        public static bool CurrentSize(this double size)
        {
            // NaN also counts as not set for doubles.
            return double.IsNaN(size) || size <= 0;
        }
    }
}
