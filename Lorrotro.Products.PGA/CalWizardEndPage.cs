/*
 * The wizard's last page, which reports whether any calibration succeeded and offers only Finish.
 */
using System.ComponentModel;
using Lorrotro.Controls.Wizard;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// Shows the result of the calibration.
    /// </summary>
    public class CalWizardEndPage : InternalWizardPage
    {
        private CalibrationWizrdForm _ParentWizard;

        public CalWizardEndPage(CalibrationWizrdForm ParentWizard)
        {
            InitializeComponent();
            _ParentWizard = ParentWizard;
        }

        private void CalWizardEndPage_SetActive(object sender, CancelEventArgs e)
        {
            // Either flag is enough, so a zero calibration alone counts as calibrated. The
            // calibrate page sets these flags on success.
            if (_ParentWizard.IsZeroCalComplete || _ParentWizard.IsSpanCalComplete)
                ResultLbl.Text = "The sensor has been calibrated. Remove the calibration gas and click Finish.";
            else
                ResultLbl.Text = "The sensor has not been calibrated. Click Finish to close the wizard.";
            // Finish replaces Next, and Back is turned off.
            SetWizardButtons(WizardButtons.Finish);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ResultLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Size = new System.Drawing.Size(400, 64);
            this.Banner.Subtitle = "The result of the calibration.";
            this.Banner.Title = "Calibration finished";
            // 
            // ResultLbl
            // 
            this.ResultLbl.Location = new System.Drawing.Point(18, 80);
            this.ResultLbl.Name = "ResultLbl";
            this.ResultLbl.Size = new System.Drawing.Size(364, 80);
            this.ResultLbl.TabIndex = 1;
            // 
            // CalWizardEndPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ResultLbl);
            this.Name = "CalWizardEndPage";
            this.Size = new System.Drawing.Size(400, 275);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CalWizardEndPage_SetActive);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label ResultLbl;

        #endregion
    }
}
