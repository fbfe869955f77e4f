/*
 * Shows the two sensors held in the shared PGASettings instance as buttons and, for the sensor the
 * user picks, fills in its details and an alarm list whose entries edit that sensor's alarm
 * settings. Clicking a sensor button stores SelectedSensor and calls PopulateSensorControls, which
 * ends by selecting the first alarm. That selection raises SelectedIndexChanged, and RefreshAlarm
 * then enables the alarm controls, sets their ranges, marks the direction and binds the checkbox,
 * set-point and hysteresis to the chosen alarm object. SelectedSensor and
 * AlarmListBox.SelectedIndex together pick which Alarms entry the alarm handlers read or write.
 * The reset-replacement path writes a new due date to the device through the shared PGAPort,
 * saves, re-reads the device settings and then rebuilds the panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Controls.Wizard;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    ///     Sensor settings UI control
    /// </summary>
    public class SensorSettingsControl : AspidaControl
    {
        /// <summary>
        /// Sensor Settings Control constructor
        /// </summary>
        public SensorSettingsControl()
        {
            // Builds every child control and wires the click, CheckedChanged, ValueChanged and
            // SelectedIndexChanged handlers used by the methods below.
            InitializeComponent();
        }

        //PGA port instance
        private PGAPort _Port = PGAPort.GetInstance;

        /// <summary>
        /// When the drop-down closes, the sensor buttons and the current alarm's controls are
        /// rebuilt from the settings singleton. The buttons lose their highlight, but
        /// SelectedSensor keeps its value, so RefreshAlarm rebinds the same sensor's alarm.
        /// </summary>
        private void Context_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.RefreshControls();

            //refresh alarms tab
            this.RefreshAlarm();
        }

        #region AspideControl event handlers

        /// <summary>
        /// Overrides the UpdateControl method to update the UI
        /// </summary>
        public override void UpdateControl()
        {
            // Redraws this control's sensor buttons before passing the call on to the base class.
            RefreshControls();
            base.UpdateControl();
        }

        #endregion

        #region Control Manipulation Methods

        /// <summary>
        /// Refreshes the UI control contents
        /// </summary>
        private void RefreshControls()
        {
            // The singleton is fetched on each refresh, so values replaced by a device re-read are
            // the ones shown.
            PGASettings settings = PGASettings.GetInstance;

            //Refresh prepare sensor tab
            this.PopulatePrepairSensorPage(settings);
        }

        /// <summary>
        /// Refreshes all the sensor controls on the prepair sensor page
        /// </summary>
        /// <param name="settings">Current settings object</param>
        public void PopulatePrepairSensorPage(PGASettings settings)
        {
            // Sensors[0] and Sensors[1] line up with PGASensorID.SENSOR_1 and SENSOR_2 as cast in
            // the button handlers.
            if (settings.Sensors[0].Enabled)
            {
                // An enabled sensor's button is shown and captioned with its type label from
                // PGASettings.
                this.Sensor1Button.Visible = true;
                this.Sensor1Button.Text = PGASettings.GetSensorTypeLabel(settings.Sensors[0].Type);
            }
            else
            {
                // A disabled sensor's button is hidden and its caption goes back to the default
                // text.
                this.Sensor1Button.Visible = false;
                this.Sensor1Button.Text = "Sensor 1";
            }

            if (settings.Sensors[1].Enabled)
            {
                this.Sensor2Button.Visible = true;
                this.Sensor2Button.Text = PGASettings.GetSensorTypeLabel(settings.Sensors[1].Type);
            }
            else
            {
                this.Sensor2Button.Visible = false;
                this.Sensor2Button.Text = "Sensor 2";
            }

            //Clear controls
            this.Sensor1Button.BackColor = Color.Transparent;
            // Both highlights are cleared so no sensor looks selected after a refresh.
            // SelectedSensor is not reset here.
            this.Sensor2Button.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Populates the sensor controls with correct sensor information
        /// </summary>
        /// <param name="SensorSettings">Sensor Settings</param>
        private void PopulateSensorControls(PGASensorSettings SensorSettings)
        {
            // The alarm list is emptied first so the previous sensor's alarms are never left in
            // place, including on the early return below.
            string Unit = "";

            //Clear alarm list
            this.AlarmListBox.Items.Clear();

            if (!SensorSettings.Enabled)
            {
                // A sensor that is not fitted gets a "Not fitted" type label and disabled alarm
                // controls, and the method stops before any other detail is filled in.
                this.SensorTypeLbl.Text = "Not fitted";
                this.DisableAlarmControls();

                return;
            }

            //Populate control
            this.AlarmListBox.Enabled = true;
            // List position doubles as the index into the sensor's Alarms array, so these three
            // entries map to Alarms[0] to Alarms[2].
            this.AlarmListBox.Items.Add("Alarm 1 (Priority High)");
            this.AlarmListBox.Items.Add("Alarm 2 (Priority Med)");
            this.AlarmListBox.Items.Add("Alarm 3 (Priority Low)");
            // The TWA entry, when present, is the fourth item and so maps to Alarms[3].
            if (SensorSettings.TWAEnabled)
                this.AlarmListBox.Items.Add("Alarm 4 (TWA)");

            this.SensorTypeLbl.Text = PGASettings.GetSensorTypeLabel(SensorSettings.Type);

            // The same unit label is shown beside both the set-point and the hysteresis boxes.
            Unit = PGASettings.GetUnitLabel(SensorSettings.OutputDomain);
            this.AlarmUnitLabel.Text = Unit;
            this.HysteresisUnitLabel.Text = Unit;

            this.SensorCalDueLbl.Text = SensorSettings.CalibrationDue.ToShortDateString();

            // The check compares against the current moment, time of day included. A due date
            // earlier than now turns the label red, and any other date shows in black.
            if (SensorSettings.CalibrationDue < DateTime.Now)
                this.SensorCalDueLbl.ForeColor = System.Drawing.Color.Red;
            else
                this.SensorCalDueLbl.ForeColor = System.Drawing.Color.Black;

            this.SensorCalDueLbl.Visible = true;
            this.SensorCalDueTextLbl.Visible = true;

            // Only field-replaceable sensors show a replacement due date and the button that
            // resets it.
            if (SensorSettings.FieldReplacable)
            {
                this.SensorReplacementDueLbl.Text = SensorSettings.ReplacementDue.ToShortDateString();

                if (SensorSettings.ReplacementDue < DateTime.Now)
                    this.SensorReplacementDueLbl.ForeColor = System.Drawing.Color.Red;
                else
                    this.SensorReplacementDueLbl.ForeColor = System.Drawing.Color.Black;

                this.SensorReplacementDueLbl.Visible = true;
                this.SensorReplacementDueTextLbl.Visible = true;

                this.ResetSensorChngButton.Visible = true;
            }
            else
            {
                this.SensorReplacementDueLbl.Visible = false;
                this.SensorReplacementDueTextLbl.Visible = false;

                this.ResetSensorChngButton.Visible = false;
            }

            // The serial number is shown only for sensors on the serial data link.
            if (DataLinkEnum_t.DL_TYPE_SERIAL == SensorSettings.SubSensorInfo.DataLink)
            {
                this.SensorSerNumLbl.Text = SensorSettings.SerialNumber;
                this.SensorSerNumLbl.Visible = true;
                this.SensorSerNumTextLbl.Visible = true;
            }
            else
            {
                this.SensorSerNumLbl.Visible = false;
                this.SensorSerNumTextLbl.Visible = false;
            }

            // Setting the index raises SelectedIndexChanged, which runs RefreshAlarm for the first
            // alarm. That handler enables, ranges and binds the alarm controls, so this step has
            // to come after the list is filled.
            this.AlarmListBox.SelectedIndex = 0;

            //Configure sensor tools
            if (SensorSettings.WizardCal)
                this.CalibrateWizardButton.Visible = true;
            else
                this.CalibrateWizardButton.Visible = false;
        }

        /// <summary>
        /// Clears the sensor controls when there is no sensor selected
        /// </summary>
        private void ClearSensorControls()
        {
            // Puts the detail labels back to their designer state: a dash for the text, hidden
            // date and serial rows, an empty alarm list, disabled alarm controls and hidden sensor
            // tools.
            this.SensorTypeLbl.Text = "-";
            this.SensorCalDueLbl.Text = "-";
            this.SensorReplacementDueLbl.Text = "-";

            this.SensorCalDueLbl.Visible = false;
            this.SensorCalDueTextLbl.Visible = false;
            this.SensorReplacementDueLbl.Visible = false;
            this.SensorReplacementDueTextLbl.Visible = false;
            this.SensorSerNumLbl.Visible = false;
            this.SensorSerNumTextLbl.Visible = false;

            //Clear alarm list
            this.AlarmListBox.Items.Clear();

            //Clear down alarm controls
            DisableAlarmControls();

            //Configure sensor tools
            this.CalibrateWizardButton.Visible = false;
            this.ResetSensorChngButton.Visible = false;
        }

        /// <summary>
        /// Enables the various alarm controls upon a valid selection
        /// </summary>
        private void EnableAlarmControls()
        {
            // Only the checkbox, radios and up/downs are enabled here. The three group boxes
            // follow the checkbox through AlarmEnabledCheckBox_CheckedChanged, so the set-point,
            // direction and hysteresis stay unusable until the alarm is enabled.
            this.AlarmEnabledCheckBox.Enabled = true;
            this.AlarmHighRadio.Enabled = true;
            this.AlarmLowRadio.Enabled = true;
            this.AlarmSetpointUpDown.Enabled = true;
            this.AlarmHystUpDown.Enabled = true;
            this.AlarmHighRadio.Enabled = true;
            this.AlarmLowRadio.Enabled = true;
        }

        /// <summary>
        /// Disables the various alarm controls upon an invalid selection
        /// </summary>
        private void DisableAlarmControls()
        {
            this.AlarmListBox.Items.Clear();

            this.AlarmEnabledCheckBox.Enabled = false;
            // Bindings are cleared before the values are reset further down, so the unchecked box
            // and zeroed values are not pushed into the previously bound alarm object.
            this.AlarmEnabledCheckBox.DataBindings.Clear();
            this.AlarmHighRadio.Enabled = false;
            this.AlarmHighRadio.DataBindings.Clear();
            this.AlarmLowRadio.Enabled = false;
            this.AlarmSetpointUpDown.Enabled = false;
            this.AlarmSetpointUpDown.DataBindings.Clear();
            this.AlarmHystUpDown.Enabled = false;
            this.AlarmHystUpDown.DataBindings.Clear();

            this.AlarmDirectionGroupBox.Enabled = false;
            this.AlarmSetpointGroupBox.Enabled = false;
            this.AlarmHystGroupBox.Enabled = false;

            //Clear values
            this.AlarmEnabledCheckBox.Checked = false;

            // Zero has to lie inside each up/down's current Minimum to Maximum range for this
            // assignment to be accepted.
            this.AlarmSetpointUpDown.Value = 0;
            this.AlarmHystUpDown.Value = 0;
        }

        /// <summary>
        /// Sets the data bindings for the alarm controls
        /// </summary>
        /// <param name="AlarmSettings">Alarm Settings object</param>
        private void SetAlarmControlDataBindings(PGASensorAlarmSettings AlarmSettings)
        {
            //Remove previous data bindings
            this.AlarmEnabledCheckBox.DataBindings.Clear();
            // WinForms rejects a second binding to the same control property, so the old bindings
            // must go before new ones are added. This also leaves each control tied to just one
            // alarm.
            this.AlarmSetpointUpDown.DataBindings.Clear();
            this.AlarmHystUpDown.DataBindings.Clear();

            //Alarm enabled checkbox
            this.AlarmEnabledCheckBox.DataBindings.Add("Checked", AlarmSettings, "Enabled");

            //Alarm set point up/down
            this.AlarmSetpointUpDown.DataBindings.Add("Value", AlarmSettings, "Setpoint");

            //Alarm hysteresis up/down
            this.AlarmHystUpDown.DataBindings.Add("Value", AlarmSettings, "Hysteresis");
        }
        #endregion

        #region Tab 1 (Prepare Sensor) - Event Handlers

        //Instance of currently selected sensor
        private PGASensorID SelectedSensor = PGASensorID.SENSOR_1;

        private void Sensor1Button_Click(object sender, EventArgs e)
        {
            // Instance of PGA settings
            PGASettings settings = PGASettings.GetInstance;

            //Toggle buttons
            this.Sensor1Button.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Sensor2Button.BackColor = System.Drawing.Color.Transparent;

            // SelectedSensor must be set before PopulateSensorControls, because the RefreshAlarm
            // it triggers reads SelectedSensor to find the alarm to bind.
            this.SelectedSensor = PGASensorID.SENSOR_1;

            //Populate the panel with selected sensor detals
            this.PopulateSensorControls(settings.Sensors[(int)this.SelectedSensor]);
        }

        private void Sensor2Button_Click(object sender, EventArgs e)
        {
            // Instance of PGA settings
            PGASettings settings = PGASettings.GetInstance;

            //Toggle buttons
            this.Sensor2Button.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Sensor1Button.BackColor = System.Drawing.Color.Transparent;

            // As with sensor 1, the field is set first so that the alarm refresh triggered below
            // reads sensor 2's alarms.
            this.SelectedSensor = PGASensorID.SENSOR_2;

            //Populate the panel with selected sensor detals
            this.PopulateSensorControls(settings.Sensors[(int)this.SelectedSensor]);
        }

        #endregion

        #region Tab 1 (Prepare Sensor) - Control Event Handlers

        /// <summary>
        /// Only the High radio has this handler. Both radios sit in one group box, so checking Low
        /// unchecks High, and that unchecked event writes LOW_GOING here. The alarm is taken from
        /// SelectedSensor and AlarmListBox.SelectedIndex.
        /// </summary>
        private void AlarmHighRadio_CheckedChanged(object sender, EventArgs e)
        {
            // Instance of PGA settings
            PGASettings settings = PGASettings.GetInstance;

            // RefreshAlarm setting a radio's Checked state also lands here, writing back the
            // direction it just read.
            if (((RadioButton)sender).Checked)
                settings.Sensors[(int)this.SelectedSensor].Alarms[this.AlarmListBox.SelectedIndex].Direction = PGAAlarmDirection.HIGH_GOING;
            else
                settings.Sensors[(int)this.SelectedSensor].Alarms[this.AlarmListBox.SelectedIndex].Direction = PGAAlarmDirection.LOW_GOING;
        }

        /// <summary>
        /// This also fires when data binding pushes an alarm's Enabled value into the box, so the
        /// group boxes follow each newly selected alarm.
        /// </summary>
        private void AlarmEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                this.AlarmSetpointGroupBox.Enabled = true;
                this.AlarmDirectionGroupBox.Enabled = true;
                this.AlarmHystGroupBox.Enabled = true;
            }
            else
            {
                this.AlarmSetpointGroupBox.Enabled = false;
                this.AlarmDirectionGroupBox.Enabled = false;
                this.AlarmHystGroupBox.Enabled = false;
            }
        }

        private void AlarmListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list index is the alarm index, so each selection change rebinds the controls to
            // that alarm.
            this.RefreshAlarm();
        }

        #endregion

        #region Alarm Tab - Custom Methods

        /// <summary>
        /// Sets the alarm set point controls parameters
        /// </summary>
        private void SetControlRanges()
        {
            // Sets the range, decimal places and step for the set-point box, and the decimal
            // places and step for the hysteresis box, from the selected sensor's output domain.
            PGASettings settings = PGASettings.GetInstance;

            // This decimal-place count drives both the displayed precision and the step size
            // below.
            byte DP = PGASettings.GetUnitDP(settings.Sensors[(int)this.SelectedSensor].OutputDomain);

            this.AlarmSetpointUpDown.Maximum = (decimal)settings.Sensors[(int)SelectedSensor].OutputMax;
            this.AlarmSetpointUpDown.Minimum = (decimal)settings.Sensors[(int)SelectedSensor].OutputMin;
            this.AlarmSetpointUpDown.DecimalPlaces = DP;
            // The step is one unit in the last shown place. For example, DP of 2 gives 1 / 10^2 =
            // 0.01, and DP of 0 gives a step of 1.
            this.AlarmSetpointUpDown.Increment = (decimal)(1 / Math.Pow(10, DP));

            // Hysteresis gets only a precision and step here. Its bounds stay as set in the
            // designer, 0 to 500.
            this.AlarmHystUpDown.DecimalPlaces = DP;
            this.AlarmHystUpDown.Increment = (decimal)(1 / Math.Pow(10, DP));
        }

        /// <summary>
        /// Handles the alarm selection change
        /// </summary>
        private void RefreshAlarm()
        {
            // The list index is cast to PGAAlarm and checked against that enum's defined values.
            // An index with no matching value leaves the alarm controls as they are.
            PGASettings settings = PGASettings.GetInstance;

            //Is selection valid
            if (Enum.IsDefined(typeof(PGAAlarm), (PGAAlarm)this.AlarmListBox.SelectedIndex))
            {
                //Enable controls
                this.EnableAlarmControls();

                //Set the various controls
                this.SetControlRanges();

                //Hilight current mode
                if (PGAAlarmDirection.HIGH_GOING == settings.Sensors[(int)this.SelectedSensor].Alarms[this.AlarmListBox.SelectedIndex].Direction)
                    this.AlarmHighRadio.Checked = true;
                else
                    this.AlarmLowRadio.Checked = true;

                //Add new alarm details
                this.SetAlarmControlDataBindings(settings.Sensors[(int)this.SelectedSensor].Alarms[this.AlarmListBox.SelectedIndex]);
            }
        }

        #endregion

        private void WizardButton_Click(object sender, EventArgs e)
        {
            // The calibration form gets the shared port and the current SelectedSensor. ShowDialog
            // blocks until the form is closed.
            CalibrationWizrdForm CalForm = new CalibrationWizrdForm(this._Port, this.SelectedSensor);

            CalForm.ShowDialog();
        }

        private void SensorOptionsContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void ResetSensorChngButton_Click(object sender, EventArgs e)
        {
            // Runs the confirm, write, save and re-read sequence in DoResetSensorChngClick.
            this.DoResetSensorChngClick();
        }

        private void DoResetSensorChngClick()
        {
            string Message = "";
            DateTime ReplacementDue = new DateTime();
            TimeSpan Timespan = new TimeSpan();

            //Instance of PGA settings
            PGASettings settings = PGASettings.GetInstance;

            // Type of the selected sensor
            PGASensorType SelectedType = settings.Sensors[(int)this.SelectedSensor].Type;

            // An exception from the dialog or from any of the comms calls lands in the catch
            // below, and later steps in the try are skipped.
            try
            {
                Message = "WARNING: This feature should only be used when a sensor has been replaced.\nThe warning will not be shown again until the sensor replacement is next due.\n\nClick OK to reset the warning timer.";

                // Only OK goes on. Cancel or closing the box leaves the device and the UI
                // unchanged.
                if (DialogResult.OK == MessageBox.Show(Message, "Reset sensor change timer", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning))
                {
                    // ReplaceTimespan comes from the type settings of the selected sensor's type
                    // and is read as seconds. For example, 2592000 seconds gives 30 days.
                    Timespan = new TimeSpan(0, 0, 0,
                        (int)settings.TypeSettings[(int)SelectedType].ReplaceTimespan);

                    // The new due date counts forward from the local current time, so in the
                    // example it falls 30 days from now.
                    ReplacementDue = DateTime.Now + Timespan;

                    /* Send the new replacement due date down to the device */
                    PGACommsActions.WriteSensorReplacementDueDateTime(this._Port, this.SelectedSensor, ReplacementDue);

                    //Save new date/time
                    PGACommsActions.SaveAllSettings(this._Port);

                    //Re-read the device settings
                    PGACommsActions.ReadAllDeviceSettings(this._Port);

                    // Runs after the re-read, so the buttons and the selected sensor's panel are
                    // rebuilt from what the device now holds.
                    UpdateControl();
                    this.PopulateSensorControls(settings.Sensors[(int)this.SelectedSensor]);
                }
            }
            catch (Exception ex)
            {
                //Go right through exception message chain
                string ExMessage = ex.Message;

                // Only the immediate inner exception's message is added, on its own line after the
                // outer message.
                if (ex.InnerException != null)
                    ExMessage += "\n" + ex.InnerException.Message;

                MessageBox.Show(ExMessage, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region No changes to this code, but the designer likes it here...

        /// <summary>
        /// Value changes reach the alarm settings through the bindings made in
        /// SetAlarmControlDataBindings, not through this handler or the set-point one below.
        /// </summary>
        private void AlarmHystUpDown_ValueChanged(object sender, EventArgs e)
        {
        }

        private void AlarmSetpointUpDown_ValueChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the two image lists, which are created with it, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.Button CalibrateWizardButton;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Button Sensor2Button;
        private System.Windows.Forms.Button Sensor1Button;
        private System.Windows.Forms.GroupBox groupBox27;
        private System.Windows.Forms.Label SensorSerNumLbl;
        private System.Windows.Forms.Label SensorSerNumTextLbl;
        private System.Windows.Forms.Button ResetSensorChngButton;
        private System.Windows.Forms.Label SensorReplacementDueLbl;
        private System.Windows.Forms.Label SensorCalDueLbl;
        private System.Windows.Forms.Label SensorReplacementDueTextLbl;
        private System.Windows.Forms.Label SensorCalDueTextLbl;
        private System.Windows.Forms.Label SensorTypeLbl;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.CheckBox AlarmEnabledCheckBox;
        private System.Windows.Forms.GroupBox AlarmSetpointGroupBox;
        /// <summary>
        /// The designer range and one decimal place are replaced for each sensor by
        /// SetControlRanges.
        /// </summary>
        private System.Windows.Forms.NumericUpDown AlarmSetpointUpDown;
        private System.Windows.Forms.Label AlarmUnitLabel;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.GroupBox AlarmHystGroupBox;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.NumericUpDown AlarmHystUpDown;
        private System.Windows.Forms.Label HysteresisUnitLabel;
        private System.Windows.Forms.GroupBox AlarmDirectionGroupBox;
        /// <summary>
        /// Starts checked in the designer. Its CheckedChanged handler records the direction for
        /// both radios.
        /// </summary>
        private System.Windows.Forms.RadioButton AlarmHighRadio;
        private System.Windows.Forms.RadioButton AlarmLowRadio;
        /// <summary>
        /// Its SelectedIndex is used directly as the index into the selected sensor's Alarms array.
        /// </summary>
        private System.Windows.Forms.ListBox AlarmListBox;
        /// <summary>
        /// Holds the sensor image that both sensor buttons show at index 0. SmallButtonImageList
        /// holds the reset button's image.
        /// </summary>
        private System.Windows.Forms.ImageList ButtonImageList;
        private System.Windows.Forms.ImageList SmallButtonImageList;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container, and so the image lists, is disposed only on an explicit dispose, not
            // when called from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorSettingsControl));
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.CalibrateWizardButton = new System.Windows.Forms.Button();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.Sensor2Button = new System.Windows.Forms.Button();
            this.ButtonImageList = new System.Windows.Forms.ImageList(this.components);
            this.Sensor1Button = new System.Windows.Forms.Button();
            this.groupBox27 = new System.Windows.Forms.GroupBox();
            this.SensorSerNumLbl = new System.Windows.Forms.Label();
            this.SensorSerNumTextLbl = new System.Windows.Forms.Label();
            this.ResetSensorChngButton = new System.Windows.Forms.Button();
            this.SmallButtonImageList = new System.Windows.Forms.ImageList(this.components);
            this.SensorReplacementDueLbl = new System.Windows.Forms.Label();
            this.SensorCalDueLbl = new System.Windows.Forms.Label();
            this.SensorReplacementDueTextLbl = new System.Windows.Forms.Label();
            this.SensorCalDueTextLbl = new System.Windows.Forms.Label();
            this.SensorTypeLbl = new System.Windows.Forms.Label();
            this.label67 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.AlarmEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.AlarmSetpointGroupBox = new System.Windows.Forms.GroupBox();
            this.AlarmSetpointUpDown = new System.Windows.Forms.NumericUpDown();
            this.AlarmUnitLabel = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.AlarmHystGroupBox = new System.Windows.Forms.GroupBox();
            this.label64 = new System.Windows.Forms.Label();
            this.AlarmHystUpDown = new System.Windows.Forms.NumericUpDown();
            this.HysteresisUnitLabel = new System.Windows.Forms.Label();
            this.AlarmDirectionGroupBox = new System.Windows.Forms.GroupBox();
            this.AlarmHighRadio = new System.Windows.Forms.RadioButton();
            this.AlarmLowRadio = new System.Windows.Forms.RadioButton();
            this.AlarmListBox = new System.Windows.Forms.ListBox();
            this.groupBox20.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox27.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.AlarmSetpointGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlarmSetpointUpDown)).BeginInit();
            this.AlarmHystGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlarmHystUpDown)).BeginInit();
            this.AlarmDirectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.CalibrateWizardButton);
            this.groupBox20.Location = new System.Drawing.Point(8, 256);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Size = new System.Drawing.Size(217, 63);
            this.groupBox20.TabIndex = 9;
            this.groupBox20.TabStop = false;
            this.groupBox20.Text = "Sensor Tools";
            // 
            // CalibrateWizardButton
            // 
            this.CalibrateWizardButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CalibrateWizardButton.Location = new System.Drawing.Point(21, 27);
            this.CalibrateWizardButton.Name = "CalibrateWizardButton";
            this.CalibrateWizardButton.Size = new System.Drawing.Size(75, 23);
            this.CalibrateWizardButton.TabIndex = 10;
            this.CalibrateWizardButton.Text = "Calibrate...";
            this.CalibrateWizardButton.UseVisualStyleBackColor = true;
            this.CalibrateWizardButton.Visible = false;
            this.CalibrateWizardButton.Click += new System.EventHandler(this.WizardButton_Click);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.Sensor2Button);
            this.groupBox10.Controls.Add(this.Sensor1Button);
            this.groupBox10.Location = new System.Drawing.Point(8, 7);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(217, 98);
            this.groupBox10.TabIndex = 8;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Sensors";
            // 
            // Sensor2Button
            // 
            this.Sensor2Button.FlatAppearance.BorderSize = 0;
            this.Sensor2Button.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Window;
            this.Sensor2Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Sensor2Button.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.Sensor2Button.ImageIndex = 0;
            this.Sensor2Button.ImageList = this.ButtonImageList;
            this.Sensor2Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Sensor2Button.Location = new System.Drawing.Point(110, 26);
            this.Sensor2Button.Name = "Sensor2Button";
            this.Sensor2Button.Size = new System.Drawing.Size(75, 58);
            this.Sensor2Button.TabIndex = 1;
            this.Sensor2Button.Text = "Sensor 2";
            this.Sensor2Button.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.Sensor2Button.UseVisualStyleBackColor = true;
            this.Sensor2Button.Click += new System.EventHandler(this.Sensor2Button_Click);
            // 
            // ButtonImageList
            // 
            this.ButtonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ButtonImageList.ImageStream")));
            this.ButtonImageList.TransparentColor = System.Drawing.Color.Lime;
            this.ButtonImageList.Images.SetKeyName(0, "sensor.bmp");
            // 
            // Sensor1Button
            // 
            this.Sensor1Button.FlatAppearance.BorderSize = 0;
            this.Sensor1Button.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Window;
            this.Sensor1Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Sensor1Button.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.Sensor1Button.ImageIndex = 0;
            this.Sensor1Button.ImageList = this.ButtonImageList;
            this.Sensor1Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Sensor1Button.Location = new System.Drawing.Point(35, 26);
            this.Sensor1Button.Name = "Sensor1Button";
            this.Sensor1Button.Size = new System.Drawing.Size(75, 58);
            this.Sensor1Button.TabIndex = 0;
            this.Sensor1Button.Text = "Sensor 1";
            this.Sensor1Button.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.Sensor1Button.UseVisualStyleBackColor = true;
            this.Sensor1Button.Click += new System.EventHandler(this.Sensor1Button_Click);
            // 
            // groupBox27
            // 
            this.groupBox27.Controls.Add(this.SensorSerNumLbl);
            this.groupBox27.Controls.Add(this.SensorSerNumTextLbl);
            this.groupBox27.Controls.Add(this.ResetSensorChngButton);
            this.groupBox27.Controls.Add(this.SensorReplacementDueLbl);
            this.groupBox27.Controls.Add(this.SensorCalDueLbl);
            this.groupBox27.Controls.Add(this.SensorReplacementDueTextLbl);
            this.groupBox27.Controls.Add(this.SensorCalDueTextLbl);
            this.groupBox27.Controls.Add(this.SensorTypeLbl);
            this.groupBox27.Controls.Add(this.label67);
            this.groupBox27.Location = new System.Drawing.Point(8, 111);
            this.groupBox27.Name = "groupBox27";
            this.groupBox27.Size = new System.Drawing.Size(217, 139);
            this.groupBox27.TabIndex = 7;
            this.groupBox27.TabStop = false;
            this.groupBox27.Text = "Sensor Details";
            // 
            // SensorSerNumLbl
            // 
            this.SensorSerNumLbl.AutoSize = true;
            this.SensorSerNumLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorSerNumLbl.Location = new System.Drawing.Point(124, 54);
            this.SensorSerNumLbl.Name = "SensorSerNumLbl";
            this.SensorSerNumLbl.Size = new System.Drawing.Size(10, 13);
            this.SensorSerNumLbl.TabIndex = 10;
            this.SensorSerNumLbl.Text = "-";
            // 
            // SensorSerNumTextLbl
            // 
            this.SensorSerNumTextLbl.AutoSize = true;
            this.SensorSerNumTextLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorSerNumTextLbl.Location = new System.Drawing.Point(18, 54);
            this.SensorSerNumTextLbl.Name = "SensorSerNumTextLbl";
            this.SensorSerNumTextLbl.Size = new System.Drawing.Size(56, 13);
            this.SensorSerNumTextLbl.TabIndex = 9;
            this.SensorSerNumTextLbl.Text = "Serial No.:";
            // 
            // ResetSensorChngButton
            // 
            this.ResetSensorChngButton.FlatAppearance.BorderSize = 0;
            this.ResetSensorChngButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ResetSensorChngButton.ImageIndex = 0;
            this.ResetSensorChngButton.ImageList = this.SmallButtonImageList;
            this.ResetSensorChngButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ResetSensorChngButton.Location = new System.Drawing.Point(189, 89);
            this.ResetSensorChngButton.Name = "ResetSensorChngButton";
            this.ResetSensorChngButton.Size = new System.Drawing.Size(22, 21);
            this.ResetSensorChngButton.TabIndex = 8;
            this.ResetSensorChngButton.UseVisualStyleBackColor = true;
            this.ResetSensorChngButton.Visible = false;
            this.ResetSensorChngButton.Click += new System.EventHandler(this.ResetSensorChngButton_Click);
            // 
            // SmallButtonImageList
            // 
            this.SmallButtonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("SmallButtonImageList.ImageStream")));
            this.SmallButtonImageList.TransparentColor = System.Drawing.Color.Lime;
            this.SmallButtonImageList.Images.SetKeyName(0, "reset_sen_chng.bmp");
            // 
            // SensorReplacementDueLbl
            // 
            this.SensorReplacementDueLbl.AutoSize = true;
            this.SensorReplacementDueLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorReplacementDueLbl.Location = new System.Drawing.Point(124, 93);
            this.SensorReplacementDueLbl.Name = "SensorReplacementDueLbl";
            this.SensorReplacementDueLbl.Size = new System.Drawing.Size(10, 13);
            this.SensorReplacementDueLbl.TabIndex = 7;
            this.SensorReplacementDueLbl.Text = "-";
            this.SensorReplacementDueLbl.Visible = false;
            // 
            // SensorCalDueLbl
            // 
            this.SensorCalDueLbl.AutoSize = true;
            this.SensorCalDueLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorCalDueLbl.Location = new System.Drawing.Point(124, 74);
            this.SensorCalDueLbl.Name = "SensorCalDueLbl";
            this.SensorCalDueLbl.Size = new System.Drawing.Size(10, 13);
            this.SensorCalDueLbl.TabIndex = 6;
            this.SensorCalDueLbl.Text = "-";
            this.SensorCalDueLbl.Visible = false;
            // 
            // SensorReplacementDueTextLbl
            // 
            this.SensorReplacementDueTextLbl.AutoSize = true;
            this.SensorReplacementDueTextLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorReplacementDueTextLbl.Location = new System.Drawing.Point(18, 93);
            this.SensorReplacementDueTextLbl.Name = "SensorReplacementDueTextLbl";
            this.SensorReplacementDueTextLbl.Size = new System.Drawing.Size(96, 13);
            this.SensorReplacementDueTextLbl.TabIndex = 5;
            this.SensorReplacementDueTextLbl.Text = "Replacement Due:";
            this.SensorReplacementDueTextLbl.Visible = false;
            // 
            // SensorCalDueTextLbl
            // 
            this.SensorCalDueTextLbl.AutoSize = true;
            this.SensorCalDueTextLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorCalDueTextLbl.Location = new System.Drawing.Point(18, 74);
            this.SensorCalDueTextLbl.Name = "SensorCalDueTextLbl";
            this.SensorCalDueTextLbl.Size = new System.Drawing.Size(82, 13);
            this.SensorCalDueTextLbl.TabIndex = 4;
            this.SensorCalDueTextLbl.Text = "Calibration Due:";
            this.SensorCalDueTextLbl.Visible = false;
            // 
            // SensorTypeLbl
            // 
            this.SensorTypeLbl.AutoSize = true;
            this.SensorTypeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.SensorTypeLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SensorTypeLbl.Location = new System.Drawing.Point(119, 22);
            this.SensorTypeLbl.Name = "SensorTypeLbl";
            this.SensorTypeLbl.Size = new System.Drawing.Size(15, 20);
            this.SensorTypeLbl.TabIndex = 3;
            this.SensorTypeLbl.Text = "-";
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label67.Location = new System.Drawing.Point(18, 27);
            this.label67.Name = "label67";
            this.label67.Size = new System.Drawing.Size(70, 13);
            this.label67.TabIndex = 2;
            this.label67.Text = "Sensor Type:";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.AlarmEnabledCheckBox);
            this.groupBox5.Controls.Add(this.AlarmSetpointGroupBox);
            this.groupBox5.Controls.Add(this.AlarmHystGroupBox);
            this.groupBox5.Controls.Add(this.AlarmDirectionGroupBox);
            this.groupBox5.Controls.Add(this.AlarmListBox);
            this.groupBox5.Location = new System.Drawing.Point(231, 6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(281, 319);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Alarms";
            // 
            // AlarmEnabledCheckBox
            // 
            this.AlarmEnabledCheckBox.AutoSize = true;
            this.AlarmEnabledCheckBox.Enabled = false;
            this.AlarmEnabledCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AlarmEnabledCheckBox.Location = new System.Drawing.Point(16, 88);
            this.AlarmEnabledCheckBox.Name = "AlarmEnabledCheckBox";
            this.AlarmEnabledCheckBox.Size = new System.Drawing.Size(88, 17);
            this.AlarmEnabledCheckBox.TabIndex = 35;
            this.AlarmEnabledCheckBox.Text = "Enable Alarm";
            this.AlarmEnabledCheckBox.UseVisualStyleBackColor = true;
            this.AlarmEnabledCheckBox.CheckedChanged += new System.EventHandler(this.AlarmEnabledCheckBox_CheckedChanged);
            // 
            // AlarmSetpointGroupBox
            // 
            this.AlarmSetpointGroupBox.Controls.Add(this.AlarmSetpointUpDown);
            this.AlarmSetpointGroupBox.Controls.Add(this.AlarmUnitLabel);
            this.AlarmSetpointGroupBox.Controls.Add(this.label65);
            this.AlarmSetpointGroupBox.Enabled = false;
            this.AlarmSetpointGroupBox.Location = new System.Drawing.Point(16, 111);
            this.AlarmSetpointGroupBox.Name = "AlarmSetpointGroupBox";
            this.AlarmSetpointGroupBox.Size = new System.Drawing.Size(249, 62);
            this.AlarmSetpointGroupBox.TabIndex = 46;
            this.AlarmSetpointGroupBox.TabStop = false;
            this.AlarmSetpointGroupBox.Text = "Alarm Set-point";
            // 
            // AlarmSetpointUpDown
            // 
            this.AlarmSetpointUpDown.DecimalPlaces = 1;
            this.AlarmSetpointUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.AlarmSetpointUpDown.Location = new System.Drawing.Point(146, 22);
            this.AlarmSetpointUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.AlarmSetpointUpDown.Name = "AlarmSetpointUpDown";
            this.AlarmSetpointUpDown.Size = new System.Drawing.Size(60, 20);
            this.AlarmSetpointUpDown.TabIndex = 32;
            this.AlarmSetpointUpDown.ValueChanged += new System.EventHandler(this.AlarmSetpointUpDown_ValueChanged);
            // 
            // AlarmUnitLabel
            // 
            this.AlarmUnitLabel.AutoSize = true;
            this.AlarmUnitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AlarmUnitLabel.Location = new System.Drawing.Point(212, 24);
            this.AlarmUnitLabel.Name = "AlarmUnitLabel";
            this.AlarmUnitLabel.Size = new System.Drawing.Size(15, 13);
            this.AlarmUnitLabel.TabIndex = 41;
            this.AlarmUnitLabel.Text = "%";
            // 
            // label65
            // 
            this.label65.AutoSize = true;
            this.label65.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label65.Location = new System.Drawing.Point(38, 24);
            this.label65.Name = "label65";
            this.label65.Size = new System.Drawing.Size(79, 13);
            this.label65.TabIndex = 38;
            this.label65.Text = "Alarm set-point:";
            // 
            // AlarmHystGroupBox
            // 
            this.AlarmHystGroupBox.Controls.Add(this.label64);
            this.AlarmHystGroupBox.Controls.Add(this.AlarmHystUpDown);
            this.AlarmHystGroupBox.Controls.Add(this.HysteresisUnitLabel);
            this.AlarmHystGroupBox.Enabled = false;
            this.AlarmHystGroupBox.Location = new System.Drawing.Point(16, 250);
            this.AlarmHystGroupBox.Name = "AlarmHystGroupBox";
            this.AlarmHystGroupBox.Size = new System.Drawing.Size(249, 63);
            this.AlarmHystGroupBox.TabIndex = 45;
            this.AlarmHystGroupBox.TabStop = false;
            this.AlarmHystGroupBox.Text = "Alarm Hysteresis";
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label64.Location = new System.Drawing.Point(38, 35);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(58, 13);
            this.label64.TabIndex = 39;
            this.label64.Text = "Hysteresis:";
            // 
            // AlarmHystUpDown
            // 
            this.AlarmHystUpDown.DecimalPlaces = 1;
            this.AlarmHystUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.AlarmHystUpDown.Location = new System.Drawing.Point(146, 33);
            this.AlarmHystUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.AlarmHystUpDown.Name = "AlarmHystUpDown";
            this.AlarmHystUpDown.Size = new System.Drawing.Size(60, 20);
            this.AlarmHystUpDown.TabIndex = 33;
            this.AlarmHystUpDown.ValueChanged += new System.EventHandler(this.AlarmHystUpDown_ValueChanged);
            // 
            // HysteresisUnitLabel
            // 
            this.HysteresisUnitLabel.AutoSize = true;
            this.HysteresisUnitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.HysteresisUnitLabel.Location = new System.Drawing.Point(212, 35);
            this.HysteresisUnitLabel.Name = "HysteresisUnitLabel";
            this.HysteresisUnitLabel.Size = new System.Drawing.Size(15, 13);
            this.HysteresisUnitLabel.TabIndex = 42;
            this.HysteresisUnitLabel.Text = "%";
            // 
            // AlarmDirectionGroupBox
            // 
            this.AlarmDirectionGroupBox.Controls.Add(this.AlarmHighRadio);
            this.AlarmDirectionGroupBox.Controls.Add(this.AlarmLowRadio);
            this.AlarmDirectionGroupBox.Enabled = false;
            this.AlarmDirectionGroupBox.Location = new System.Drawing.Point(16, 179);
            this.AlarmDirectionGroupBox.Name = "AlarmDirectionGroupBox";
            this.AlarmDirectionGroupBox.Size = new System.Drawing.Size(249, 65);
            this.AlarmDirectionGroupBox.TabIndex = 44;
            this.AlarmDirectionGroupBox.TabStop = false;
            this.AlarmDirectionGroupBox.Text = "Alarm Direction";
            // 
            // AlarmHighRadio
            // 
            this.AlarmHighRadio.AutoSize = true;
            this.AlarmHighRadio.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.AlarmHighRadio.Checked = true;
            this.AlarmHighRadio.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AlarmHighRadio.Location = new System.Drawing.Point(36, 27);
            this.AlarmHighRadio.Name = "AlarmHighRadio";
            this.AlarmHighRadio.Size = new System.Drawing.Size(76, 17);
            this.AlarmHighRadio.TabIndex = 36;
            this.AlarmHighRadio.TabStop = true;
            this.AlarmHighRadio.Text = "High going";
            this.AlarmHighRadio.UseVisualStyleBackColor = true;
            this.AlarmHighRadio.CheckedChanged += new System.EventHandler(this.AlarmHighRadio_CheckedChanged);
            // 
            // AlarmLowRadio
            // 
            this.AlarmLowRadio.AutoSize = true;
            this.AlarmLowRadio.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.AlarmLowRadio.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AlarmLowRadio.Location = new System.Drawing.Point(141, 27);
            this.AlarmLowRadio.Name = "AlarmLowRadio";
            this.AlarmLowRadio.Size = new System.Drawing.Size(74, 17);
            this.AlarmLowRadio.TabIndex = 37;
            this.AlarmLowRadio.Text = "Low going";
            this.AlarmLowRadio.UseVisualStyleBackColor = true;
            // 
            // AlarmListBox
            // 
            this.AlarmListBox.Enabled = false;
            this.AlarmListBox.Location = new System.Drawing.Point(10, 19);
            this.AlarmListBox.Name = "AlarmListBox";
            this.AlarmListBox.Size = new System.Drawing.Size(265, 56);
            this.AlarmListBox.TabIndex = 47;
            this.AlarmListBox.SelectedIndexChanged += new System.EventHandler(this.AlarmListBox_SelectedIndexChanged);
            // 
            // SensorSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox20);
            this.Controls.Add(this.groupBox10);
            this.Controls.Add(this.groupBox27);
            this.Controls.Add(this.groupBox5);
            this.Name = "SensorSettingsControl";
            this.Size = new System.Drawing.Size(520, 331);
            this.groupBox20.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox27.ResumeLayout(false);
            this.groupBox27.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.AlarmSetpointGroupBox.ResumeLayout(false);
            this.AlarmSetpointGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlarmSetpointUpDown)).EndInit();
            this.AlarmHystGroupBox.ResumeLayout(false);
            this.AlarmHystGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlarmHystUpDown)).EndInit();
            this.AlarmDirectionGroupBox.ResumeLayout(false);
            this.AlarmDirectionGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
