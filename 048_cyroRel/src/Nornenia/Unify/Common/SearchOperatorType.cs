namespace Nornenia.Unify.Common
{
    /// <summary>
    /// implements supported expression operator class
    /// </summary>
    public enum SearchOperatorType
    {
        /// <summary>
        /// string or numeric equal comparism
        /// </summary>
        Equal = 0x01,
        /// <summary>
        /// Group markers sit at 0x64 and 0x65, well above the comparison operators, leaving room
        /// for new operators below them.
        /// </summary>
        Like = 0x02,
        Greater = 0x03,
        GreaterOrEqual = 0x04,
        Less = 0x05,
        LessOrEqual = 0x06,
        In = 0x07,
        Between = 0x08,
        GroupBegin = 0x64,
        GroupEnd = 0x65
    }
}
