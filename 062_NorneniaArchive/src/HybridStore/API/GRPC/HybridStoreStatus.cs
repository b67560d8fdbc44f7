namespace HybridStore.API.GRPC
{
    /// <summary>
    /// Status of the HybridStore gRPC contract (HybridStoreReflection lists it among the file's enum types); the values
    /// follow the WCF contract's enum of the same name.
    /// </summary>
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
