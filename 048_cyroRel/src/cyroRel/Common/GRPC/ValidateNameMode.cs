using ProtoBuf;

namespace cyroRel.Common.GRPC
{
    /// <summary>
    /// This code is to be identical with DbConstants.ValidateNameMode
    /// </summary>
    public enum ValidateNameMode
    {
        /// <summary>
        /// Use the ValidateNameForCreate SP.
        /// This will validate all non creatable elements (e.g. formats) as valid, even if not.
        /// Use ElementForAccess for a safer creation mode.
        /// </summary>
        ElementForCreate = 0,
        /// <summary>
        /// Use ValidateNameForUpdate SP.
        /// </summary>
        ElementForUpdate = 1,
        /// <summary>
        /// Use ValidateNameForCreate SP.
        /// </summary>
        DocumentForCreate = 2, // not in DbConstants.ValidateNameMode
        /// <summary>
        /// Use ValidateNameForUpdate SP.
        /// </summary>
        DocumentForUpdate = 3, // not in DbConstants.ValidateNameMode
        /// <summary>
        /// Use Share_ValidateWebDavName SP.
        /// </summary>
        Share = 4, // not in DbConstants.ValidateNameMode
    }
}
