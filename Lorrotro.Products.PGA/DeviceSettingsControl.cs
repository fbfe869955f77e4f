/*
 * Shows and edits device settings held in the shared PGASettings instance, as a WinForms panel.
 * UpdateControl calls RefreshControls, which rebinds the global option checkboxes to settings
 * properties. It then calls PopulateSettingsControls, which reads the device clock over the port,
 * fills the serial and firmware labels, shows or hides options by device type and release version,
 * and loads the user names and logging rate. Edits flow back into the same instance through the
 * data bindings and the checkbox, textbox and combo box handlers, while the date-and-time button
 * writes a chosen time to the device and reads it back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Settings;

namespace Lorrotro.Products.PGA
{
	public class DeviceSettingsControl : AspidaControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.Label DateLbl;
		private System.Windows.Forms.Button ChangeDateTimeButton;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.CheckBox AlarmMuteCheckBox;
		private System.Windows.Forms.CheckBox AlarmLatchCheckBox;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.Label VersionLbl;
		private System.Windows.Forms.Label label55;
		private System.Windows.Forms.Label SerialNumLbl;
		private System.Windows.Forms.Label label50;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox ManDownEnableCheckbox;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label Username2Lbl;
		private System.Windows.Forms.Label Username1Lbl;
		private System.Windows.Forms.TextBox User2Textbox;
		private System.Windows.Forms.CheckBox User2Checkbox;
		private System.Windows.Forms.TextBox User1Textbox;
		private System.Windows.Forms.CheckBox User1Checkbox;
		private System.Windows.Forms.CheckBox AudioAlarmsCheck;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.CheckBox ScreenSaverCheckBox;

		// Method to call when the control needs to be updated
		public override void UpdateControl()
		{
			RefreshControls();
			base.UpdateControl();
		}

		public DeviceSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private void DeviceSettingsControl_Load(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;
		}

		public void RefreshControls()
		{
			PGASettings settings = PGASettings.GetInstance;

			// Each binding is cleared before it is added because RefreshControls runs on every
			// update, and adding a second "Checked" binding to the same control throws an
			// ArgumentException.
			AlarmLatchCheckBox.DataBindings.Clear();
			AlarmLatchCheckBox.DataBindings.Add("Checked", settings.GlobalAlarmSettings, "AlarmLatchingEnabled");
			AlarmMuteCheckBox.DataBindings.Clear();
			AlarmMuteCheckBox.DataBindings.Add("Checked", settings.GlobalAlarmSettings, "AlarmMutingEnabled");
			ManDownEnableCheckbox.DataBindings.Clear();
			ManDownEnableCheckbox.DataBindings.Add("Checked", settings, "ManDownEnabled");

			AudioAlarmsCheck.DataBindings.Clear();
			AudioAlarmsCheck.DataBindings.Add("Checked", settings, "AudioEnabled");

			ScreenSaverCheckBox.DataBindings.Clear();
			ScreenSaverCheckBox.DataBindings.Add("Checked", settings, "ScreenSaverEnabled");

			PopulateSettingsControls(settings);
		}

		private void PopulateSettingsControls(PGASettings Settings)
		{
			// The device clock is read on every refresh, and a comms exception from this read is
			// not caught here, so it reaches the caller of RefreshControls.
			DateTime time = PGACommsActions.ReadDateTime(PGAPort.GetInstance);
			UpdateDateAndTimeLabels(time);

			SerialNumLbl.Text = Settings.SerialNum;

			// The two brand tests are independent, so a brand matching neither value leaves the
			// label as plain "Sub Aspida " before the version is appended.
			if (Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
			{
				VersionLbl.Text = "Sub Aspida ";
				if (PGABrand.BRAND_HBOT == Settings.Brand)
				{
					VersionLbl.Text += "(HBOT) ";
				}
				if (PGABrand.BRAND_ADM == Settings.Brand)
				{
					VersionLbl.Text += "(ADM) ";
				}
			}
			else
			{
				VersionLbl.Text = "Aspida ";
			}

			// For example, release 9 and debug 2 on an HBOT brand sub unit gives "Sub Aspida (HBOT)
			// v9.2".
			VersionLbl.Text += "v" + Settings.ReleaseVersion.ToString() 
				+ "." + Settings.DebugVersion.ToString();


			// The same device-type test decides which options apply. Logging and audio options are
			// only offered on non-hospitality units, and the screen saver also needs release 9 or
			// higher, so release 8 hides it even on a sub unit.
			if (Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
			{
				groupBox4.Enabled = true;
				AudioAlarmsCheck.Visible = true;
				if (Settings.ReleaseVersion >= 9)
				{
					ScreenSaverCheckBox.Visible = true;
				}
				else
				{
					ScreenSaverCheckBox.Visible = false;
				}

			}
			else
			{
				groupBox4.Enabled = false;
				AudioAlarmsCheck.Visible = false;
				ScreenSaverCheckBox.Visible = false;
			}


			// Slots 1 and 2 of UserNames hold users #1 and #2. Checking the box raises its
			// CheckedChanged handler, which enables the textbox and the user #2 checkbox, so user
			// 1 is handled first. An empty name unchecks the box, whose handler clears the textbox.
			if (Settings.UserNames[1].Length != 0)
			{
				User1Checkbox.Checked = true;
				User1Textbox.Text = Settings.UserNames[1];
			}
			else
				User1Checkbox.Checked = false;
			if (Settings.UserNames[2].Length != 0)
			{
				User2Checkbox.Checked = true;
				User2Textbox.Text = Settings.UserNames[2];
			}
			else
				User2Checkbox.Checked = false;
			// The LogRate enum's integer value is used as the item position, so its order must
			// match the five items from "30 seconds" (0) to "30 minutes" (4). Setting the index
			// raises SelectedIndexChanged, which writes the same value back into settings.
			comboBox1.SelectedIndex = (int)Settings.LogRate;
		}

		private void UserCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			bool userChecked = ((CheckBox)sender).Checked;
		}

		/// <summary>
		/// Unchecking user #1 also unchecks and disables user #2, so a second user can only exist
		/// while the first is enabled.
		/// </summary>
		private void User1Checkbox_CheckedChanged(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;

			bool userChecked = ((CheckBox)sender).Checked;

			if (userChecked)
			{
				User2Checkbox.Enabled = true;
				User1Textbox.Enabled = true;
			}
			else
			{
				settings.UserNames[1] = String.Empty;
				User1Textbox.Clear();
				User1Textbox.Enabled = false;
				// If user #2 was checked, this raises User2Checkbox_CheckedChanged, which empties
				// slot 2 and its textbox before the checkbox is disabled.
				User2Checkbox.Checked = false;
				User2Checkbox.Enabled = false;
			}
		}

		private void User2Checkbox_CheckedChanged(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;

			bool userChecked = ((CheckBox)sender).Checked;

			if (userChecked)
			{
				User2Textbox.Enabled = true;
			}
			else
			{
				settings.UserNames[2] = String.Empty;
				User2Textbox.Clear();
				User2Textbox.Enabled = false;
			}
		}

		/// <summary>
		/// User #1's name is stored when focus leaves the textbox, unlike user #2's, which is
		/// stored on each TextChanged. Both textboxes cap input at 14 characters through MaxLength.
		/// </summary>
		private void User1Textbox_Leave(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;
			settings.UserNames[1] = ((TextBox)sender).Text;
		}

		private void User2Textbox_TextChanged(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;
			// This also fires when PopulateSettingsControls fills the box or the checkbox handler
			// clears it, writing the same or an empty name into slot 2.
			settings.UserNames[2] = ((TextBox)sender).Text;
		}

		private void UpdateDateAndTimeLabels(DateTime TheDateTime)
		{
			// Uses the current culture's short date and short time formats, joined by a space.
			DateLbl.Text = TheDateTime.ToShortDateString() + " " + TheDateTime.ToShortTimeString();
		}
		
		// Change datetime
		private void DoChangeDateTimeClick()
		{
			PGAPort thePort = PGAPort.GetInstance;
			DateTimeForm changeForm = new DateTimeForm();

			try
			{
				if (DialogResult.OK == changeForm.ShowDialog() )
				{
					// Write data to hardware
					PGACommsActions.WriteDateTime(thePort, changeForm.SelectedDateTime);

					// The time is read back so the label shows what the device now reports, while
					// the message box below shows the value chosen in the dialog.
					DateTime newTime = PGACommsActions.ReadDateTime(thePort);

					UpdateDateAndTimeLabels(newTime);

					MessageBox.Show("Device date and time set to:\n" 
						+ changeForm.SelectedDateTime.ToShortDateString() + " " 
						+ changeForm.SelectedDateTime.ToShortTimeString());
				}
			}
			catch(Exception ex)
			{
				string errorMessage = ex.Message;

				// Only one inner level is added. For example, outer "X" with inner "Y" shows
				// "X\nY".
				if(ex.InnerException != null)
				{
					errorMessage = errorMessage + "\n" + ex.InnerException.Message;
				}

				MessageBox.Show(errorMessage, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// A form shown with ShowDialog is not disposed when it closes, so it is disposed
				// here on every path.
				changeForm.Dispose();
			}
		}


		private void ChangeDateTimeButton_Click(object sender, EventArgs e)
		{
			DoChangeDateTimeClick();
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PGASettings settings = PGASettings.GetInstance;

			// The index maps back to LoggingRate by position, mirroring the cast in
			// PopulateSettingsControls.
			settings.LogRate = (LoggingRate)comboBox1.SelectedIndex;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only when disposing is true; the base call still runs in
			// both cases and disposes the child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox12 = new System.Windows.Forms.GroupBox();
			this.DateLbl = new System.Windows.Forms.Label();
			this.ChangeDateTimeButton = new System.Windows.Forms.Button();
			this.groupBox11 = new System.Windows.Forms.GroupBox();
			this.ManDownEnableCheckbox = new System.Windows.Forms.CheckBox();
			this.AudioAlarmsCheck = new System.Windows.Forms.CheckBox();
			this.AlarmMuteCheckBox = new System.Windows.Forms.CheckBox();
			this.AlarmLatchCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.VersionLbl = new System.Windows.Forms.Label();
			this.label55 = new System.Windows.Forms.Label();
			this.SerialNumLbl = new System.Windows.Forms.Label();
			this.label50 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.Username2Lbl = new System.Windows.Forms.Label();
			this.Username1Lbl = new System.Windows.Forms.Label();
			this.User2Textbox = new System.Windows.Forms.TextBox();
			this.User2Checkbox = new System.Windows.Forms.CheckBox();
			this.User1Textbox = new System.Windows.Forms.TextBox();
			this.User1Checkbox = new System.Windows.Forms.CheckBox();
			this.ScreenSaverCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox12.SuspendLayout();
			this.groupBox11.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox12
			// 
			this.groupBox12.Controls.Add(this.DateLbl);
			this.groupBox12.Controls.Add(this.ChangeDateTimeButton);
			this.groupBox12.Location = new System.Drawing.Point(360, 3);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.Size = new System.Drawing.Size(150, 78);
			this.groupBox12.TabIndex = 10;
			this.groupBox12.TabStop = false;
			this.groupBox12.Text = "Date And Time";
			// 
			// DateLbl
			// 
			this.DateLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DateLbl.Location = new System.Drawing.Point(8, 22);
			this.DateLbl.Name = "DateLbl";
			this.DateLbl.Size = new System.Drawing.Size(131, 13);
			this.DateLbl.TabIndex = 1;
			this.DateLbl.Text = "-";
			this.DateLbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ChangeDateTimeButton
			// 
			this.ChangeDateTimeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ChangeDateTimeButton.Location = new System.Drawing.Point(16, 47);
			this.ChangeDateTimeButton.Name = "ChangeDateTimeButton";
			this.ChangeDateTimeButton.Size = new System.Drawing.Size(116, 21);
			this.ChangeDateTimeButton.TabIndex = 0;
			this.ChangeDateTimeButton.Text = "Set Date And Time...";
			this.ChangeDateTimeButton.UseVisualStyleBackColor = true;
			this.ChangeDateTimeButton.Click += new System.EventHandler(this.ChangeDateTimeButton_Click);
			// 
			// groupBox11
			// 
			this.groupBox11.Controls.Add(this.ScreenSaverCheckBox);
			this.groupBox11.Controls.Add(this.ManDownEnableCheckbox);
			this.groupBox11.Controls.Add(this.AudioAlarmsCheck);
			this.groupBox11.Controls.Add(this.AlarmMuteCheckBox);
			this.groupBox11.Controls.Add(this.AlarmLatchCheckBox);
			this.groupBox11.Location = new System.Drawing.Point(6, 186);
			this.groupBox11.Name = "groupBox11";
			this.groupBox11.Size = new System.Drawing.Size(238, 124);
			this.groupBox11.TabIndex = 9;
			this.groupBox11.TabStop = false;
			this.groupBox11.Text = "Global Options";
			// 
			// ManDownEnableCheckbox
			// 
			this.ManDownEnableCheckbox.AutoSize = true;
			this.ManDownEnableCheckbox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ManDownEnableCheckbox.Location = new System.Drawing.Point(53, 61);
			this.ManDownEnableCheckbox.Name = "ManDownEnableCheckbox";
			this.ManDownEnableCheckbox.Size = new System.Drawing.Size(139, 17);
			this.ManDownEnableCheckbox.TabIndex = 0;
			this.ManDownEnableCheckbox.Text = "Enable man-down alarm";
			this.ManDownEnableCheckbox.UseVisualStyleBackColor = true;
			// 
			// AudioAlarmsCheck
			// 
			this.AudioAlarmsCheck.AutoSize = true;
			this.AudioAlarmsCheck.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AudioAlarmsCheck.Location = new System.Drawing.Point(53, 82);
			this.AudioAlarmsCheck.Name = "AudioAlarmsCheck";
			this.AudioAlarmsCheck.Size = new System.Drawing.Size(129, 17);
			this.AudioAlarmsCheck.TabIndex = 3;
			this.AudioAlarmsCheck.Text = "Enable audible alarms";
			this.AudioAlarmsCheck.UseVisualStyleBackColor = true;
			// 
			// AlarmMuteCheckBox
			// 
			this.AlarmMuteCheckBox.AutoSize = true;
			this.AlarmMuteCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AlarmMuteCheckBox.Location = new System.Drawing.Point(53, 40);
			this.AlarmMuteCheckBox.Name = "AlarmMuteCheckBox";
			this.AlarmMuteCheckBox.Size = new System.Drawing.Size(132, 17);
			this.AlarmMuteCheckBox.TabIndex = 3;
			this.AlarmMuteCheckBox.Text = "Enable mutable alarms";
			this.AlarmMuteCheckBox.UseVisualStyleBackColor = true;
			// 
			// AlarmLatchCheckBox
			// 
			this.AlarmLatchCheckBox.AutoSize = true;
			this.AlarmLatchCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AlarmLatchCheckBox.Location = new System.Drawing.Point(53, 19);
			this.AlarmLatchCheckBox.Name = "AlarmLatchCheckBox";
			this.AlarmLatchCheckBox.Size = new System.Drawing.Size(132, 17);
			this.AlarmLatchCheckBox.TabIndex = 2;
			this.AlarmLatchCheckBox.Text = "Enable latching alarms";
			this.AlarmLatchCheckBox.UseVisualStyleBackColor = true;
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.VersionLbl);
			this.groupBox8.Controls.Add(this.label55);
			this.groupBox8.Controls.Add(this.SerialNumLbl);
			this.groupBox8.Controls.Add(this.label50);
			this.groupBox8.Location = new System.Drawing.Point(3, 3);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(351, 78);
			this.groupBox8.TabIndex = 8;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Device Information";
			// 
			// VersionLbl
			// 
			this.VersionLbl.AutoSize = true;
			this.VersionLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.VersionLbl.Location = new System.Drawing.Point(99, 49);
			this.VersionLbl.Name = "VersionLbl";
			this.VersionLbl.Size = new System.Drawing.Size(10, 13);
			this.VersionLbl.TabIndex = 11;
			this.VersionLbl.Text = "-";
			// 
			// label55
			// 
			this.label55.AutoSize = true;
			this.label55.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label55.Location = new System.Drawing.Point(19, 49);
			this.label55.Name = "label55";
			this.label55.Size = new System.Drawing.Size(52, 13);
			this.label55.TabIndex = 10;
			this.label55.Text = "Firmware:";
			// 
			// SerialNumLbl
			// 
			this.SerialNumLbl.AutoSize = true;
			this.SerialNumLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SerialNumLbl.Location = new System.Drawing.Point(99, 26);
			this.SerialNumLbl.Name = "SerialNumLbl";
			this.SerialNumLbl.Size = new System.Drawing.Size(10, 13);
			this.SerialNumLbl.TabIndex = 9;
			this.SerialNumLbl.Text = "-";
			// 
			// label50
			// 
			this.label50.AutoSize = true;
			this.label50.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label50.Location = new System.Drawing.Point(19, 26);
			this.label50.Name = "label50";
			this.label50.Size = new System.Drawing.Size(74, 13);
			this.label50.TabIndex = 8;
			this.label50.Text = "Serial number:";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label1);
			this.groupBox4.Controls.Add(this.comboBox1);
			this.groupBox4.Location = new System.Drawing.Point(250, 186);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(260, 124);
			this.groupBox4.TabIndex = 7;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Logging Options";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(30, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Logging Period";
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Items.AddRange(new object[] {
            "30 seconds",
            "1 minute",
            "5 minutes",
            "15 minutes",
            "30 minutes"});
			this.comboBox1.Location = new System.Drawing.Point(128, 19);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(121, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.Username2Lbl);
			this.groupBox3.Controls.Add(this.Username1Lbl);
			this.groupBox3.Controls.Add(this.User2Textbox);
			this.groupBox3.Controls.Add(this.User2Checkbox);
			this.groupBox3.Controls.Add(this.User1Textbox);
			this.groupBox3.Controls.Add(this.User1Checkbox);
			this.groupBox3.Location = new System.Drawing.Point(6, 87);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(504, 93);
			this.groupBox3.TabIndex = 6;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "User Registration";
			// 
			// Username2Lbl
			// 
			this.Username2Lbl.AutoSize = true;
			this.Username2Lbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Username2Lbl.Location = new System.Drawing.Point(252, 54);
			this.Username2Lbl.Name = "Username2Lbl";
			this.Username2Lbl.Size = new System.Drawing.Size(61, 13);
			this.Username2Lbl.TabIndex = 6;
			this.Username2Lbl.Text = "Username :";
			// 
			// Username1Lbl
			// 
			this.Username1Lbl.AutoSize = true;
			this.Username1Lbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Username1Lbl.Location = new System.Drawing.Point(11, 55);
			this.Username1Lbl.Name = "Username1Lbl";
			this.Username1Lbl.Size = new System.Drawing.Size(61, 13);
			this.Username1Lbl.TabIndex = 5;
			this.Username1Lbl.Text = "Username :";
			// 
			// User2Textbox
			// 
			this.User2Textbox.Enabled = false;
			this.User2Textbox.Location = new System.Drawing.Point(319, 52);
			this.User2Textbox.MaxLength = 14;
			this.User2Textbox.Name = "User2Textbox";
			this.User2Textbox.Size = new System.Drawing.Size(159, 20);
			this.User2Textbox.TabIndex = 4;
			this.User2Textbox.TextChanged += new System.EventHandler(this.User2Textbox_TextChanged);
			// 
			// User2Checkbox
			// 
			this.User2Checkbox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.User2Checkbox.Enabled = false;
			this.User2Checkbox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.User2Checkbox.ImageIndex = 0;
			this.User2Checkbox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.User2Checkbox.Location = new System.Drawing.Point(255, 19);
			this.User2Checkbox.Name = "User2Checkbox";
			this.User2Checkbox.Size = new System.Drawing.Size(125, 32);
			this.User2Checkbox.TabIndex = 3;
			this.User2Checkbox.Text = "Enable User #2";
			this.User2Checkbox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.User2Checkbox.UseVisualStyleBackColor = true;
			this.User2Checkbox.CheckedChanged += new System.EventHandler(this.User2Checkbox_CheckedChanged);
			// 
			// User1Textbox
			// 
			this.User1Textbox.Enabled = false;
			this.User1Textbox.Location = new System.Drawing.Point(78, 52);
			this.User1Textbox.MaxLength = 14;
			this.User1Textbox.Name = "User1Textbox";
			this.User1Textbox.Size = new System.Drawing.Size(150, 20);
			this.User1Textbox.TabIndex = 2;
			this.User1Textbox.Leave += new System.EventHandler(this.User1Textbox_Leave);
			// 
			// User1Checkbox
			// 
			this.User1Checkbox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.User1Checkbox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.User1Checkbox.ImageIndex = 0;
			this.User1Checkbox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.User1Checkbox.Location = new System.Drawing.Point(14, 19);
			this.User1Checkbox.Name = "User1Checkbox";
			this.User1Checkbox.Size = new System.Drawing.Size(125, 32);
			this.User1Checkbox.TabIndex = 1;
			this.User1Checkbox.Text = "Enable User #1";
			this.User1Checkbox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.User1Checkbox.UseVisualStyleBackColor = true;
			this.User1Checkbox.CheckedChanged += new System.EventHandler(this.User1Checkbox_CheckedChanged);
			// 
			// ScreenSaverCheckBox
			// 
			this.ScreenSaverCheckBox.AutoSize = true;
			this.ScreenSaverCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ScreenSaverCheckBox.Location = new System.Drawing.Point(53, 103);
			this.ScreenSaverCheckBox.Name = "ScreenSaverCheckBox";
			this.ScreenSaverCheckBox.Size = new System.Drawing.Size(123, 17);
			this.ScreenSaverCheckBox.TabIndex = 4;
			this.ScreenSaverCheckBox.Text = "Enable screen-saver";
			this.ScreenSaverCheckBox.UseVisualStyleBackColor = true;
			// 
			// DeviceSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox12);
			this.Controls.Add(this.groupBox11);
			this.Controls.Add(this.groupBox8);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Name = "DeviceSettingsControl";
			this.Size = new System.Drawing.Size(520, 331);
			this.Load += new System.EventHandler(this.DeviceSettingsControl_Load);
			this.groupBox12.ResumeLayout(false);
			this.groupBox11.ResumeLayout(false);
			this.groupBox11.PerformLayout();
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
