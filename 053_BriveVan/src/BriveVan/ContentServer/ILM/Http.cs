using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

using Timer = System.Timers.Timer;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>
	/// Сборник общих коодов и кодов веб-протокола
	/// </summary>
	internal class Http
	{
		public const string StatusOK = "HTTP/1.1 200 OK";
		public const string StatusNoContent = "HTTP/1.1 204 No Content";
		public const string StatusNotFound = "HTTP/1.1 404 Not Found";
		public const string StatusConflict = "HTTP/1.1 409 Conflict";
		public const string StatusLocked = "HTTP/1.1 423 Locked";
		public const string StatusFailedDependency = "HTTP/1.1 424 Failed Dependency";
		public const string StatusError = "HTTP/1.1 500 Internal Server Error";

		public const string ContentTypeXml = "application/xml";
		public const string ContentTypeTxt = "text/plain";

		public const HttpStatusCode CodeMultiStatus = (HttpStatusCode)207;
		public const HttpStatusCode CodeLocked = (HttpStatusCode)423;
		public const HttpStatusCode CodeDontSend = (HttpStatusCode)0;
	}

	/// <summary>
	/// Помощник для работы с длинными операциями в реззультате которых возвращается XML. До конца не довёл, так как IIS (более 16-й версии)
	/// перехватывает и блокирует коды стратуса больше 400. Для обхода этого придётся коптаться в исходниках IIS.
	/// </summary>
	internal class HttpLongOp : System.IDisposable
	{
		#region Construction

		/// <summary>
		/// Written raw to the output stream, so each interim reply carries its own status line and
		/// headers ahead of the final reply.
		/// </summary>
		private static readonly byte[] longOpProcessing = Encoding.ASCII.GetBytes("HTTP/1.1 102 Processing\r\n");
		private static readonly byte[] longOpMultiDone = Encoding.ASCII.GetBytes("HTTP/1.1 207 Multistatus\r\n");
		private static readonly byte[] longOpCrLf = Encoding.ASCII.GetBytes("\r\n");

		/// <summary>
		/// Output buffering is turned off so that each interim block reaches the client as it is
		/// written instead of after the handler finishes.
		/// </summary>
		static void BeginLongOperation(HttpContext httpContext)
		{
			HttpResponse resp = httpContext.Response;
			// Keeps ASP.NET from aborting the thread when the request timeout passes while the
			// operation is still running.
			httpContext.ThreadAbortOnTimeout = false;
			// maybe set the content-type and add a header
			resp.BufferOutput = false;
			resp.ClearContent();
			resp.ClearHeaders();

			resp.DisableUserCache();
			resp.DisableKernelCache();
			// first, send a 102 Processing back to the browser
			resp.StatusCode = 102;
			resp.StatusDescription = "Processing";
			resp.ContentType = null;
			// Identity transfer encoding keeps the interim blocks from being wrapped in chunk
			// framing.
			resp.AddHeader("Transfer-Encoding", "identity");

			resp.Cache.SetNoServerCaching();
		}

		#endregion

		#region IMpleme
		static bool ContinueLongOperation(HttpResponse httpResponse, int count)
		{
			var continueData = GetContinueData(count);
			continueData.CopyTo(httpResponse.OutputStream);
			return httpResponse.IsClientConnected;
		}

		async Task<bool> ContinueLongOperationAsync(HttpResponse httpResponse, int counter)
		{
			var continueData = GetContinueData(counter);
			await continueData.CopyToAsync(httpResponse.OutputStream);
			return httpResponse.IsClientConnected;
		}

		/// <summary>
		/// One block is the 102 line, the counter and Date headers, then an empty line ending the
		/// header section. Position is reset so the caller copies from the start.
		/// </summary>
		private static MemoryStream GetContinueData(int count)
		{
			MemoryStream continueData = new MemoryStream();
			continueData.Write(longOpProcessing, 0, longOpProcessing.Length);

			// Id and timestamp headers
			string headers = string.Format("{0}: {1}\r\nDate: {2}\r\n", HttpHeader.Count, count.ToString(NumberFormatInfo.InvariantInfo), System.DateTime.Now.ToString("r"));
			var bytes = Encoding.ASCII.GetBytes(headers);
			continueData.Write(bytes, 0, bytes.Length);

			// empty line
			continueData.Write(longOpCrLf, 0, longOpCrLf.Length);

			// send the data to the client
			continueData.Position = 0;
			return continueData;
		}

		/// <summary>
		/// Закончить выполнение длинной операции
		/// </summary>
		/// <param name="httpResponse"></param>
		/// <param name="counter"></param>
		/// <param name="contentType">Если не null - то добавляется заголовок Content-Type</param>
		/// <param name="data">Данные ответа</param>
		/// <param name="resultCode">Если null - то код 207 (Multistatus), в противном случае - указанная строка статуса</param>
		static void EndLongOperation(HttpResponse httpResponse, int counter, string contentType, byte[] data, string resultCode = null)
		{
			// send data to user
			if (resultCode == null)
			{
				httpResponse.BinaryWrite(longOpMultiDone);
			}
			else
			{
				httpResponse.BinaryWrite(Encoding.ASCII.GetBytes(resultCode + "\r\n"));
			}
			var result = new StringBuilder();
			result.AppendFormat("{0}: {1}\r\nDate: {2}\r\n", HttpHeader.Count, counter.ToString(NumberFormatInfo.InvariantInfo), System.DateTime.Now.ToString("r"));
			result.AppendFormat("Content-Length: {0}\r\n", data != null ? data.Length : 0);
			if (contentType != null)
			{
				result.AppendFormat("Content-Type: {0}\r\n", contentType);
			}
			// empty line
			result.AppendFormat("\r\n");
			var headerBytes = Encoding.ASCII.GetBytes(result.ToString());
			httpResponse.BinaryWrite(headerBytes);
			if (data != null)
			{
				httpResponse.BinaryWrite(data);
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// A positive autoContinueMS sends an interim block on every timer tick until one of the
		/// End methods stops the timer.
		/// </summary>
		public HttpLongOp(HttpContext httpContext, int autoContinueMS)
		{
			httpCtx = httpContext;
			BeginLongOperation(httpCtx);
			if (autoContinueMS > 0)
			{
				timer = new Timer(autoContinueMS);
				timer.Enabled = true;
				timer.Elapsed += Timer_Elapsed;
			}
		}

		/// <summary>
		/// Runs on a timer thread, so it can overlap the request thread; httpCtx is null once the
		/// operation has ended.
		/// </summary>
		private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Если вдруг таймер не был остановлен после окончания длинной операции
			lock (timerLock)
			{
				if (timer != null && httpCtx != null)
				{
					ContinueLongOperation(httpCtx.Response, counter);
				}
			}
		}

		public void IncreaseCounter()
		{
			counter++;
		}

		/// <summary>
		/// Послать клиенту, что продолжаем ждать
		/// </summary>
		public bool Continue(int count)
		{
			return ContinueLongOperation(httpCtx.Response, count);
		}

		/// <summary>
		/// Проверить, работает ли долгая операция
		/// </summary>
		/// <returns></returns>
		public bool CanContinue()
		{
			return httpCtx.Response.IsClientConnected;
		}

		/// <summary>
		/// Завершить длинную операцию 
		/// </summary>
		/// <param name="resultCode">Строка статуса ответа. Если null - то код 207 (Multistatus).</param>
		public void End(string contentType, byte[] data, string resultCode = null)
		{
			StopTimer();
			EndLongOperation(httpCtx.Response, counter, contentType, data, resultCode);
			// Clearing the context marks the operation finished, so Dispose writes nothing more
			// and the timer handler skips its write.
			httpCtx = null;
		}

		/// <summary>
		/// Вернуть результат в виде XML (Multistatus)
		/// </summary>
		/// <param name="data">Данные</param>
		public void EndXmlMultistatus(byte[] data)
		{
			StopTimer();
			EndLongOperation(httpCtx.Response, counter, "application/xml", data, null);
			httpCtx = null;
		}

		public void EndOK(string httpStatus = "HTTP/1.1 200 OK")
		{
			StopTimer();
			EndLongOperation(httpCtx.Response, counter, null, null, httpStatus);
			httpCtx = null;
		}


		void StopTimer()
		{
			lock (timerLock)
			{
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}


		/// <summary>
		/// В реале, никогда не вызывается, так как Dispose только из using.
		/// По факту, если в обработчике произошла ошибка, то долгая операция останавливается, возвращается 
		/// код обработчика. По причине, что весь код обработчика покрыт try - catch, вероятность ошибки подобного выполнения минимальная. 
		/// </summary>
		public void Dispose()
		{
			// Reached with httpCtx still set only when no End method was called; then an error
			// status and the stack trace are written and the response is ended.
			StopTimer();
			if (httpCtx != null)
			{
				httpCtx.Response.BinaryWrite(Encoding.ASCII.GetBytes("HTTP/1.1 505 Generic Error\r\n\r\n"));
				System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
				httpCtx.Response.BinaryWrite(Encoding.UTF8.GetBytes(t.ToString()));
				httpCtx.Response.End();
				httpCtx = null;
			}
		}
		#endregion

		#region Private fields

		private HttpContext httpCtx;
		private Timer timer; // для автопродолжения
		private readonly object timerLock = new object();
		private int counter; // для ответа

		#endregion
	}
}
