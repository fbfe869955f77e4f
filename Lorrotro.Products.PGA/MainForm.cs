/*
 * The main window reads, writes, updates and downloads through one PGAPort. Reading finds and
 * connects to a unit, on load or from the menu, and the other actions then work on that connection
 * and the settings read. Long jobs, the bootloader and flash dumps, run while WaitForWorker polls
 * them from the UI thread and drives the status bar's progress. Each action catches its own errors
 * and shows them in a message box. Write and firmware update re-read the unit afterwards so the
 * tabs match it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// The program's main window: the unit's settings on two tabs, read from and written to the
    /// first PGA unit found, its firmware update, its data log download and its diagnostics report.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Taken from PGAPort.GetInstance; every device action on this form uses it.
        /// </summary>
        private PGAPort _Port = PGAPort.GetInstance;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            ReadFromDevice();
        }

        /// <summary>
        /// Connects to the first PGA unit in the device list, reads all its settings and
        /// refreshes both tabs.
        /// </summary>
        internal void ReadFromDevice()
        {
            try
            {
                PGADeviceManager Manager = PGADeviceManager.GetInstance();
                Manager.RefreshDeviceList();
                // Only the first entry whose IsPGADevice is true is used, even if more units are
                // plugged in.
                PGADeviceID Unit = Manager.AvailablePGADeviceList.Find(Device => Device.IsPGADevice);
                if (Unit == null)
                    throw new ApplicationException("No PGA unit found. Check the unit is plugged in.");

                // Disconnecting first lets a repeat read reconnect, possibly to a different first
                // unit.
                _Port.Disconnect();
                _Port.Connect(Unit);
                PGACommsActions.ReadAllDeviceSettings(_Port);

                // Each control on each tab is cast to AspidaControl, so any other control type on
                // a tab throws here and is shown as an error.
                foreach (AspidaTab Tab in MainTabs.TabPages)
                    foreach (AspidaControl Page in Tab.Controls)
                        Page.UpdateControl();
                // Set only when the whole read succeeded; on failure the status keeps its old
                // text.
                StatusLabel.Text = "Connected to " + Unit.FTDISerialNumber;
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void WriteToDevice()
        {
            try
            {
                PGACommsActions.WriteAllDeviceSettings(_Port, PGASettings.GetInstance);
                // The save step runs only if every write succeeded, since a throw skips it.
                PGACommsActions.SaveAllSettings(_Port);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            // Runs after success or failure, so the tabs show what the unit holds.
            ReadFromDevice();
        }

        /// <summary>
        /// Writes the firmware in an upgrade file to the unit through its bootloader, unless the
        /// unit's firmware is older than the file needs.
        /// </summary>
        internal void UpdateFirmware(string FilePath)
        {
            try
            {
                PSAFileData Upgrade = PSAFileManager.GetUpgradeDataFromPSAFile(FilePath);
                PGASettings Settings = PGASettings.GetInstance;

                // Compares the version held in PGASettings with the file's minimum. If the unit is
                // too old, the method returns before the re-read at the end.
                if (!PGASettings.IsFirmwareNewEnough(Settings.ReleaseVersion, Settings.DebugVersion,
                        (byte)Upgrade.MinVersionMajor, (byte)Upgrade.MinVersionMinor))
                {
                    MessageBox.Show("This update needs firmware v" + Upgrade.MinVersionMajor + "." + Upgrade.MinVersionMinor
                        + " or later on the unit, which has v" + Settings.ReleaseVersion + "." + Settings.DebugVersion + ".",
                        "Firmware update", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The file's hex text becomes ASCII bytes in a memory stream that the bootloader
                // reads.
                BootloadManager Bootloader = new BootloadManager(_Port, new MemoryStream(Encoding.ASCII.GetBytes(Upgrade.HexData)));
                Bootloader.EraseAllFlash = Upgrade.IsFullFlashErase;
                Bootloader.StartBootload();

                // Blocks here until the bootloader reports Complete or Failed.
                WaitForWorker(delegate { return Bootloader.Complete || Bootloader.Failed; },
                    delegate { return Bootloader.Progress; }, delegate { return Bootloader.Status; });

                if (Bootloader.Failed)
                    MessageBox.Show("The firmware update failed.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            // Reached after success, a failed update or an exception, but not after the version
            // warning.
            ReadFromDevice();
        }

        /// <summary>
        /// Writes the unit's data log to a CSV file, one row per record.
        /// </summary>
        internal void DownloadDataLog(string FilePath)
        {
            try
            {
                FlashDumpManager Dump = new FlashDumpManager();
                Dump.DumpFilePath = FilePath;
                Dump.OutputType = FlashDumpOutputType.CSV_DATALOG_FILE;
                Dump.DeviceSettings = PGASettings.GetInstance;
                // The log format version and header are read before the dump; the header gives the
                // flash block to read.
                Dump.LogFormatVersion = PGACommsActions.ReadDataLogFormatVersion(_Port);
                DumpLog(Dump, PGACommsActions.ReadDataLogHeader(_Port), "Downloading the data log");
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Writes a diagnostics report of the unit's settings and its fault log to a text file.
        /// </summary>
        internal void SaveDiagnosticsReport(string FilePath)
        {
            try
            {
                FlashDumpManager Dump = new FlashDumpManager();
                Dump.OutputType = FlashDumpOutputType.BYTE_LIST;
                Dump.Readmechanic = FlashReadMechanic.DUMP;
                DumpLog(Dump, PGACommsActions.ReadFaultLogHeader(_Port), "Reading the fault log");

                // Reached only if the dump did not fail, because DumpLog throws on failure. The
                // report takes the program's version, the current settings, and the fault records
                // parsed from the dumped bytes.
                PGADiagnosticsLog.WriteLogToFile(FilePath, Application.ProductVersion, PGASettings.GetInstance,
                    PGAFaultLogParser.GetFaultLogFromByteList(Dump.DataByteList));
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Reads a log's block of the external flash, from its oldest record to its newest, and
        /// throws the dump's error message if it fails.
        /// </summary>
        private void DumpLog(FlashDumpManager Dump, PGALogHeader Header, string Status)
        {
            Dump.Port = _Port;
            Dump.Location = PGAFlashReadMemoryLocation.EXTERNAL_FLASH;
            Dump.LowerAddressBound = Header.LogBlockBegin;
            Dump.UpperAddressBound = Header.LogBlockEnd;
            // A wrapped log is read from NewLogAddress, otherwise from the block's start; either
            // way it ends just before NewLogAddress. For example, a block from 0x1000 to 0x1FFF
            // with NewLogAddress 0x1400 reads 0x1000 to 0x13FF when the log is not wrapped.
            Dump.StartAddress = Header.LogIsWrapped ? Header.NewLogAddress : Header.LogBlockBegin;
            Dump.EndAddress = Header.NewLogAddress - 1;
            Dump.StartDump();

            WaitForWorker(delegate { return Dump.DumpComplete || Dump.DumpFailed; },
                delegate { return Dump.Progress; }, delegate { return Status; });
            // The thrown message reaches the calling action's ShowError.
            if (Dump.DumpFailed)
                throw new ApplicationException(Dump.ErrorMessage);
        }

        /// <summary>
        /// Shows a worker's status and progress in the status bar until it has finished, then
        /// the status bar's text from before.
        /// </summary>
        private void WaitForWorker(Func<bool> Finished, Func<int> Progress, Func<string> Status)
        {
            // Saved so the status bar can go back to it once the job ends.
            string IdleStatus = StatusLabel.Text;
            UpdateProgressBar.Visible = true;
            while (!Finished())
            {
                StatusLabel.Text = Status();
                // Clamped to the bar's 0 to 100 range: 130 shows as 100, and -5 as 0.
                UpdateProgressBar.Value = Math.Max(0, Math.Min(100, Progress()));
                // The loop runs on the UI thread, so DoEvents keeps the window painting and
                // handling input, menu clicks included, between polls.
                Application.DoEvents();
                // Polls about 20 times a second.
                Thread.Sleep(50);
            }
            UpdateProgressBar.Visible = false;
            StatusLabel.Text = IdleStatus;
        }

        private void ShowError(Exception ex)
        {
            string ErrorMessage = ex.Message;

            // Only one level of inner exception is added.
            if (ex.InnerException != null)
                ErrorMessage += "\n" + ex.InnerException.Message;

            MessageBox.Show(ErrorMessage, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ReadMenuItem_Click(object sender, EventArgs e)
        {
            ReadFromDevice();
        }

        private void WriteMenuItem_Click(object sender, EventArgs e)
        {
            WriteToDevice();
        }

        private void UpdateFirmwareMenuItem_Click(object sender, EventArgs e)
        {
            // Firmware update uses an open dialog, while the two downloads use save dialogs.
            RunOnChosenFile(new OpenFileDialog(), "Upgrade files (*.psa)|*.psa", UpdateFirmware);
        }

        private void DownloadDataLogMenuItem_Click(object sender, EventArgs e)
        {
            RunOnChosenFile(new SaveFileDialog(), "Data logs (*.csv)|*.csv", DownloadDataLog);
        }

        private void SaveDiagnosticsReportMenuItem_Click(object sender, EventArgs e)
        {
            RunOnChosenFile(new SaveFileDialog(), "Diagnostics reports (*.txt)|*.txt", SaveDiagnosticsReport);
        }

        /// <summary>
        /// Asks for a file with the dialog and, unless the user cancels, runs the job on it.
        /// </summary>
        private void RunOnChosenFile(FileDialog Dialog, string Filter, Action<string> Job)
        {
            // The dialog is disposed after the job has run, whether the job succeeds or throws.
            using (Dialog)
            {
                Dialog.Filter = Filter;
                // Any result but OK, such as Cancel, runs nothing.
                if (DialogResult.OK == Dialog.ShowDialog())
                    Job(Dialog.FileName);
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.DeviceMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ReadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WriteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UpdateFirmwareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DownloadDataLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveDiagnosticsReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainTabs = new System.Windows.Forms.TabControl();
            this.DeviceTab = new AspidaTab();
            this.SensorTab = new AspidaTab();
            this.DeviceSettings = new DeviceSettingsControl();
            this.SensorSettings = new SensorSettingsControl();
            this.MainStatus = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.UpdateProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.MainMenu.SuspendLayout();
            this.MainTabs.SuspendLayout();
            this.MainStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.DeviceMenu });
            this.MainMenu.Name = "MainMenu";
            // 
            // DeviceMenu
            // 
            this.DeviceMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ReadMenuItem,
            this.WriteMenuItem,
            this.UpdateFirmwareMenuItem,
            this.DownloadDataLogMenuItem,
            this.SaveDiagnosticsReportMenuItem});
            this.DeviceMenu.Name = "DeviceMenu";
            this.DeviceMenu.Text = "&Device";
            // 
            // ReadMenuItem
            // 
            this.ReadMenuItem.Name = "ReadMenuItem";
            this.ReadMenuItem.Text = "Read from device";
            this.ReadMenuItem.Click += new System.EventHandler(this.ReadMenuItem_Click);
            // 
            // WriteMenuItem
            // 
            this.WriteMenuItem.Name = "WriteMenuItem";
            this.WriteMenuItem.Text = "Write to device";
            this.WriteMenuItem.Click += new System.EventHandler(this.WriteMenuItem_Click);
            // 
            // UpdateFirmwareMenuItem
            // 
            this.UpdateFirmwareMenuItem.Name = "UpdateFirmwareMenuItem";
            this.UpdateFirmwareMenuItem.Text = "Update firmware...";
            this.UpdateFirmwareMenuItem.Click += new System.EventHandler(this.UpdateFirmwareMenuItem_Click);
            // 
            // DownloadDataLogMenuItem
            // 
            this.DownloadDataLogMenuItem.Name = "DownloadDataLogMenuItem";
            this.DownloadDataLogMenuItem.Text = "Download data log...";
            this.DownloadDataLogMenuItem.Click += new System.EventHandler(this.DownloadDataLogMenuItem_Click);
            // 
            // SaveDiagnosticsReportMenuItem
            // 
            this.SaveDiagnosticsReportMenuItem.Name = "SaveDiagnosticsReportMenuItem";
            this.SaveDiagnosticsReportMenuItem.Text = "Save diagnostics report...";
            this.SaveDiagnosticsReportMenuItem.Click += new System.EventHandler(this.SaveDiagnosticsReportMenuItem_Click);
            // 
            // MainTabs
            // 
            this.MainTabs.Controls.Add(this.DeviceTab);
            this.MainTabs.Controls.Add(this.SensorTab);
            this.MainTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabs.Name = "MainTabs";
            // 
            // DeviceTab
            // 
            this.DeviceTab.Controls.Add(this.DeviceSettings);
            this.DeviceTab.Name = "DeviceTab";
            this.DeviceTab.Text = "Device settings";
            // 
            // SensorTab
            // 
            this.SensorTab.Controls.Add(this.SensorSettings);
            this.SensorTab.Name = "SensorTab";
            this.SensorTab.Text = "Sensor settings";
            // 
            // DeviceSettings
            // 
            this.DeviceSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeviceSettings.Name = "DeviceSettings";
            // 
            // SensorSettings
            // 
            this.SensorSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SensorSettings.Name = "SensorSettings";
            // 
            // MainStatus
            // 
            this.MainStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel,
            this.UpdateProgressBar});
            this.MainStatus.Name = "MainStatus";
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Text = "Not connected";
            // 
            // UpdateProgressBar
            // 
            this.UpdateProgressBar.Name = "UpdateProgressBar";
            this.UpdateProgressBar.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 520);
            this.Controls.Add(this.MainTabs);
            this.Controls.Add(this.MainStatus);
            this.Controls.Add(this.MainMenu);
            this.MainMenuStrip = this.MainMenu;
            this.Name = "MainForm";
            this.Text = "PGA";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.MainTabs.ResumeLayout(false);
            this.MainStatus.ResumeLayout(false);
            this.MainStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem DeviceMenu;
        private System.Windows.Forms.ToolStripMenuItem ReadMenuItem;
        private System.Windows.Forms.ToolStripMenuItem WriteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UpdateFirmwareMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DownloadDataLogMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveDiagnosticsReportMenuItem;
        private System.Windows.Forms.TabControl MainTabs;
        private AspidaTab DeviceTab;
        private AspidaTab SensorTab;
        private DeviceSettingsControl DeviceSettings;
        private SensorSettingsControl SensorSettings;
        private System.Windows.Forms.StatusStrip MainStatus;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        private System.Windows.Forms.ToolStripProgressBar UpdateProgressBar;

        #endregion
    }
}
