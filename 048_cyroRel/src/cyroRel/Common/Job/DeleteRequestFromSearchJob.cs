using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace cyroRel.Common.Job
{
    /// <summary>
    /// Provider to delete requests from search
    /// </summary>
    public static class DeleteRequestFromSearchJob
    {
        /// <summary>
        /// Deines the job name
        /// </summary>
        public const string JobName = "DeleteRequestFromSearch";

        /// <summary>
        /// Deines the job name as it is stored  inside the queue. Used to get the message of a job
        /// </summary>
        public const string JobNameForQueue = "JobsQueueHandlerJob:DeleteRequestFromSearch";

        /// <summary>
        /// Tries to parse job message string and returns the parsed value
        /// </summary>
        /// <param name="jobMsg">The job message</param>
        /// <returns>The parsed value</returns>
        public static JobMessage GetMessage(string jobMsg)
        {
            // Null or empty input gives null here, whereas FromJSON would return an empty
            // JobMessage for the same input.
            if (string.IsNullOrEmpty(jobMsg))
            {
                return null;
            }

            return JobMessage.FromJSON(jobMsg);
        }

        /// <summary>
        /// The settings of the job
        /// </summary>
        [DataContract]
        public class Settings : IEquatable<Settings>
        {
            /// <summary>
            /// Gets or sets the creator id
            /// </summary>
            [DataMember]
            public int CreatorId { get; set; }

            /// <summary>
            /// Gets or sets the search for the requests to delete
            /// </summary>
            [DataMember]
            public SearchQuery Search { get; set; }

            /// <inheritdoc/>
            public byte[] ToBytes()
            {
                // The bytes are the UTF-8 JSON text, which is the form FromBytes decodes.
                var data = SerializationHelper.ToJSON(this);
                if (data != null)
                {
                    return Encoding.UTF8.GetBytes(data);
                }
                // Returns null when the serializer returns null, so ToBytes and FromBytes both use
                // null to mean no data.
                return null;
            }

            /// <inheritdoc/>
            public static Settings FromBytes(byte[] data)
            {
                // Null or empty data gives null rather than an empty Settings.
                if (data == null || data.Length == 0)
                {
                    return null;
                }
                var jsonStr = Encoding.UTF8.GetString(data);
                if (string.IsNullOrEmpty(jsonStr))
                {
                    return null;
                }

                return SerializationHelper.FromJSON<Settings>(jsonStr);
            }

            /// <inheritdoc/>
            public override bool Equals(object obj)
            {
                return Equals(obj as Settings);
            }

            /// <inheritdoc/>
            public override int GetHashCode()
            {
                // Equal Settings give equal hashes as long as SearchQuery's Equals and GetHashCode
                // agree. For CreatorId 7 and no search, the hash is 7.
                return CreatorId ^ (Search?.GetHashCode() ?? 0);
            }

            /// <inheritdoc/>
            public bool Equals(Settings other)
            {
                if (other == null)
                {
                    return false;
                }

                if (CreatorId != other.CreatorId)
                {
                    return false;
                }

                // This also covers both searches being null, which counts as equal.
                if (object.ReferenceEquals(Search, other.Search))
                {
                    return true;
                }

                // Only this side can be null here, because both being null was handled above.
                if (Search == null)
                {
                    return false;
                }

                return Search.Equals(other.Search);
            }
        }

        /// <summary>
        /// The job message
        /// </summary>
        [DataContract(Name = "dm")]
        public class JobMessage
        {
            /// <summary>
            /// General information text about the alert
            /// </summary>
            [DataMember(Name = "m")]
            public string Message { get; set; }

            /// <summary>
            /// Total count of the all files to check. To determine the progress percentage
            /// </summary>
            [DataMember(Name = "t")]
            public int TotalCount { get; set; }

            /// <summary>
            /// Total read to check. To determine the progress percentage
            /// </summary>
            [DataMember(Name = "r")]
            public int TotalRead { get; set; }

            /// <summary>
            /// Total written to db. To determine the progress percentage
            /// </summary>
            [DataMember(Name = "w")]
            public int TotalWritten { get; set; }

            /// <summary>
            /// Faults that happend during the run, with level, etc...
            /// </summary>
            [DataMember(Name = "f")]
            public cyroRelFault Fault { get; set; }

            /// <summary>
            /// As JSON
            /// </summary>
            /// <returns>content as JSON</returns>
            public string ToJSON()
            {
                return SerializationHelper.ToJSON(this);
            }

            /// <summary>
            /// The current job message from JSON
            /// </summary>
            public static JobMessage FromJSON(string jobMessage)
            {
                if (jobMessage == null || string.IsNullOrEmpty(jobMessage))
                {
                    return new JobMessage();
                }
                // FromJSON never returns null: empty input and a deserialized null both yield an
                // empty JobMessage.
                return SerializationHelper.FromJSON<JobMessage>(jobMessage) ?? new JobMessage();
            }
        }
    }
}
