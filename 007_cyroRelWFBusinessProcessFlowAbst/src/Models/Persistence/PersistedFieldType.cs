/*
 * Stored field types; DecimalOne, DecimalTwo and DecimalThree are separate members beside plain
 * Decimal.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence
{
    public enum PersistedFieldType
    {
        Text,
        Number,
        Decimal,
        DecimalOne,
        DecimalTwo,
        DecimalThree,
        List,
        Date,
        DateTime,
        Time,
        Email,
        Telephone,
        Checkbox,
    }
}
