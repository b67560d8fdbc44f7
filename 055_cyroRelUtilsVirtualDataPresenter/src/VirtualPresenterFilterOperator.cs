namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// Lists the filter operators. <see cref="VirtualPresenterPageRequest.Filter"/> is how it is meant to use though.
    /// </summary>
    public enum VirtualPresenterFilterOperator
    {
        /// <summary>
        /// These values are part of the serialized contract, so the numbers must stay stable.
        /// </summary>
        Equal = 0,
        GreaterThan = 1,
        LessThan = 2,
        GreaterThanOrEqual = 3,
        LessThanOrEqual = 4,
        Like = 5,
        Between = 6,
        BinaryFlag = 7,
        Regex = 8,

        /// <summary>
        /// Left open interval.
        /// </summary>
        LeftBetween = 1000,
        /// <summary>
        /// Right open interval.
        /// </summary>
        RightBetween = 1001,
        /// <summary>
        /// Left and right open interval.
        /// </summary>
        LeftRightBetween = 1002
    }
}
