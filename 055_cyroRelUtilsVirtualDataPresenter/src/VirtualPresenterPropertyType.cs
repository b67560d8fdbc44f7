namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// Provides a generalized type support enumeration. Implements the primitive values of the JSON type system.
    /// </summary>
    public enum VirtualPresenterPropertyType
    {
        /// <summary>
        /// These numbers are serialized, so they must not be renumbered. Bool and BooleanValue are
        /// separate members.
        /// </summary>
        None = 0,
        Bool = 1,
        StringValue = 2,
        IntValue = 3,
        BooleanValue = 4,
        LongValue = 5,
        ShortValue = 6,
        DoubleValue = 7,
        DecimalValue = 8,
        SingleValue = 9,
        DateTimeValue = 10,
        DateTimeOffsetValue = 11,
        ByteValue = 12,
        ObjectValue = 13
    }
}
