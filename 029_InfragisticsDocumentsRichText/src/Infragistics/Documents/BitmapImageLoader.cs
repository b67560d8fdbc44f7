/*
 * Wraps a WPF BitmapImage and tracks whether it has loaded, is still loading or has failed,
 * raising PropertyChanged as that state changes. Each constructor either takes a finished image or
 * starts a load from a URI or a stream. An image that has pixels right after EndInit is frozen and
 * marked Loaded at once. Otherwise, handlers on the image's download and decode events settle the
 * status later and then detach. While this loader is not loaded, ImageToDisplay falls back to an
 * optional placeholder loader.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infragistics.Documents.RichText;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace Infragistics.Documents
{
	internal class BitmapImageLoader : INotifyPropertyChanged
	{
		private BitmapImage							_image;
		private BitmapImageLoader					_placeholderImageLoader;
		private BitmapImageLoadStatus				_status;
		private Exception							_exception;

		/// <summary>
		/// Recurses through the placeholder chain, so the result is the first loaded image along
		/// the chain, or null if none has loaded.
		/// </summary>
		public BitmapImage							ImageToDisplay
		{
			get
			{
				if (_status == BitmapImageLoadStatus.Loaded && null != _image)
					return _image;

				if (_placeholderImageLoader != null)
					return _placeholderImageLoader.ImageToDisplay;

				return null;
			}
		}
		public Exception							Exception							=> _exception;
		public BitmapImageLoader					PlaceholderImageLoader
		{
			get { return _placeholderImageLoader; }
			// The old placeholder is detached before the swap so it no longer calls back into this
			// loader. The new one is watched only while it is not yet loaded. ImageToDisplay is
			// re-raised only when this loader itself is not loaded, since only then does the
			// placeholder show through.
			set
			{
				if (_placeholderImageLoader != value)
				{
					if (_placeholderImageLoader != null)
						_placeholderImageLoader.PropertyChanged -= OnPlaceholderImageLoader_PropertyChanged;

					_placeholderImageLoader = value;
					RaisePropertyChanged("PlaceholderImageLoader");

					if (_placeholderImageLoader != null && _placeholderImageLoader.Status != BitmapImageLoadStatus.Loaded)
						_placeholderImageLoader.PropertyChanged += OnPlaceholderImageLoader_PropertyChanged;

					if (_status != BitmapImageLoadStatus.Loaded)
						RaisePropertyChanged("ImageToDisplay");
				}
			}
		}
		public BitmapImageLoadStatus				Status
		{
			get { return _status; }
			// The constructors write _status directly, so no PropertyChanged is raised during
			// construction. Only the event handlers go through this setter.
			private set
			{
				if (_status != value)
				{
					_status = value;
					RaisePropertyChanged("Status");

					if (_status == BitmapImageLoadStatus.Loaded && _image.CanFreeze)
						_image.Freeze();
				}
			}
		}

		/// <summary>
		/// The image is assumed to be loaded already; it is neither checked nor frozen here.
		/// </summary>
		internal									BitmapImageLoader(BitmapImage image)
		{
			_status = BitmapImageLoadStatus.Loaded;
			_image = image;
		}

		internal									BitmapImageLoader(string uriString, BitmapCreateOptions options = BitmapCreateOptions.None)
		{
			Uri uri = new Uri(uriString, UriKind.RelativeOrAbsolute);
			this.LoadFromUri(uri, options);
		}

		internal									BitmapImageLoader(Uri uri, BitmapCreateOptions options = BitmapCreateOptions.None)
		{
			this.LoadFromUri(uri, options);
		}

		internal									BitmapImageLoader(Stream stream, BitmapCreateOptions options = BitmapCreateOptions.None, RichTextImageFormat? format = null)
		{
			try
			{
				_status = BitmapImageLoadStatus.Loading;
				_image = new BitmapImage();

				// GDI+ is tried only for a known Wmf or Emf format. If LoadUsingGdiPlus returns
				// false, or the format is something else or unknown, the raw stream goes to WPF.
				if (!format.HasValue || ((format.Value != RichTextImageFormat.Wmf && format.Value != RichTextImageFormat.Emf) || !LoadUsingGdiPlus(stream)))
				{
					_image.BeginInit();
					_image.CreateOptions = options;
					_image.StreamSource = stream;
					_image.EndInit();
				}

				// A zero width or height is handled like a pending download: the events are wired
				// and the status stays Loading until one of them fires.
				if (!_image.IsDownloading &&
					_image.PixelHeight > 0 && _image.PixelWidth > 0)
				{
					if (_image.CanFreeze)
						_image.Freeze();

					_status = BitmapImageLoadStatus.Loaded;
				}
				else
				{
					this.WireEvents();
				}
			}
			catch (Exception ex)
			{
				// Any exception ends in LoadFailed with the exception kept, and UnwireEvents
				// removes any handlers that were already attached.
				_exception = ex;
				_status = BitmapImageLoadStatus.LoadFailed;

				UnwireEvents();
			}
		}

		/// <summary>
		/// Each of the three terminal handlers unwires first, so the image stops calling back into
		/// this loader once a result has been recorded.
		/// </summary>
		private void								OnDecodeFailed(object sender, ExceptionEventArgs e)
		{
			UnwireEvents();

			_exception = e.ErrorException;
			this.Status = BitmapImageLoadStatus.LoadFailed;
		}
		private void								OnDownloadCompleted(object sender, EventArgs e)
		{
			UnwireEvents();

			this.Status = BitmapImageLoadStatus.Loaded;
		}
		private void								OnDownloadFailed(object sender, ExceptionEventArgs e)
		{
			UnwireEvents();

			_exception = e.ErrorException;
			this.Status = BitmapImageLoadStatus.LoadFailed;
		}
		/// <summary>
		/// Only the first Status change from the placeholder is handled, and the handler detaches
		/// whether or not that change was to Loaded.
		/// </summary>
		private void								OnPlaceholderImageLoader_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Status")
			{
				_placeholderImageLoader.PropertyChanged -= OnPlaceholderImageLoader_PropertyChanged;

				if (_status != BitmapImageLoadStatus.Loaded && _placeholderImageLoader.Status == BitmapImageLoadStatus.Loaded)
					RaisePropertyChanged("ImageToDisplay");
			}
		}

		/// <summary>
		/// Status is left as it was, so a failed loader stays LoadFailed.
		/// </summary>
		internal void								ClearException()
		{
			_exception = null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		// Load the image using GDI+ if possible. GDI does not always support images such as JPEG, PNG etc. 
		// that can have differnt color spaces. Any EMF file that has embedded images of these formats would 
		// cause a crash when the metafile is being written to the package. 
		private bool						LoadUsingGdiPlus(Stream stream)
		{
			try
			{
				using(MemoryStream mstream = new MemoryStream())
				{
					System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream);
					ImageFormat format = bitmap.RawFormat;

					// According to MSDN, a memory bitmap does not support save to other formats. 
					if (ImageFormat.MemoryBmp.Guid == format.Guid)
					{
						format = ImageFormat.Bmp;
					}

					bitmap.Save(mstream, format);
					mstream.Position = 0;

					_image.BeginInit();
					// The temporary stream (memory stream in this case) cannot be closed until the image has been loaded. 
					// If the stream gets closed before the image gets loaded, the image won't be loaded and there is
					// no way for me to find out about it on a future restore so we need to load the image right now.
					_image.CacheOption = BitmapCacheOption.OnLoad;
					_image.StreamSource = mstream;
					_image.EndInit();

					_image.Freeze();

					return true;
				}
			}
			catch
			{				
				return false;
			}
		}
		/// <summary>
		/// Follows the same immediate-or-wait logic as the stream constructor. Here WPF gets the
		/// URI and may download it asynchronously, in which case DownloadCompleted or
		/// DownloadFailed sets the final status.
		/// </summary>
		private void								LoadFromUri(Uri uri, BitmapCreateOptions options)
		{
			try
			{
				_status = BitmapImageLoadStatus.Loading;

				_image = new BitmapImage();

				_image.CreateOptions = options;

				_image.BeginInit();
				_image.UriSource = uri;
				_image.EndInit();

				if (!_image.IsDownloading &&
					_image.PixelHeight > 0 && _image.PixelWidth > 0)
				{
					if (_image.CanFreeze)
						_image.Freeze();

					_status = BitmapImageLoadStatus.Loaded;
				}
				else
				{
					this.WireEvents();
				}
			}
			catch (Exception ex)
			{
				_exception = ex;
				_status = BitmapImageLoadStatus.LoadFailed;

				UnwireEvents();
			}
		}
		private void								RaisePropertyChanged(string prop)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null delegate to invoke.
			var propertyChanged = this.PropertyChanged;
			if (null != propertyChanged)
				propertyChanged(this, new PropertyChangedEventArgs(prop));
		}
		private void								UnwireEvents()
		{
			_image.DecodeFailed -= OnDecodeFailed;
			_image.DownloadFailed -= OnDownloadFailed;
			_image.DownloadCompleted -= OnDownloadCompleted;
		}
		private void								WireEvents()
		{
			_image.DecodeFailed += OnDecodeFailed;
			_image.DownloadFailed += OnDownloadFailed;
			_image.DownloadCompleted += OnDownloadCompleted;
		}

		public event PropertyChangedEventHandler	PropertyChanged;
	}
}
