/*
 * Tests the document, purge request and element creation calls of HierarchyProvider against a SOAP
 * endpoint served in the test on a loopback port. Each test starts a listener that answers SOAP
 * actions with canned response XML chosen by operation name, runs one provider call, and then
 * awaits the recorded action and request pairs. This lets it check both the result and what was
 * sent. Serve answers a fixed number of requests, while ServeUntilStopped answers until the
 * listener is stopped, which these tests do after the call returns and before awaiting the serve
 * task.
 */
using System.Text;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>Document / purge request members of HierarchyProvider against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class DocumentTests
{
    [Fact]
    public async Task Document_DownloadAsync_retrieves_the_content_handle_and_writes_the_content_under_its_file_name()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var content = Encoding.ASCII.GetBytes("quarterly report");
        // Two requests are expected: DocumentRetrieve returns one content with its file handle and
        // size, and every other action gets a file part answer carrying the whole content.
        var serve = Serve(listener, 2, (action, request) => Op(action) == "DocumentRetrieve"
            ? $"<DocumentRetrieveResponse xmlns=\"{Ns}\"><DocumentRetrieveResult xmlns:a=\"http://schemas.datacontract.org/2004/07/Nornenia.WCF\">"
              + "<a:ContentCount>1</a:ContentCount><a:Contents><a:NorneniaContent><a:File><a:ExternalId><a:ExternalId><a:Data>CQg=</a:Data></a:ExternalId>"
              + $"<a:Size>{content.Length}</a:Size></a:ExternalId><a:FileName>report.txt</a:FileName></a:File></a:NorneniaContent></a:Contents>"
              + "</DocumentRetrieveResult></DocumentRetrieveResponse>"
            : $"<FileDownloadPartResponse xmlns=\"{Ns}\"><FileDownloadPartResult>{Convert.ToBase64String(content)}</FileDownloadPartResult></FileDownloadPartResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.Document_DownloadAsync("nornenia-item://1/2/3?eid=7");
        var seen = await serve;

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal("report.txt", Path.GetFileName(result.Result));
        Assert.Equal(content, File.ReadAllBytes(result.Result));
        Assert.Equal(new[] { "DocumentRetrieve", "FileDownloadPart" }, seen.Select(s => Op(s.action)));
        // The retrieve must ask for content info, and the part download must send back the handle
        // taken from the retrieve answer.
        Assert.Contains("<includeContentInfo>true</includeContentInfo>", seen[0].request);
        Assert.Contains(">CQg=<", seen[1].request);
        // The result path points to a file that the call wrote, so the test removes it.
        File.Delete(result.Result);
    }

    /// <summary>
    /// A New request moves to ConfirmationOk when the workflow is skipped and to
    /// ConfirmationPending otherwise. A Running request yields a failure and no change is sent.
    /// </summary>
    [Theory]
    [InlineData("New", true, "ConfirmationOk")]
    [InlineData("New", false, "ConfirmationPending")]
    [InlineData("Running", true, null)]
    public async Task PurgeRequest_FinishAsync_moves_a_prepared_request_on_and_leaves_others_untouched(string status, bool withoutWorkflow, string sentStatus)
    {
        var port = FreePort();
        using var listener = Listen(port);
        // The number of expected requests follows the case: only the lookup when nothing should
        // change, otherwise the lookup and the change.
        var serve = Serve(listener, sentStatus == null ? 1 : 2, (action, request) => Op(action) == "PurgeJob_GetRequest"
            ? $"<PurgeJob_GetRequestResponse xmlns=\"{Ns}\"><PurgeJob_GetRequestResult xmlns:a=\"http://schemas.datacontract.org/2004/07/cyroRel.Common.Purge\">"
              + $"<a:Name>old files</a:Name><a:RequestId>req-1</a:RequestId><a:Status>{status}</a:Status></PurgeJob_GetRequestResult></PurgeJob_GetRequestResponse>"
            : $"<PurgeJob_ChangeRequestResponse xmlns=\"{Ns}\"/>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.PurgeRequest_FinishAsync("req-1", withoutWorkflow);
        var seen = await serve;

        Assert.Contains("req-1", seen[0].request);
        if (sentStatus == null)
        {
            Assert.True(result.IsFailure);
            Assert.Single(seen);
        }
        else
        {
            Assert.True(result.IsSuccess, result.Exception?.ToString());
            Assert.Equal("PurgeJob_ChangeRequest", Op(seen[1].action));
            // The Status element may carry a namespace prefix, which is why the pattern allows an
            // optional word and colon.
            Assert.Matches($">{sentStatus}</\\w*:?Status>", seen[1].request);
            Assert.Contains(">req-1<", seen[1].request);
        }
    }

    [Fact]
    public async Task Element_AddAsync_creates_the_item_below_the_parent_and_reports_its_new_uri()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var seen = new List<(string action, string request)>();
        // Only RepositoryCreateItem gets a response body here, so the test does not depend on how
        // many other calls the provider makes.
        var serve = ServeUntilStopped(listener, seen, op => op == "RepositoryCreateItem"
            ? $"<RepositoryCreateItemResponse xmlns=\"{Ns}\"><RepositoryCreateItemResult>{NewUri}</RepositoryCreateItemResult></RepositoryCreateItemResponse>"
            : null);

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var element = new Nornenia.Unify.Common.HierarchyElement();
        element[Nornenia.Unify.Common.ElementField.WebDavName] = "Contracts";
        var result = await provider.Element_AddAsync(element, "nornenia-item://hierarchy=51@path=78$-4369");
        // Stopping the listener ends ServeUntilStopped, so the awaited task finishes and the seen
        // list is complete.
        listener.Stop();
        await serve;

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal(new[] { NewUri }, result.Result.NewItemUris);
        var create = seen.First(s => Op(s.action) == "RepositoryCreateItem").request;
        Assert.Contains(">nornenia-item://hierarchy=51@path=78$-4369<", create);
        Assert.Contains(">Contracts<", create);
    }

    /// <summary>
    /// The URI contains a backslash before the comma, and the result comparisons keep it verbatim.
    /// </summary>
    private const string NewUri = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";

    [Fact]
    public async Task Document_CreateAsync_uploads_the_file_and_creates_the_document_below_the_parent_with_one_content()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        File.WriteAllText(file, "minutes");
        // Every call is answered; the settings lookups get empty answers, the upload a handle, the create the new URI.
        var seen = new List<(string action, string request)>();
        var serve = ServeUntilStopped(listener, seen, op => op switch
        {
            "FileUploadStart" => $"<FileUploadStartResponse xmlns=\"{Ns}\"><FileUploadStartResult xmlns:a=\"http://schemas.datacontract.org/2004/07/Nornenia.WCF\"><a:Data>CQg=</a:Data></FileUploadStartResult></FileUploadStartResponse>",
            "DocumentCreate" => $"<DocumentCreateResponse xmlns=\"{Ns}\"><DocumentCreateResult>{NewUri}</DocumentCreateResult></DocumentCreateResponse>",
            _ => null
        });

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var parent = new Nornenia.Unify.Common.HierarchyElement { ItemUri = "nornenia-item://hierarchy=51@path=78$-4369" };
        // rawMode true must show up as RawMode in the create request.
        var result = await provider.Document_CreateAsync(new Nornenia.Unify.Common.HierarchyDocument { WebDavName = "minutes.txt" }, file, parent, rawMode: true);
        listener.Stop();
        await serve;
        File.Delete(file);

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal(NewUri, result.Result.ItemUri.ToString());
        // The returned document keeps the very parent object that was passed in, not a copy.
        Assert.Same(parent, result.Result.ParentElement);
        // The uploaded file's bytes appear in base64 in the FileUploadStart request.
        Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("minutes")), seen.Single(s => Op(s.action) == "FileUploadStart").request);
        var create = seen.Single(s => Op(s.action) == "DocumentCreate").request;
        Assert.Contains(">nornenia-item://hierarchy=51@path=78$-4369<", create);
        // The create request carries the handle taken from the upload answer.
        Assert.Contains(">CQg=<", create);
        Assert.Contains(">minutes.txt<", create);
        Assert.Matches("RawMode>true<", create);
    }
}
