/*
 * A calibration wizard page that, each time it becomes active, sends the calibration request
 * described by the parent wizard's settings, then polls the device every 500 ms. While the status
 * is pending it shows the live sensor reading. On any other status it stops polling, records a
 * success in the parent wizard's zero or span flag for the end page, and turns Back and Next back
 * on.
 */
using System;
using System.ComponentModel;
using Lorrotro.Controls.Wizard;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Settings;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// Sends the calibration the setup page chose, then shows the sensor's reading until the
    /// device reports the result.
    /// </summary>
    public class CalWizardCalibratePage : InternalWizardPage
    {
        private CalibrationWizrdForm _ParentWizard;

        public CalWizardCalibratePage(CalibrationWizrdForm ParentWizard)
        {
            InitializeComponent();
            _ParentWizard = ParentWizard;
        }

        private void CalWizardCalibratePage_SetActive(object sender, CancelEventArgs e)
        {
            // All buttons stay off until the request ends or fails, so the user cannot leave while
            // it runs. Going Back and then Next again resends the request.
            SetWizardButtons(WizardButtons.None);
            ReadingLbl.Text = "-";
            StatusLbl.Text = "Calibrating, please wait...";
            try
            {
                // The gas value is in displayed units, so CalGasFactor takes it back to the units
                // of the calibration point.
                PGACommsActions.SendCalibrationRequest(_ParentWizard.Port, _ParentWizard.Sensor, _ParentWizard.CalType,
                    _ParentWizard.CalGasPercent * _ParentWizard.CalGasFactor, PGASettings.AtmosPressure);
                // The timer starts only if the request was sent without an exception.
                CalTimer.Start();
            }
            catch (Exception ex)
            {
                ShowFailure(ex);
            }
        }

        private void CalTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                PGACalStatus Status = PGACommsActions.ReadCalibrationStatus(_ParentWizard.Port, _ParentWizard.Sensor);
                if (PGACalStatus.CAL_PENDING == Status)
                {
                    float Reading = PGACommsActions.PollSensor(_ParentWizard.Port, _ParentWizard.Sensor);
                    // The parent's decimal-place count builds the format string: with 1 it is F1,
                    // so 20.94 shows as 20.9.
                    ReadingLbl.Text = Reading.ToString("F" + _ParentWizard.CalDisplayDP.ToString());
                    return;
                }

                CalTimer.Stop();
                if (PGACalStatus.CAL_SUCCESS == Status)
                {
                    // LOW_CAL marks the zero calibration as done; any other type marks the span
                    // calibration as done.
                    if (PGACalType.LOW_CAL == _ParentWizard.CalType)
                        _ParentWizard.IsZeroCalComplete = true;
                    else
                        _ParentWizard.IsSpanCalComplete = true;
                    StatusLbl.Text = "Calibration complete.";
                }
                else
                {
                    StatusLbl.Text = "Calibration failed (" + Status.ToString() + ").";
                }
                SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
            }
            catch (Exception ex)
            {
                // Stopping the timer first keeps the failure from being raised again on every
                // tick.
                CalTimer.Stop();
                ShowFailure(ex);
            }
        }

        private void ShowFailure(Exception ex)
        {
            StatusLbl.Text = ex.Message;
            if (ex.InnerException != null)
                StatusLbl.Text += "\n" + ex.InnerException.Message;
            // Back and Next come back on after a failure so the user can retry or move on.
            SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
        }

        /// <summary>
        /// Holds CalTimer, so disposing the page also disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CalTimer = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.ReadingLbl = new System.Windows.Forms.Label();
            this.StatusLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Size = new System.Drawing.Size(400, 64);
            this.Banner.Subtitle = "The device is calibrating the sensor.";
            this.Banner.Title = "Calibrate";
            // 
            // CalTimer
            // 
            this.CalTimer.Interval = 500;
            this.CalTimer.Tick += new System.EventHandler(this.CalTimer_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Sensor reading:";
            // 
            // ReadingLbl
            // 
            this.ReadingLbl.AutoSize = true;
            this.ReadingLbl.Location = new System.Drawing.Point(130, 85);
            this.ReadingLbl.Name = "ReadingLbl";
            this.ReadingLbl.Size = new System.Drawing.Size(10, 13);
            this.ReadingLbl.TabIndex = 2;
            this.ReadingLbl.Text = "-";
            // 
            // StatusLbl
            // 
            this.StatusLbl.Location = new System.Drawing.Point(18, 115);
            this.StatusLbl.Name = "StatusLbl";
            this.StatusLbl.Size = new System.Drawing.Size(364, 60);
            this.StatusLbl.TabIndex = 3;
            // 
            // CalWizardCalibratePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ReadingLbl);
            this.Controls.Add(this.StatusLbl);
            this.Name = "CalWizardCalibratePage";
            this.Size = new System.Drawing.Size(400, 275);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CalWizardCalibratePage_SetActive);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Timer CalTimer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label ReadingLbl;
        private System.Windows.Forms.Label StatusLbl;

        #endregion
    }
}
