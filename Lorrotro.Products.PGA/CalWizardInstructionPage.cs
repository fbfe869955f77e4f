/*
 * A calibration wizard page built from a title, a subtitle, one instruction text, and the set of
 * buttons it turns on when shown. Four subclasses fix those values for the start, regulator,
 * adapter and gas-flow steps.
 */
using System.ComponentModel;
using Lorrotro.Controls.Wizard;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// A calibration wizard page that gives one instruction.
    /// </summary>
    public class CalWizardInstructionPage : InternalWizardPage
    {
        /// <summary>
        /// Applied on every SetActive, replacing the sheet's default Back and Next.
        /// </summary>
        private WizardButtons _Buttons;

        public CalWizardInstructionPage(string Title, string Subtitle, string Instruction, WizardButtons Buttons)
        {
            InitializeComponent();
            this.Banner.Title = Title;
            this.Banner.Subtitle = Subtitle;
            // The instruction text may hold \n line breaks, as the start page's text does.
            this.InstructionLabel.Text = Instruction;
            _Buttons = Buttons;
        }

        private void CalWizardInstructionPage_SetActive(object sender, CancelEventArgs e)
        {
            // Buttons not in _Buttons are turned off, and if Finish is included it shows in place
            // of Next.
            SetWizardButtons(_Buttons);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.InstructionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Size = new System.Drawing.Size(400, 64);
            // 
            // InstructionLabel
            // 
            this.InstructionLabel.Location = new System.Drawing.Point(18, 80);
            this.InstructionLabel.Name = "InstructionLabel";
            this.InstructionLabel.Size = new System.Drawing.Size(364, 80);
            this.InstructionLabel.TabIndex = 1;
            // 
            // CalWizardInstructionPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.InstructionLabel);
            this.Name = "CalWizardInstructionPage";
            this.Size = new System.Drawing.Size(400, 275);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CalWizardInstructionPage_SetActive);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label InstructionLabel;

        #endregion
    }

    public class CalWizardStartPage : CalWizardInstructionPage
    {
        /// <summary>
        /// Next only, so Back is off on this page.
        /// </summary>
        public CalWizardStartPage()
            : base("Sensor calibration", "Calibrate the sensor with a calibration gas.",
                   "This wizard calibrates the selected sensor. It guides you through fitting the calibration gas, " +
                   "runs the calibration on the device and shows the result.\n\nClick Next to continue.",
                   WizardButtons.Next)
        {
        }
    }

    public class CalWizardFitRegPage : CalWizardInstructionPage
    {
        /// <summary>
        /// Back and Next, the same as the sheet's default.
        /// </summary>
        public CalWizardFitRegPage()
            : base("Fit the regulator", "Prepare the calibration gas.",
                   "Fit the regulator to the calibration gas cylinder.", WizardButtons.Back | WizardButtons.Next)
        {
        }
    }

    public class CalWizardFitAdapterPage : CalWizardInstructionPage
    {
        public CalWizardFitAdapterPage()
            : base("Fit the calibration adapter", "Connect the calibration gas to the sensor.",
                   "Fit the calibration adapter to the sensor and connect it to the regulator.", WizardButtons.Back | WizardButtons.Next)
        {
        }
    }

    public class CalWizardSetFlowPage : CalWizardInstructionPage
    {
        public CalWizardSetFlowPage()
            : base("Set the gas flow", "Start the calibration gas.",
                   "Open the regulator so that the calibration gas flows over the sensor, then click Next to calibrate.",
                   WizardButtons.Back | WizardButtons.Next)
        {
        }
    }
}
