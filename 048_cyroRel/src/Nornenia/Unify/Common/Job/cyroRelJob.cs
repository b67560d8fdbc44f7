/*
 * A serializable data contract that holds one job record: an integer id, creation and finish
 * timestamps, a type string, an integer status, an item string, raw settings bytes, a message and
 * resume text. It has no logic or validation of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Job
{
    [DataContract]
    public class cyroRelJob
    {
        [DataMember]
        public int JobId { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public DateTime FinishDate { get; set; }

        [DataMember]
        public string Jobtype { get; set; }

        [DataMember]
        public int JobStatus { get; set; }

        [DataMember]
        public string Itemuri { get; set; }

        [DataMember]
        public byte[] Settings { get; set; }

        [DataMember]
        public string JobMsg { get; set; }

        [DataMember]
        public string Resume { get; set; }
    }
}
