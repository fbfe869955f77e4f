/*
 * Lets the user choose a low or high calibration for the sensor the parent wizard has selected,
 * and set the calibration gas concentration and the atmospheric pressure. When the page becomes
 * active, the radio buttons follow the parent's CalType. UpdateCalPanel then fills the controls
 * from the PGASettings singleton, for the calibration point picked by the parent's Sensor and
 * CalType. Changing the radio writes CalType back to the parent and refreshes the panel. Moving
 * Next stores the pressure in the static PGASettings.AtmosPressure and the gas value in the
 * parent's CalGasPercent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrotro.Products.PGA.Settings;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// Configures the calibration parameters
    /// </summary>
    public class CalWizardSetupPage : Lorrotro.Controls.Wizard.InternalWizardPage
    {

        /// <summary>
        /// Supplies the sensor and calibration type used to index PGASettings, and receives
        /// CalType, CalGasFactor, CalGasPercent and CalDisplayDP from this page.
        /// </summary>
        private CalibrationWizrdForm _ParentWizard;

        #region Constructors




        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CalWizardSetupPage "/> class
        /// </summary>
        public CalWizardSetupPage(CalibrationWizrdForm ParentWizard)
        {
            // The designer checks ZeroCalRadio before attaching its CheckedChanged handler, so no
            // handler runs here while _ParentWizard is still null.
            InitializeComponent(); 
            _ParentWizard = ParentWizard;
           
        }

        #endregion Constructors

        private void CalWizardSetupPage_SetActive(object sender, CancelEventArgs e)
        {
            // Setting Checked to the value it already holds raises no CheckedChanged, so the panel
            // is refreshed explicitly below instead of through the radio handler.
            if (_ParentWizard.CalType == PGACalType.LOW_CAL)
            {
                ZeroCalRadio.Checked = true;
            }
            else
            {
                SpanCalRadio.Checked = true;
            }
            ProcessCalPanel( );
            AdvancedPanel.Visible =AdvSettingsCB.Checked;
            SetWizardButtons(Lorrotro.Controls.Wizard.WizardButtons.Back | Lorrotro.Controls.Wizard.WizardButtons.Next);
        }

        private void ProcessCalPanel()
        {
            PGASettings settings = PGASettings.GetInstance;
            UpdateCalPanel();
            // Shows the gas panel whenever the selected calibration point's CalState is not Fixed;
            // this method never hides it, so hiding is left to the radio handler.
            if (!settings.Sensors[(int)_ParentWizard.Sensor].CalPoints[(int)_ParentWizard.CalType].CalState.Fixed )
            {
              
                SpanCalPanel.Visible = true;
            }

        }

        private void ZeroCalRadio_CheckedChanged(object sender, EventArgs e)
        {

            // Only ZeroCalRadio is wired. Both radios share a container, so checking SpanCalRadio
            // unchecks this one and the handler runs with Checked false, selecting HIGH_CAL.
            if ((sender as RadioButton).Checked)
            {
                SpanCalPanel.Visible = false;
                _ParentWizard.CalType = PGACalType.LOW_CAL;
            }
            else
            {
                SpanCalPanel.Visible = true;
                _ParentWizard.CalType = PGACalType.HIGH_CAL;
                
            }
            // Runs after the visibility change, so a calibration point that is not Fixed reopens
            // the panel even for a low calibration.
            ProcessCalPanel();
            
        }

        private void CalWizardSetupPage_WizardNext(object sender, Lorrotro.Controls.Wizard.WizardPageEventArgs  e)
        {
            PGASettings.AtmosPressure = (float)AtmPresBarUpDown.Value ;
           // The value is in the displayed unit, already divided by the CalGasFactor that
           // UpdateCalPanel chose.
           _ParentWizard.CalGasPercent = (float)GasPercentUpDown.Value;
        }

        private void AdvSettingsCB_CheckedChanged(object sender, EventArgs e)
        {
            AdvancedPanel.Visible = (sender as CheckBox).Checked;
        }
        private void UpdateCalPanel()
        {
            PGASettings settings = PGASettings.GetInstance;
           
            // The Value setter throws if the stored pressure lies outside the range set in the
            // designer.
            AtmPresBarUpDown.Value = (decimal)PGASettings.AtmosPressure ;
            decimal max = (decimal)settings.Sensors[(int)_ParentWizard.Sensor].CalPoints[(int)_ParentWizard.CalType].CalbrationMaximum;
            decimal min = (decimal)settings.Sensors[(int)_ParentWizard.Sensor].CalPoints[(int)_ParentWizard.CalType].CalibrationMinimum;

            decimal value = (decimal)settings.Sensors[(int)_ParentWizard.Sensor].CalPoints[(int)_ParentWizard.CalType].CalibrationValue;
          
            string unitName;

            // The limits and the value are converted with the sensor's CalibDomain before a
            // display unit is chosen.
            max = (decimal)PGASettings.GetCalUnits(settings.Sensors[(int)_ParentWizard.Sensor ].CalibDomain, (float)max);
            min = (decimal)PGASettings.GetCalUnits(settings.Sensors[(int)_ParentWizard.Sensor].CalibDomain, (float)min);

            value = (decimal)PGASettings.GetCalUnits(settings.Sensors[(int)_ParentWizard.Sensor].CalibDomain , (float)value);

            // Steps by one unit of the last shown digit; for example, 2 decimal places gives an
            // increment of 0.01.
            GasPercentUpDown.Increment = (decimal)(1 / Math.Pow(10, GasPercentUpDown.DecimalPlaces));
             // Converted maxima above 10000 are shown divided by 10000 with a % unit; for example,
             // a max of 50000 displays as 5%. Smaller ranges stay unscaled as ppm.
             if (max >10000)
             {
                _ParentWizard.CalGasFactor  = 10000;    
                unitName = "%";
            }
          else
            {
                
                _ParentWizard.CalGasFactor = 1f;
                unitName = "ppm";
            }
            max = max / (decimal)_ParentWizard.CalGasFactor;
            min = min / (decimal)_ParentWizard.CalGasFactor;
            value = value / (decimal)_ParentWizard.CalGasFactor;

                    
            // Shows the allowed range beside the input, for example "0 - 5%".
            label8.Text = min.ToString () +" - " + max.ToString() + unitName ;
            label4.Text = unitName;
           
            // Maximum, then Minimum, then Value: NumericUpDown throws when Value falls outside its
            // range, so the new range has to be in place first.
            GasPercentUpDown.Maximum = max ;
            GasPercentUpDown.Minimum  = min ;
            GasPercentUpDown.Value = value ;

            // Passes the calibration point's decimal places on to the parent for later display.
            _ParentWizard.CalDisplayDP = settings.Sensors[(int)_ParentWizard.Sensor].CalPoints[(int)_ParentWizard.CalType].Decimalplaces;
        }

        private void GasPercentUpDown_Validating(object sender, CancelEventArgs e)
        {
           
        }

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
        private void InitializeComponent()
        {
            this.ZeroCalRadio = new System.Windows.Forms.RadioButton();
            this.SpanCalRadio = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.GasPercentUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.AtmPresBarUpDown = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.SpanCalPanel = new System.Windows.Forms.Panel();
            this.AdvancedPanel = new System.Windows.Forms.Panel();
            this.AdvSettingsCB = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.GasPercentUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AtmPresBarUpDown)).BeginInit();
            this.SpanCalPanel.SuspendLayout();
            this.AdvancedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Size = new System.Drawing.Size(400, 64);
            this.Banner.Subtitle = "Select the calibration type and set the parameters.";
            this.Banner.Title = "Configure calibration";
            // 
            // ZeroCalRadio
            // 
            this.ZeroCalRadio.AutoSize = true;
            this.ZeroCalRadio.Checked = true;
            this.ZeroCalRadio.Location = new System.Drawing.Point(37, 95);
            this.ZeroCalRadio.Name = "ZeroCalRadio";
            this.ZeroCalRadio.Size = new System.Drawing.Size(140, 17);
            this.ZeroCalRadio.TabIndex = 4;
            this.ZeroCalRadio.TabStop = true;
            this.ZeroCalRadio.Text = "Low calibrate the sensor";
            this.ZeroCalRadio.UseVisualStyleBackColor = true;
            this.ZeroCalRadio.CheckedChanged += new System.EventHandler(this.ZeroCalRadio_CheckedChanged);
            // 
            // SpanCalRadio
            // 
            this.SpanCalRadio.AutoSize = true;
            this.SpanCalRadio.Location = new System.Drawing.Point(37, 118);
            this.SpanCalRadio.Name = "SpanCalRadio";
            this.SpanCalRadio.Size = new System.Drawing.Size(142, 17);
            this.SpanCalRadio.TabIndex = 5;
            this.SpanCalRadio.Text = "High calibrate the sensor";
            this.SpanCalRadio.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 73);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(138, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Choose the calibration type:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(187, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Specify the calibration gas to be used:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(147, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Calibration gas concentration:";
            // 
            // GasPercentUpDown
            // 
            this.GasPercentUpDown.DecimalPlaces = 2;
            this.GasPercentUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.GasPercentUpDown.Location = new System.Drawing.Point(231, 47);
            this.GasPercentUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            65536});
            this.GasPercentUpDown.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            this.GasPercentUpDown.Name = "GasPercentUpDown";
            this.GasPercentUpDown.Size = new System.Drawing.Size(79, 20);
            this.GasPercentUpDown.TabIndex = 9;
            this.GasPercentUpDown.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.GasPercentUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.GasPercentUpDown_Validating);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(316, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(15, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "%";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(284, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "mBar";
            // 
            // AtmPresBarUpDown
            // 
            this.AtmPresBarUpDown.DecimalPlaces = 1;
            this.AtmPresBarUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.AtmPresBarUpDown.Location = new System.Drawing.Point(199, 3);
            this.AtmPresBarUpDown.Maximum = new decimal(new int[] {
            13000,
            0,
            0,
            65536});
            this.AtmPresBarUpDown.Minimum = new decimal(new int[] {
            7000,
            0,
            0,
            65536});
            this.AtmPresBarUpDown.Name = "AtmPresBarUpDown";
            this.AtmPresBarUpDown.Size = new System.Drawing.Size(79, 20);
            this.AtmPresBarUpDown.TabIndex = 12;
            this.AtmPresBarUpDown.Value = new decimal(new int[] {
            10130,
            0,
            0,
            65536});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 5);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(112, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Atmospheric Pressure:";
            // 
            // SpanCalPanel
            // 
            this.SpanCalPanel.Controls.Add(this.AdvancedPanel);
            this.SpanCalPanel.Controls.Add(this.AdvSettingsCB);
            this.SpanCalPanel.Controls.Add(this.label2);
            this.SpanCalPanel.Controls.Add(this.label8);
            this.SpanCalPanel.Controls.Add(this.label7);
            this.SpanCalPanel.Controls.Add(this.label3);
            this.SpanCalPanel.Controls.Add(this.label4);
            this.SpanCalPanel.Controls.Add(this.GasPercentUpDown);
            this.SpanCalPanel.Location = new System.Drawing.Point(3, 141);
            this.SpanCalPanel.Name = "SpanCalPanel";
            this.SpanCalPanel.Size = new System.Drawing.Size(394, 131);
            this.SpanCalPanel.TabIndex = 14;
            this.SpanCalPanel.Visible = false;
            // 
            // AdvancedPanel
            // 
            this.AdvancedPanel.Controls.Add(this.AtmPresBarUpDown);
            this.AdvancedPanel.Controls.Add(this.label5);
            this.AdvancedPanel.Controls.Add(this.label6);
            this.AdvancedPanel.Location = new System.Drawing.Point(32, 93);
            this.AdvancedPanel.Name = "AdvancedPanel";
            this.AdvancedPanel.Size = new System.Drawing.Size(343, 26);
            this.AdvancedPanel.TabIndex = 15;
            // 
            // AdvSettingsCB
            // 
            this.AdvSettingsCB.AutoSize = true;
            this.AdvSettingsCB.Location = new System.Drawing.Point(32, 70);
            this.AdvSettingsCB.Name = "AdvSettingsCB";
            this.AdvSettingsCB.Size = new System.Drawing.Size(114, 17);
            this.AdvSettingsCB.TabIndex = 14;
            this.AdvSettingsCB.Text = "Advanced settings";
            this.AdvSettingsCB.UseVisualStyleBackColor = true;
            this.AdvSettingsCB.CheckedChanged += new System.EventHandler(this.AdvSettingsCB_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(29, 28);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Allowable Range";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(230, 28);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(87, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "Allowable Range";
            // 
            // CalWizardSetupPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SpanCalPanel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SpanCalRadio);
            this.Controls.Add(this.ZeroCalRadio);
            this.Name = "CalWizardSetupPage";
            this.Size = new System.Drawing.Size(400, 275);
            this.WizardNext += new Lorrotro.Controls.Wizard.WizardPageEventHandler(this.CalWizardSetupPage_WizardNext);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CalWizardSetupPage_SetActive);
            this.Controls.SetChildIndex(this.ZeroCalRadio, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.SpanCalRadio, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.SpanCalPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.GasPercentUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AtmPresBarUpDown)).EndInit();
            this.SpanCalPanel.ResumeLayout(false);
            this.SpanCalPanel.PerformLayout();
            this.AdvancedPanel.ResumeLayout(false);
            this.AdvancedPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RadioButton ZeroCalRadio;
        private System.Windows.Forms.RadioButton SpanCalRadio;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown GasPercentUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown AtmPresBarUpDown;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel SpanCalPanel;
        private System.Windows.Forms.Panel AdvancedPanel;
        private System.Windows.Forms.CheckBox AdvSettingsCB;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        #endregion

}
}
