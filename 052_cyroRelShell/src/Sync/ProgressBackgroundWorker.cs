/*
 * Runs a caller's handler on a BackgroundWorker while a modal ProgressForm blocks the calling
 * thread, then reports how the run ended. Run wires the worker and form events, starts the worker
 * and shows the dialog. When the handler returns or throws, the completion handler sets Status and
 * closes the form, which lets ShowDialog and Run return. Cancellation is cooperative: Cancel only
 * sets Cancelled, and the handler, which is given this instance, must check that flag itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Shell.Sync
{
	public class ProgressBackgroundWorker
	{
		#region Logs

		internal static readonly ILog log = LogManager.GetLogger(typeof(ProgressForm));

		#endregion Logs

		public ProgressBackgroundWorker()
		{
			CanCancel = false;
			CanShowProgress = false;
		}

		public string Caption { get; set; }

		public string Description { get; set; }

		public bool CanCancel { get; set; }

		public bool CanShowProgress { get; set; }

		private void UpdateUI()
		{
			frm.Text = Caption;
			frm.lblDescription.Text = Description;
		}

		ProgressBackgroundWorkerHandler handler;
		private void DoWorkEventHandler(object sender, DoWorkEventArgs e)
		{
			if (handler != null)
				Result = handler(this);
		}

		internal BackgroundWorker bw = new BackgroundWorker();
		private ProgressForm frm = new ProgressForm();

		internal ProgressBackgroundWorkerStatus Run(ProgressBackgroundWorkerHandler handler)
		{
			UpdateUI();

			bw.WorkerSupportsCancellation = CanCancel;
			frm.btnCancel.Enabled = CanCancel;
			bw.WorkerReportsProgress = CanShowProgress;
			// Without progress reports the bar runs as a marquee instead of showing a value.
			if (!CanShowProgress)
			{
				frm.progress.Style = ProgressBarStyle.Marquee;
				frm.progress.MarqueeAnimationSpeed = 100;
			}
			this.handler = handler;

			bw.DoWork += DoWorkEventHandler;
			bw.ProgressChanged += Bw_ProgressChanged;
			bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
			frm.btnCancel.Click += BtnCancel_Click;
			frm.FormClosing += Frm_FormClosing;

			bw.RunWorkerAsync();

			frm.ShowDialog();

			return Status;
		}

		private void Frm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing the dialog while the work is InProgress is refused and turned into a cancel
			// request, which is ignored when CanCancel is false.
			if (Status == ProgressBackgroundWorkerStatus.InProgress)
			{
				e.Cancel = true;
				CancelFromUI();
			}
		}

		private void CancelFromUI()
		{
			if (this.CanCancel)
				Cancel();
		}

		internal void ReportProgress(int percentage)
		{
			try
			{
				// When WorkerReportsProgress is off, BackgroundWorker.ReportProgress throws
				// InvalidOperationException, and the catch drops those reports silently.
				bw.ReportProgress(percentage);
			}
			catch (Exception)
			{
			}
		}

		public bool Cancelled
		{
			get; private set;
		}

		internal void Cancel()
		{
			Cancelled = true;
		}

		private void BtnCancel_Click(object sender, EventArgs e)
		{
			CancelFromUI();
		}

		public ProgressBackgroundWorkerStatus Status { get; private set; }

		public Exception Exception { get; private set; }

		public object Result { get; private set; }

		public object Data { get; set; }

		private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A cancel request takes precedence: even if the handler then threw, Status is
			// Cancelled and Exception stays null.
			if (Cancelled)
				Status = ProgressBackgroundWorkerStatus.Cancelled;
			else if (e.Error != null)
			{
				Status = ProgressBackgroundWorkerStatus.Failed;
				Exception = e.Error;
			}
			else
				Status = ProgressBackgroundWorkerStatus.Succeeded;

			frm.Close();
		}

		private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateUI();

			var percentValue = e.ProgressPercentage;
			// Out-of-range values are logged and clamped, so 150 shows as 100 and -5 shows as 0,
			// because ProgressBar.Value rejects values outside its 0-100 range.
			if (percentValue < 0)
			{
				log.Warn(() => "ProgressChanged: '" + percentValue.ToStringEx() + "' is not valid (to low), ignore setter!");
				percentValue = 0;
			}
			else if (percentValue > 100)
			{
				log.Warn(() => "ProgressChanged: '" + percentValue.ToStringEx() + "' is not valid (to high), ignore setter!");
				percentValue = 100; // Report 100% max, if the caller report higher values
			}
			frm.progress.Value = percentValue;
		}
	}
}
