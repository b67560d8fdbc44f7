/*
 * Value type tags; BinaryBase64 marks binary data carried as Base64 text.
 */
namespace Nornenia.Unify.CommonItemURI
{
    public enum NVType
    {
        String = 0,
        DateTime = 1,
        Decimal = 2,
        Long = 3,
        Int = 4,
        Double = 5,
        BinaryBase64 = 6
    }
}
