/*
 * Hosts a calibration wizard for one sensor on one comms port, built on the shared wizard sheet.
 * The constructor stores the port and sensor, lays out the form, then adds seven pages in a fixed
 * order. The setup, calibrate and end pages get this form, so they can reach its public
 * properties, which act as shared state for the run: display decimal places, gas factor, gas
 * percent, calibration type and the zero and span completion flags.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrotro.Controls.Wizard;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Settings;

namespace Lorrotro.Products.PGA
{
  public class CalibrationWizrdForm : WizardSheet
  {

    #region internalVariables
    private PGAPort _Port;
    private PGASensorID _Sensor;
    private byte _CalDisplayDP;
    /// <summary>
    /// Starts at 1, so the factor has a non-zero value before any page sets it.
    /// </summary>
    private float _CalGasDivisor = 1;
    private float _CalGasPercent;
    private PGACalType _CalType;
    /// <summary>
    /// Both completion flags start false and change only through their setters.
    /// </summary>
    private bool _IsZeroCalComplete = false;
    private bool _IsSpanCalComplete = false;
    private System.ComponentModel.IContainer components;
    #endregion
    #region variables

    public PGAPort Port
    {
      get
      {
        return _Port;
      }
      set
      {
        _Port = value;
      }
    }

    public PGASensorID Sensor
    {
      get
      {
        return _Sensor;
      }
      set
      {
        _Sensor = value;
      }
    }

    public byte CalDisplayDP
    {
      get
      {
        return _CalDisplayDP;
      }
      set
      {
        _CalDisplayDP = value;
      }
    }

    /// <summary>
    /// Reads and writes the divisor field despite its different name.
    /// </summary>
    public float CalGasFactor
    {
      get
      {
        return _CalGasDivisor;
      }
      set
      {
        _CalGasDivisor = value;
      }
    }

    public float CalGasPercent
    {
      get
      {
        return _CalGasPercent;
      }
      set
      {
        _CalGasPercent = value;
      }
    }

    public PGACalType CalType
    {
      get
      {
        return _CalType;
      }
      set
      {
        _CalType = value;
      }
    }

    public bool IsZeroCalComplete
    {
      get
      {
        return _IsZeroCalComplete;
      }
      set
      {
        _IsZeroCalComplete = value;
      }
    }

    public bool IsSpanCalComplete
    {
      get
      {
        return _IsSpanCalComplete;
      }
      set
      {
        _IsSpanCalComplete = value;
      }
    }
		#endregion

		public CalibrationWizrdForm(PGAPort CommsPort, PGASensorID SensorToCal)
		{
			_Port = CommsPort;
			_Sensor = SensorToCal;

			// Port and sensor are stored first because three of the pages added below are handed
			// this form.
			InitializeComponent();

			//Add all of the  wizard Pages to the sheet.
			Pages.Add(new CalWizardStartPage());
			Pages.Add(new CalWizardSetupPage(this));
			Pages.Add(new CalWizardFitRegPage());
			Pages.Add(new CalWizardFitAdapterPage());
			Pages.Add(new CalWizardSetFlowPage());
			Pages.Add(new CalWizardCalibratePage(this));
			Pages.Add(new CalWizardEndPage(this));

		}

   
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationWizrdForm));
			this.SuspendLayout();
			// 
			// CalibrationWizrdForm
			// 
			this.AcceptButton = this.nextButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(384, 141);

			//Set the  icon for the form.
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));

			this.Name = "CalibrationWizrdForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Calibration Wizard";
			this.ResumeLayout(false);

		}
		#endregion

		
	}
}
