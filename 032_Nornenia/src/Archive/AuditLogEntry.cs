/*
 * Plain data record for one audit log row: public fields only, with no validation or behavior.
 */
using System;
namespace Nornenia.Archive;

public class AuditLogEntry
{
    public int AuditId;
    public DateTime LogDate;
    public string UserId;
    public int Source;
    public string Action;
    public string ObjectId;
    public string Description;
    public object Content;

    public AuditLogEntry ()
    {
    }
}
