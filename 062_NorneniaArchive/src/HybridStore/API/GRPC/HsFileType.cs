namespace HybridStore.API.GRPC
{
    internal enum HsFileType
    {
        World = 0,
        Local = 1,
    }
}
