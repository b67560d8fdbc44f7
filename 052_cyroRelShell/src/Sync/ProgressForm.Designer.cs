namespace cyroRel.Shell.Sync
{
	partial class ProgressForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
		if (disposing && (components != null))
		{
		components.Dispose();
		}
		base.Dispose(disposing);
		}

#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		internal System.Windows.Forms.Label lblDescription;
		internal System.Windows.Forms.ProgressBar progress;
		internal System.Windows.Forms.Button btnCancel;
		private void InitializeComponent()
		{
			lblDescription = new System.Windows.Forms.Label();
			progress = new System.Windows.Forms.ProgressBar();
			btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			lblDescription.Location = new System.Drawing.Point(9, 9);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new System.Drawing.Size(387, 58);
			lblDescription.TabIndex = 0;
			lblDescription.Text = "label1";
			lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// progress
			// 
			progress.Location = new System.Drawing.Point(9, 70);
			progress.Name = "progress";
			progress.Size = new System.Drawing.Size(387, 18);
			progress.TabIndex = 1;
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(310, 94);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(86, 33);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Visible = false;
			// 
			// ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = btnCancel;
			this.ClientSize = new System.Drawing.Size(406, 139);
			this.Controls.Add(btnCancel);
			this.Controls.Add(progress);
			this.Controls.Add(lblDescription);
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

#endregion
	}
}
