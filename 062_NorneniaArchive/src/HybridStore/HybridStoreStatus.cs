using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>
    /// Status codes of the HybridStore service. 3 to 20 are the errors the service reports
    /// deliberately (HybridStoreAccessGrpc.IsRetryableError treats exactly that range as final).
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    [System.Xml.Serialization.XmlType(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HybridStoreStatus
    {
        [EnumMember] Ok = 0,
        [EnumMember] UnknownError = 1,
        [EnumMember] InternalProgramError = 2,
        [EnumMember] NotFound = 3,
        [EnumMember] OpenFailed = 4,
        [EnumMember] WriteProtected = 5,
        [EnumMember] BadHandle = 6,
        [EnumMember] BadRequest = 7,
        [EnumMember] BadPolicy = 8,
        [EnumMember] WriteFailed = 9,
        [EnumMember] BadCheckSum = 10,
        [EnumMember] NoPlace = 11,
        [EnumMember] BadType = 12,
        [EnumMember] BadName = 13,
        [EnumMember] NotAllowed = 14,
        [EnumMember] Canceled = 15,
        [EnumMember] BadSchemeID = 16,
        [EnumMember] BadRange = 17,
        [EnumMember] BadClientID = 18,
        [EnumMember] BadDate = 19,
        [EnumMember] FileIsProtected = 20,
    }
}
