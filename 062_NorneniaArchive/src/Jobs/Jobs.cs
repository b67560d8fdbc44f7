/*
 * Provides the wire-level pieces of an archive job service. A pipe serializer hands non-null
 * values to NorneniaArchiveAccess and encodes null as an empty byte array, which its Deserialize
 * turns back into null or a default value. A WCF fault contract carries a status code, message and
 * details, and its factories map exceptions to those codes. Further data contracts describe log
 * entries and files, plus the default set of log types.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using PipeMethodCalls;
using System.Web;
using cyroRel.Archive;
using System.Web.Services.Protocols;

namespace Nornenia.Archive.Jobs
{    
    class PipeMethodCallsNorneniaArchiveAccessSerializer : IPipeSerializer
    {
        public object Deserialize(byte[] data, Type type)
        {
            // An empty or missing payload is how Serialize encodes null. Value types get their
            // default instance instead (an int comes back as 0), because null cannot stand for
            // them.
            if (data == null || data.Length == 0)
            {
                if (type.IsValueType)
                    return Activator.CreateInstance(type);
                else
                    return null;
            }

            return NorneniaArchiveAccess.Deserialize(data, type);
        }

        public byte[] Serialize(object o)
        {
            // Null is sent as zero bytes rather than passed to NorneniaArchiveAccess. Deserialize
            // maps that back to null or a default value.
            if (o == null)
                return Array.Empty<byte>();

            return NorneniaArchiveAccess.Serialize(o, o.GetType());
        }
    }

    [DataContract, Serializable]
    public class JobFault
    {
        [DataMember]
        public JobFaultStatus ErrorCode;
        [DataMember]
        public string ErrorMessage;
        [DataMember]
        public string ErrorDetails;

        public JobFault()
        {
        }

        public static FaultException<JobFault> CreateFault(JobFaultStatus errorCode, string errorMessage, string errorDetails)
        {
            JobFault jf = new JobFault { ErrorCode = errorCode, ErrorMessage = errorMessage ,ErrorDetails = errorDetails};
            // The fault reason uses the same text as ErrorMessage, so the message appears both in
            // the reason and in the detail object.
            FaultException<JobFault> fe = new FaultException<JobFault>(jf, new FaultReason(jf.ErrorMessage));
            return fe;
        }

        public override string ToString()
        {
            // For example, this yields "Fault:'Job missing' NotFound stack…" with the code shown
            // by its enum name.
            return string.Format("Fault:'{0}' {1} {2}", ErrorMessage,ErrorCode, ErrorDetails);
        }
        /// <summary>
        /// KeyNotFoundException becomes NotFound and ArgumentException, including derived types,
        /// becomes InvalidArgument. Both append the exception's message to errorMessage and put its
        /// full ToString into details. Any other exception becomes UnknownError.
        /// </summary>
        public static FaultException<JobFault> CreateFault(Exception ex, string errorMessage)
        {
            KeyNotFoundException knfe = ex as KeyNotFoundException;
            if (knfe != null)
            {
                return CreateFault(JobFaultStatus.NotFound, errorMessage + " " + knfe.Message, knfe.ToString());
            }
            else
            {
                ArgumentException ae = ex as ArgumentException;
                if (ae != null)
                {
                    return CreateFault(JobFaultStatus.InvalidArgument, errorMessage + " " + ae.Message, ae.ToString());
                }                

                FaultException<JobFault> fe = ex as FaultException<JobFault>;
                if (fe != null)
                {
                    // A fault that already carries a JobFault loses its own code. Its detail
                    // survives only as the formatted ToString text in ErrorDetails.
                    return CreateFault(JobFaultStatus.UnknownError, errorMessage, fe.Detail.ToString());
                }
            }

            return CreateFault(JobFaultStatus.UnknownError, errorMessage, ex.ToString());

        }

    }

    [DataContract, Serializable]
    public class LogEntry
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public string Document { get; set; }
        [DataMember]
        public string ErrorType { get; set; }
        [DataMember]
        public string ErrorText { get; set; }
        [DataMember]
        public LogType LogType { get; set; }
    }

    [DataContract, Serializable]
    public class JobFile
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long Size { get; set; }
    }

    public static class JobDefaultSettings
    {
        /// <summary>
        /// A new array is built on every get, so a caller that changes the returned array does not
        /// affect later callers.
        /// </summary>
        public static LogType[] DefaultLogTypes { get { return new LogType[] { LogType.Fatal, LogType.Summary, LogType.Error }; } }
    }
}
