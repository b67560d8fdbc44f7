namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// <para>Represents the built-in priority options for how the size of an item should be adjusted when redim is needed in the Layout Engine.</para>
    /// </summary>
    internal enum AdjustmentPriority
    {
        /// <summary>
        /// <para>Indicates that no adjustment in size should happen</para>
        ///</summary>
        None = 0,
        /// <summary>
        /// <para>Indicates that the biggest dimension (either width or height) should be used when adjusting the size.</para>
        ///</summary>
        Biggest = 1,
        /// <summary>
        /// <para>Indicates that the smallest dimension (either width or height) should be used when adjusting the size.</para>
        ///</summary>
        Smallest = 2,
        /// <summary>
        /// <para>Indicates that width should be used when adjusting the size.</para>
        ///</summary>
        Width,
        /// <summary>
        /// <para>Indicates that height should be used when adjusting the size.</para>
        ///</summary>
        Height,
        /// <summary>
        /// <para>Indicates that the best possible approach should be used when applying a size adjustment to an item during the Layout Engine cycle.</para>
        /// </summary>
        Best,
        /// <summary>
        /// <para>Indicates that the worst possible approach should be used when applying a size adjustment to an item during the Layout Engine cycle.</para>
        /// </summary>
        Worst
    }
}
