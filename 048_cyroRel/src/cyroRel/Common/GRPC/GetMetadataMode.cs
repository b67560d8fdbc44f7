namespace cyroRel.Common.GRPC
{
    /// <summary>
    /// can be used by Service.GetMetadata(ServiceMetadataRequest)
    /// </summary>
    public enum GetMetadataMode
    {
        /// <summary>
        /// fetch metadata only if current MetadataETag of service differs from client knowledge
        /// </summary>
        OnlyIfChanged,
        /// <summary>
        /// ignore MetadataETag of service and return no metadata
        /// </summary>
        Never,
        /// <summary>
        /// ignore MetadataETag of service and return metadata every time this method is called
        /// </summary>
        Always,
        /// <summary>
        /// return metadata together with the content only when the content matches (used by IDriveProvider.Drive_DownloadFile)
        /// </summary>
        ReturnMetadataOnContentMatch,
    }
}
