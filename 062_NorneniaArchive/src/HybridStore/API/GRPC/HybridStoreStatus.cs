// Enums of the HybridStore gRPC contract (HybridStoreReflection lists them as the file's enum types;
// Proto.cs uses HsFileType.World as the default). The values follow the WCF contract's enums of the same
// names.
namespace HybridStore.API.GRPC
{
    internal enum HybridStoreStatus
    {
        Ok = 0,
        UnknownError = 1,
        InternalProgramError = 2,
        NotFound = 3,
        OpenFailed = 4,
        WriteProtected = 5,
        BadHandle = 6,
        BadRequest = 7,
        BadPolicy = 8,
        WriteFailed = 9,
        BadCheckSum = 10,
        NoPlace = 11,
        BadType = 12,
        BadName = 13,
        NotAllowed = 14,
        Canceled = 15,
        BadSchemeID = 16,
        BadRange = 17,
        BadClientID = 18,
        BadDate = 19,
        FileIsProtected = 20,
    }
}
