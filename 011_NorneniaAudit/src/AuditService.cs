/*
 * Exposes audit logging as a WCF service. Writes turn their string arguments into an AuditLogEntry
 * and hand it to the shared Manager instance, while reads go to a DBLogAction created for each
 * call. The remaining operations drive those two paths with fixed sample arguments. ASP.NET
 * compatibility mode is allowed but not required.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Nornenia.Audit.Rules;

namespace Nornenia.Audit
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceContract]
    public class AuditService
    {
        public AuditService()
        { }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AuditService));

        [OperationContract]
        public bool WriteLogEntry(string userId, string source, string action, string objectId, string description, object content)
        {
            try
            {
                // Source arrives as a string and must parse as an int. If it does not, int.Parse
                // throws and the rethrow passes the exception to the caller unchanged. AuditId and
                // LogDate are not set here.
                var entry = new AuditLogEntry { UserId = userId, Source = int.Parse(source), Action = action, ObjectId = objectId, Description = description, Content = content };
                Manager.Instance.AddLogEntry(entry);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [OperationContract]
        public List<AuditLogEntry> GetLogEntries(
            string userId, string source, string action, string objectId, string description, string content,
            DateTime startDate, DateTime endDate,
            int page, int pageSize, out int totalCount)
        {
            // Filters and paging values pass straight through, and totalCount is filled in by the
            // DBLogAction.
            var act = new DBLogAction();
            return act.GetLogEntries(userId, source, action, objectId, description, content, startDate, endDate, page, pageSize, out totalCount);
        }

        [OperationContract]
        public int TestGet()
        {
            int totalCount;
            // Queries source 20 for sampleuser from a fixed start date up to DateTime.MaxValue,
            // taking the first page of five, and reports only the total count.
            var log = GetLogEntries("sampleuser", "20", string.Empty, string.Empty, string.Empty, string.Empty, new DateTime(2011, 1, 13, 12, 0, 0), DateTime.MaxValue, 1, 5, out totalCount);
            return totalCount;
        }

        [OperationContract]
        public bool Test()
        {
            // The write's result is ignored, so true comes back unless WriteLogEntry throws.
            var retval = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description", null);
            return true;
        }

        [OperationContract]
        public bool TestBatch()
        {
            // Each pass makes seven writes, the last with an empty description, which gives 3,500
            // entries over 500 passes.
            for (int i = 0; i < 500; i++)
            {
                var retval1 = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description", null);
                var retval2 = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description 2.", null);
                var retval3 = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description 3.", null);
                var retval4 = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description 4.", null);

                WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description 5.", null);
                WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "TEST Description 6.", null);
                var retval5 = WriteLogEntry("sampleuser", "20", "ADD", string.Empty, "", null);
            }
            return true;
        }
    }
}
