/*
 * Declares the receiver levels and an async contract that supplies error notification info.
 */
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Models;

public enum ErrorNotificationLevel
{
    Full = 0,
    Restricted = 1
}

public interface IErrorNotificationSender
{
    Task<ErrorNotificationInfo> GetErrorNotificationInfo();
}
