/*
 * Holds the names of a document's built-in properties as const strings, each spelled the same as
 * its constant. Const values are copied into calling assemblies at compile time, so changing one
 * means rebuilding those callers.
 */
namespace Nornenia.Archive
{
    public partial interface IDocumentDescription
    {
        /// <summary>Built-in (pseudo) property names of a document.</summary>
        public static class IDocDescNames
        {
            public const string DocID = "DocID";
            public const string DocCreatorId = "DocCreatorId";
            public const string Creator = "Creator";
            public const string CreationDate = "CreationDate";
            /// <summary>
            /// The check-out state is spread over three names: status, user and machine.
            /// </summary>
            public const string CheckOutStatus = "CheckOutStatus";
            public const string CheckOutUser = "CheckOutUser";
            public const string CheckOutMachine = "CheckOutMachine";
            public const string Version = "Version";
            /// <summary>
            /// Last modification is split into date, id, user name and machine, mirroring the
            /// creation fields above.
            /// </summary>
            public const string LastModifiedDate = "LastModifiedDate";
            public const string LastModifiedId = "LastModifiedId";
            public const string LastModifiedUser = "LastModifiedUser";
            public const string LastModifiedMachine = "LastModifiedMachine";
            public const string ContentsCount = "ContentsCount";
            public const string Deleted = "Deleted";
            public const string ExtensionExists = "ExtensionExists";
        }
    }
}
