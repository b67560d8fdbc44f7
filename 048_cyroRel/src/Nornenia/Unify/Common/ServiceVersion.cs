/*
 * A System.Version split into four numbered ints that protobuf and DataContract can carry, rebuilt
 * with ToVersion.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ServiceVersion
    {
        [DataMember, ProtoMember(1)] public int Major { get; set; }
        [DataMember, ProtoMember(2)] public int Minor { get; set; }
        [DataMember, ProtoMember(3)] public int Build { get; set; }
        [DataMember, ProtoMember(4)] public int Revision { get; set; }

        public ServiceVersion() { }
        /// <summary>
        /// Version reports -1 for an unset build or revision, which the Version constructor
        /// rejects; clamped to 0, Version(2,1) round-trips as 2.1.0.0.
        /// </summary>
        public ServiceVersion(Version version) { Major = version.Major; Minor = version.Minor; Build = Math.Max(version.Build, 0); Revision = Math.Max(version.Revision, 0); }
        public Version ToVersion() => new Version(Major, Minor, Build, Revision);
        public override string ToString() => $"{Major}.{Minor}.{Build}.{Revision}";
    }
}
