using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using log4net;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>One answer of the preview service, read completely (ThumbnailCache).</summary>
    public class DocPreviewResponse
    {
        public string ItemUri { get; set; }
        public PagePreviewResponse PageState { get; set; }
        public byte[] Data { get; set; }
        public int PageCount { get; set; }
    }

    /// <summary>
    /// Fetches rendered document pages from the preview service at the environment's web address. It lives in this WPF
    /// assembly because GetBitmapSource returns a WPF image; the namespace is the callers' (cyroRel.API).
    /// The request (built in PageUri), sent with the Windows credentials of the user (the callers pass no token):
    ///   GET {webUrl}/preview/page?itemUri=&lt;item URI&gt;&amp;page=&lt;0-based page index&gt;[&amp;highlight=&lt;word&gt;]...
    /// The answer is the page image:
    ///   202 Accepted: PagePreviewResponse.Processing (the body is what the service shows meanwhile; Retry-After = seconds
    ///   until the next try);
    ///   other 2xx: Completed;
    ///   any other status: Error (the error body is still handed back, the callers read it like a page);
    /// header X-Page-Count = number of pages of the document (0 / unchanged when absent).
    /// The callers need HttpWebResponse objects (they read, close and dispose them), which only HttpWebRequest hands out;
    /// the async thumbnail overload (no response object) uses HttpClient.
    /// </summary>
    public class DocPreviewProvider
    {
        public const string PageCountHeader = "X-Page-Count";

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocPreviewProvider));
        private static readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler { UseDefaultCredentials = true });

        public DocPreviewProvider(string webUrl, string coreUrl)
        {
            WebUrl = webUrl;
            CoreUrl = coreUrl;
        }

        public string WebUrl { get; }
        public string CoreUrl { get; }

        /// <summary>The preview address of one page (the service runs beside the web front end, WebUrl; CoreUrl only when no WebUrl is set).</summary>
        public Uri PageUri(string itemUri, int pageIndex, IEnumerable<string> highLightWords = null)
        {
            string baseUrl = (string.IsNullOrEmpty(WebUrl) ? CoreUrl : WebUrl) ?? string.Empty;
            string query = "itemUri=" + Uri.EscapeDataString(itemUri ?? string.Empty) + "&page=" + pageIndex;
            if (highLightWords != null)
                foreach (var word in highLightWords.Where(w => !string.IsNullOrEmpty(w)))
                    query += "&highlight=" + Uri.EscapeDataString(word);
            return new Uri(baseUrl.TrimEnd('/') + "/preview/page?" + query);
        }

        /// <summary>
        /// Page <paramref name="pageIndex"/> (0-based) of the document (003 DocPageViewModel). <paramref name="pageCount"/> gets the
        /// document's page count when the service tells it, <paramref name="status"/> the state of the page. The caller reads and
        /// closes the response.
        /// </summary>
        public HttpWebResponse GetPagePreviewResponse(CancellationToken token, string itemUri, int pageIndex, ref int pageCount, ref PagePreviewResponse status, List<string> highLightWords = null)
        {
            var response = Send(token, PageUri(itemUri, pageIndex, highLightWords));
            status = StateOf(response.StatusCode);
            if (int.TryParse(response.Headers[PageCountHeader], out int count))
                pageCount = count;
            return response;
        }

        /// <summary>
        /// Page <paramref name="pageNumber"/> (1-based, as DocImageCache counts) of the document; <paramref name="timeout"/> = milliseconds
        /// the service asks to wait before the next try (Retry-After), -1 when it names none.
        /// </summary>
        public HttpWebResponse GetPagePreviewResponse(CancellationToken token, ItemURI itemUri, int pageNumber, out int timeout, out PagePreviewResponse state)
        {
            var response = Send(token, PageUri((string)itemUri, pageNumber - 1));
            state = StateOf(response.StatusCode);
            timeout = int.TryParse(response.Headers["Retry-After"], out int seconds) ? seconds * 1000 : -1;
            return response;
        }

        /// <summary>The first page of the document, read completely (ThumbnailCache polls this until the state is not Processing).</summary>
        public async Task<DocPreviewResponse> GetPagePreviewResponse(CancellationToken token, string itemUri)
        {
            using (var response = await _httpClient.GetAsync(PageUri(itemUri, 0), token).ConfigureAwait(false))
            {
                var result = new DocPreviewResponse
                {
                    ItemUri = itemUri,
                    PageState = StateOf(response.StatusCode),
                    Data = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false)
                };
                if (response.Headers.TryGetValues(PageCountHeader, out var values) && int.TryParse(values.FirstOrDefault(), out int count))
                    result.PageCount = count;
                return result;
            }
        }

        /// <summary>
        /// The page image in <paramref name="response"/> (read completely and closed), frozen so any thread may show it;
        /// null when there is no response or its body is no image.
        /// </summary>
        public static BitmapSource GetBitmapSource(HttpWebResponse response, PagePreviewResponse status, int pageNumber)
        {
            if (response == null)
                return null;
            try
            {
                var data = new MemoryStream();
                using (var stream = response.GetResponseStream())
                    stream.CopyTo(data);
                data.Position = 0;

                var image = new BitmapImage();
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = data;
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                _log.Error($"Preview page {pageNumber} ({status}) could not be shown", ex);
                return null;
            }
            finally
            {
                response.Close();
            }
        }

        internal static PagePreviewResponse StateOf(HttpStatusCode code)
        {
            if (code == HttpStatusCode.Accepted)
                return PagePreviewResponse.Processing;
            return (int)code >= 200 && (int)code < 300 ? PagePreviewResponse.Completed : PagePreviewResponse.Error;
        }

        private static HttpWebResponse Send(CancellationToken token, Uri uri)
        {
            token.ThrowIfCancellationRequested();
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "GET";
            request.UseDefaultCredentials = true;
            using (token.Register(request.Abort))
            {
                try
                {
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
                {
                    // an error status still carries a body (and the state Error), the callers read it like a page
                    return errorResponse;
                }
            }
        }
    }
}
