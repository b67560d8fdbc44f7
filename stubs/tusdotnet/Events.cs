// Stand-in for tusdotnet (not served by any registry): the events and their contexts.
using System.Net;
using Microsoft.AspNetCore.Http;
using tusdotnet.Interfaces;

namespace tusdotnet.Models.Configuration
{
    /// <summary>
    /// Unlike tusdotnet's IntentType, this enum has no member for concatenating uploads, so no
    /// authorize handler here is ever asked about that intent.
    /// </summary>
    public enum IntentType
    {
        NotApplicable,
        CreateFile,
        WriteFile,
        DeleteFile,
        GetFileInfo,
        GetOptions
    }

    public class Events
    {
        public Func<AuthorizeContext, Task> OnAuthorizeAsync { get; set; }
        public Func<BeforeCreateContext, Task> OnBeforeCreateAsync { get; set; }
        public Func<CreateCompleteContext, Task> OnCreateCompleteAsync { get; set; }
        public Func<BeforeDeleteContext, Task> OnBeforeDeleteAsync { get; set; }
        public Func<DeleteCompleteContext, Task> OnDeleteCompleteAsync { get; set; }
        public Func<FileCompleteContext, Task> OnFileCompleteAsync { get; set; }
    }

    public abstract class EventContext<TSelf> where TSelf : EventContext<TSelf>, new()
    {
        public string FileId { get; set; }
        public ITusStore Store { get; set; }
        public HttpContext HttpContext { get; set; }
        public CancellationToken CancellationToken { get; set; }

        /// <summary>Reads the metadata of FileId from the store (empty when it has none).</summary>
        public async Task<ITusFile> GetFileAsync()
        {
            return Store is ITusReadableStore readable && FileId != null
                ? await readable.GetFileAsync(FileId, CancellationToken)
                : null;
        }
    }

    /// <summary>A context whose handler may refuse the request.</summary>
    public abstract class ValidationContext<TSelf> : EventContext<TSelf> where TSelf : EventContext<TSelf>, new()
    {
        public bool HasFailed { get; private set; }
        public string ErrorMessage { get; private set; }
        public HttpStatusCode StatusCode { get; private set; } = HttpStatusCode.BadRequest;

        /// <summary>Refuses the request with 400 Bad Request and the message.</summary>
        public void FailRequest(string message) => FailRequest(HttpStatusCode.BadRequest, message);

        public void FailRequest(HttpStatusCode statusCode) => FailRequest(statusCode, null);

        public void FailRequest(HttpStatusCode statusCode, string message)
        {
            HasFailed = true;
            StatusCode = statusCode;
            ErrorMessage = message;
        }
    }

    public class AuthorizeContext : ValidationContext<AuthorizeContext>
    {
        public IntentType Intent { get; set; }
    }

    public class BeforeCreateContext : ValidationContext<BeforeCreateContext>
    {
        public Dictionary<string, Metadata> Metadata { get; set; }
        public long UploadLength { get; set; }
    }

    public class CreateCompleteContext : EventContext<CreateCompleteContext>
    {
        public Dictionary<string, Metadata> Metadata { get; set; }
        public long UploadLength { get; set; }
    }

    public class BeforeDeleteContext : ValidationContext<BeforeDeleteContext>
    {
    }

    public class DeleteCompleteContext : EventContext<DeleteCompleteContext>
    {
    }

    public class FileCompleteContext : EventContext<FileCompleteContext>
    {
    }
}
