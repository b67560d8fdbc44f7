/*
 * Wraps one local storage path in a single-member data contract whose string form is the path
 * itself.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    /// <summary>A file in the local storage directory.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class NorneniaLocalStorage
    {
        /// <summary>
        /// Leaves Path null, so ToString also returns null until Path is set.
        /// </summary>
        public NorneniaLocalStorage() { }
        public NorneniaLocalStorage(string path) { Path = path; }
        [DataMember(Order = 1)] public string Path { get; set; }
        public override string ToString() => Path;
    }
}
