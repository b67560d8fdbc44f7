/*
 * Builds the panel's layout: an ElementHost, docked to fill the whole control, hosts a WPF
 * MainView, and Dispose releases the designer's components container only when disposing.
 */
namespace cyroRel.OutlookAddin
{
    partial class OutlookPanelUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.outlookPanel1 = new cyroRel.Forms.MainView();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 150);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.outlookPanel1;
            // 
            // OutlookPanelUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "OutlookPanelUserControl";
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private cyroRel.Forms.MainView outlookPanel1;
    }
}
