/*
 * Shows one page of a document preview. Each page starts with a shared loading picture, fetches
 * its page in the background through the parent's preview provider, and then swaps in the rendered
 * bitmap. The parent supplies the URI, the provider and the cancellation token, and it is told to
 * refresh its images whenever a page image changes. While a fetch returns the zero status, a
 * 2-second dispatcher timer keeps fetching the page again. LoadNext and LoadPrevious follow the
 * Next and Previous links to start loads on neighbouring pages.
 */
using System;
using System.Net;
using System.Threading;

using log4net;
using Nornenia.Unify.Common;

using Prism.Mvvm;
using cyroRel.API;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using cyroRel.Forms.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.DocPreview
{
	public class DocPageViewModel : ViewModelBase
	{
		private static readonly ILog _log = LogManager.GetLogger("cyroRel.Forms.Controls.DocPreview.DocPageViewModel");
		public static int PrefetchNumberOfDocPageViewModels = 1;

		public class PagePreviewResult
		{
			public int PageNumberTotal { get; set; }
			public PagePreviewResponse StatusResponse { get; set; }
			public HttpWebResponse Response { get; set; }
		}

		private bool _initialized;

		private int _pageIndex;
		private string _ItemUri;
		private DocPreviewProvider _docPreview;
		/// <summary>
		/// Created on the first construction and shared by every page as its placeholder.
		/// </summary>
		private static BitmapImage LoadingImage = null;
		public delegate void ImageLoadedHandler(int TotalNumberOfPages);
		public event ImageLoadedHandler ImageLoaded;

		/// <summary>
		/// Set when a load starts and never reset here, so each instance starts at most one initial
		/// fetch.
		/// </summary>
		private bool _loadRunning;
		private CancellationToken _cancelToken;

		private List<string> _highLightWords;

		private DocPreviewViewModel _docPreviewViewModel;

		public DocPageViewModel(int PageNumber, DocPreviewViewModel DocPreviewVM, CancellationToken token, List<string> highLightWords = null)
		{
			_highLightWords = highLightWords;

			_cancelToken = token;
			_docPreviewViewModel = DocPreviewVM;
			_ItemUri = DocPreviewVM.ItemUri;
			_pageIndex = PageNumber;
			_docPreview = DocPreviewVM.DocPreview;
			_initialized = false;

            if (LoadingImage == null)
                LoadingImage = new BitmapImage(new Uri("pack://application:,,,/cyroRel.Resources;Component/Icons/DocumentPreview-Loading.png", UriKind.RelativeOrAbsolute));    
        
            Image = LoadingImage;

			Selected = false;
			_loadRunning = false;
		}

		/// <summary>
		/// Unhooks and stops the poll timer before dropping references, so no later tick fetches
		/// for this page; withGC then forces a full collection and waits for finalizers.
		/// </summary>
		public void Destroy(bool withGC = false)
		{
			if (_t != null) _t.Tick -= GetPageImageTimerTick;

			_t?.Stop();
			_t = null;

			if (true == _image?.CanFreeze)
				_image?.Freeze();
			_image = null;

			_docPreview = null;

			_highLightWords?.Clear();
			_highLightWords = null;

			_next = null;
			_previous = null;

			_docPreviewViewModel = null;

			if (withGC)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		private DocPageViewModel _previous;
		public DocPageViewModel Previous
		{
			get { return _previous; }
			set
			{
				// Setting Previous also points that page's Next back here, so linking each page to
				// its predecessor builds both directions.
				SetProperty(ref _previous, value);
				_previous.Next = this;
			}
		}
		private DocPageViewModel _next;
		public DocPageViewModel Next
		{
			get { return _next; }
			set
			{
				SetProperty(ref _next, value);
			}
		}

		private System.Windows.Media.Imaging.BitmapSource _image;
		public System.Windows.Media.Imaging.BitmapSource Image
		{
			get { return _image; }
			set
			{
				// The parent raises its three image properties as well, so whichever slot shows
				// this page refreshes.
				SetProperty(ref _image, value);
				_docPreviewViewModel.NotifyPropertyChanged("CurrentImage");
				_docPreviewViewModel.NotifyPropertyChanged("NextImage");
				_docPreviewViewModel.NotifyPropertyChanged("PreviousImage");
			}
		}

		public int PageNumber => _pageIndex + 1;

		private bool _selected;
		public bool Selected
		{
			get { return _selected; }
			set
			{
				SetProperty(ref _selected, value);
			}
		}

		/// <summary>
		/// The continuation runs on the caller's synchronization context, which is the UI thread
		/// when called from there, or on the default scheduler when no context exists.
		/// </summary>
		public void LoadImageAsync()
		{
			if (!_loadRunning)
			{
				_loadRunning = true;

				if (!_initialized)
				{
					TaskScheduler scheduler = null;
					try
					{
						scheduler = TaskScheduler.FromCurrentSynchronizationContext();
					}
					catch
					{
						scheduler = TaskScheduler.Default;
					}

					Task<PagePreviewResult> task = new Task<PagePreviewResult>(() =>
					{
						return GetPagePreviewResult();
					}, _cancelToken);

					task.ContinueWith((t) =>
					{
						// A null result means the fetch threw and was logged; the placeholder then
						// stays.
						if (t.Result == null)
							return;
						SetPageImage(t.Result);
						if (t.Result.PageNumberTotal != 0 && ImageLoaded != null)
							ImageLoaded(t.Result.PageNumberTotal);
						ContinueSetPageImage(t.Result);
					}, _cancelToken, TaskContinuationOptions.None, scheduler);

					// A token already cancelled at creation leaves the task Canceled, and starting
					// it would throw.
					if (task.Status != TaskStatus.Canceled)
					{
						task.Start();
					}
				}
			}
		}

		/// <summary>
		/// The provider fills the total page count and the status through the ref arguments; any
		/// exception becomes a null result.
		/// </summary>
		private PagePreviewResult GetPagePreviewResult()
		{
			int number = 0;
			PagePreviewResponse status = 0;
			HttpWebResponse response;
			try
			{
				response = _docPreview.GetPagePreviewResponse(_cancelToken, _ItemUri, _pageIndex, ref number, ref status, _highLightWords);
			}
			catch (Exception e)
			{
				_log.Exception(e);
				return null;
			}

			return new PagePreviewResult()
			{
				PageNumberTotal = number,
				StatusResponse = status,
				Response = response
			};
		}

		private DispatcherTimer _t;
		private void ContinueSetPageImage(PagePreviewResult pageResult)
		{
			// Each call replaces _t; the tick handler discards results from any timer that is no
			// longer _t.
			if (pageResult.StatusResponse == 0)
			{
				_t = new DispatcherTimer();
				_t.Interval = TimeSpan.FromMilliseconds(2000);
				_t.Tick += GetPageImageTimerTick;
				_t.Start();
			}
		}

		/// <summary>
		/// Stops the timer while the request runs on the thread pool, so ticks never overlap. If
		/// Destroy or a newer call changed _t, the result is dropped. A failed fetch restarts the
		/// timer; a successful one sets the image and restarts only while the status is still zero.
		/// </summary>
		private async void GetPageImageTimerTick(object sender, EventArgs e)
		{
			var timer = sender as DispatcherTimer;
			timer.Stop();
			var ppr = await Task.Run(() => GetPagePreviewResult());
			if (_t != timer)
				return;
			if (ppr == null)
			{
				timer.Start();
				return;
			}
			// The image is set on the dispatcher thread, while the request itself runs on a
			// thread-pool thread.
			Helper.CurrentDispatcher.Invoke(() =>
			{
				SetPageImage(ppr);
				if (ppr.PageNumberTotal != 0 && ImageLoaded != null)
					ImageLoaded(ppr.PageNumberTotal);
			});
			if (ppr.StatusResponse == 0)
				timer.Start();
		}

		private void SetPageImage(PagePreviewResult pagePreviewWebResult)
		{
			// The page number is 1-based, so index 0 becomes page 1.
			Image = DocPreviewProvider.GetBitmapSource(pagePreviewWebResult.Response, pagePreviewWebResult.StatusResponse, _pageIndex + 1);
		}


		/// <summary>
		/// Recurses with one less, so LoadNext(2) starts pages n, n+1 and n+2, stopping early where
		/// Next is null.
		/// </summary>
		public void LoadNext(int numberOfNextToLoad)
		{
			if (!_initialized)
				LoadImageAsync();

			if (numberOfNextToLoad > 0)
				Next?.LoadNext(numberOfNextToLoad = numberOfNextToLoad - 1);
		}

		public void LoadPrevious(int numberOfPreviousToLoad)
		{
			if (!_initialized)
				LoadImageAsync();

			if (numberOfPreviousToLoad > 0)
				Previous?.LoadPrevious(numberOfPreviousToLoad = numberOfPreviousToLoad - 1);
		}
	}
}
