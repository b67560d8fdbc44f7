/*
 * Task actions with explicit values: the Admin-prefixed actions take 9 to 11, after AddItems at 8
 * and before Resume at 12.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    public enum TaskActionNames
    {
        OpenTask = 0,
        Complete = 1,
        Cancel = 2,
        Reserve = 3,
        ClearReserve = 4,
        Forward = 5,
        Inquiry = 6,
        InquiryAnswer = 7,
        AddItems = 8,

        AdminCancel = 9,
        AdminDelegate = 10,
        AdminSuspend = 11,
        Resume = 12
    }
}
