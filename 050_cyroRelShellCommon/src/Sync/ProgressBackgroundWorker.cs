/*
 * Runs a caller-supplied handler on a BackgroundWorker thread while a modal ProgressForm blocks
 * the calling thread, then reports how the work ended. Run copies Caption and Description onto the
 * form, sets up cancelling and progress display, wires the worker and form events, starts the
 * worker and shows the dialog. The handler receives this instance, so it can call ReportProgress
 * and poll Cancelled. The completion handler sets Status, Exception and Result-related state, then
 * closes the form, which lets Run return.
 */
using Serilog;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace cyroRel.Shell.Common.Sync
{
    public class ProgressBackgroundWorker
    {
        internal static readonly ILogger log = Serilog.Log.ForContext<ProgressBackgroundWorker>();

        /// <summary>
        /// Shared by Run and ReportProgress, so progress calls from the handler go to the same
        /// worker that Run started.
        /// </summary>
        internal BackgroundWorker bw = new BackgroundWorker();
        private ProgressForm frm = new ProgressForm();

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

        private ProgressBackgroundWorkerHandler Handler { get; set; }

        /// <summary>
        /// Runs on the worker thread; the handler's return value becomes Result, and an exception
        /// it throws reaches Bw_RunWorkerCompleted as e.Error.
        /// </summary>
        private void DoWorkEventHandler(object sender, DoWorkEventArgs e)
        {
            if (Handler != null)
                Result = Handler(this);
        }

        public ProgressBackgroundWorkerStatus Run(ProgressBackgroundWorkerHandler handler)
        {
            UpdateUI();

            bw.WorkerSupportsCancellation = CanCancel;
            frm.btnCancel.Enabled = CanCancel;

            // When this is false, bw.ReportProgress throws, which ReportProgress swallows, and the
            // bar shows a marquee instead of a value.
            bw.WorkerReportsProgress = CanShowProgress;

            if(CanShowProgress == false)
            {
                frm.progress.Style = ProgressBarStyle.Marquee;
                frm.progress.MarqueeAnimationSpeed = 100;
            }

            Handler = handler;

            bw.DoWork += DoWorkEventHandler;
            bw.ProgressChanged += Bw_ProgressChanged;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;

            frm.btnCancel.Click += BtnCancel_Click;
            frm.FormClosing += Frm_FormClosing;

            bw.RunWorkerAsync();
            // ShowDialog blocks until Bw_RunWorkerCompleted closes the form, so Status has been
            // set by the time it is returned.
            frm.ShowDialog();
            return Status;
        }

        /// <summary>
        /// A close attempt while Status reads Running is refused and turned into a cancel request,
        /// which only takes effect when CanCancel is true.
        /// </summary>
        private void Frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Status == ProgressBackgroundWorkerStatus.Running)
            {
                e.Cancel = true;
                CancelFromUI();
            }
        }

        private void CancelFromUI()
        {
            if (CanCancel)
                Cancel();
        }

        /// <summary>
        /// Any exception from bw.ReportProgress, for example when progress reporting is off, is
        /// discarded, so handlers can call this without checking CanShowProgress.
        /// </summary>
        public void ReportProgress(int percentage)
        {
            try
            {
                bw.ReportProgress(percentage);
            }
            catch (Exception)
            {

            }
        }

        public bool Cancelled { get; private set; }
        /// <summary>
        /// Only sets the flag; the work stops only if the handler checks Cancelled and returns.
        /// </summary>
        internal void Cancel() {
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
            // Cancelled is checked first, so a handler that throws after a cancel request ends as
            // Cancelled and Exception stays null.
            if(Cancelled)
            {
                Status = ProgressBackgroundWorkerStatus.Cancelled;
            }
            else if(e.Error != null)
            {
                Status = ProgressBackgroundWorkerStatus.Failed;
                Exception = e.Error;
            }
            else
            {
                Status = ProgressBackgroundWorkerStatus.Succeeded;
            }

            frm.Close();
        }

        private void Bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpdateUI();

            int pct = e.ProgressPercentage;

            // Values are clamped to 0..100, e.g. 130 becomes 100 and -5 becomes 0, since
            // ProgressBar.Value throws outside its default 0 to 100 range.
            if(pct < 0)
            {
                log.Warning("ProgressChanged: {Percent} is not valid (to low), ignore setter!", pct);
                pct = 0;
            }
            else if(pct > 100)
            {
                log.Warning("ProgressChanged: {Percent} is not valid (to high), ignore setter!", pct);
                pct = 100;
            }

            frm.progress.Value = pct;
        }
    }

    /// <summary>
    /// Modal dialog whose label, progress bar and cancel button are internal so
    /// ProgressBackgroundWorker can set them directly.
    /// </summary>
    public class ProgressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.Label lblDescription;
        internal System.Windows.Forms.ProgressBar progress;
        internal System.Windows.Forms.Button btnCancel;

        public ProgressForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDescription = new System.Windows.Forms.Label();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(9, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(387, 58);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "label1";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progress
            // 
            this.progress.Location = new System.Drawing.Point(9, 70);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(387, 18);
            this.progress.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(310, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(86, 33);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(406, 139);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ProgressForm";
            this.ResumeLayout(false);

        }
    }
}
