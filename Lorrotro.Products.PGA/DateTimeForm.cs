/*
 * A small dialog for picking a date and a time, both starting at the current moment.
 */
using System;
using System.Windows.Forms;

namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// Asks for a date and a time; SelectedDateTime holds the two together.
    /// </summary>
    public class DateTimeForm : Form
    {
        public DateTimeForm()
        {
            InitializeComponent();
            DatePicker.Value = DateTime.Now;
            TimePicker.Value = DatePicker.Value;
        }

        public DateTime SelectedDateTime
        {
            // Takes only the date part of one picker and only the time of day of the other, so the
            // date picker's time and the time picker's date are ignored.
            get { return DatePicker.Value.Date + TimePicker.Value.TimeOfDay; }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.DatePicker = new System.Windows.Forms.DateTimePicker();
            this.TimePicker = new System.Windows.Forms.DateTimePicker();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelDateTimeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // DatePicker
            // 
            this.DatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DatePicker.Location = new System.Drawing.Point(12, 12);
            this.DatePicker.Name = "DatePicker";
            this.DatePicker.Size = new System.Drawing.Size(110, 20);
            this.DatePicker.TabIndex = 0;
            // 
            // TimePicker
            // 
            this.TimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.TimePicker.Location = new System.Drawing.Point(132, 12);
            this.TimePicker.Name = "TimePicker";
            this.TimePicker.ShowUpDown = true;
            this.TimePicker.Size = new System.Drawing.Size(100, 20);
            this.TimePicker.TabIndex = 1;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(76, 46);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "OK";
            // 
            // CancelDateTimeButton
            // 
            this.CancelDateTimeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelDateTimeButton.Location = new System.Drawing.Point(157, 46);
            this.CancelDateTimeButton.Name = "CancelDateTimeButton";
            this.CancelDateTimeButton.Size = new System.Drawing.Size(75, 23);
            this.CancelDateTimeButton.TabIndex = 3;
            this.CancelDateTimeButton.Text = "Cancel";
            // 
            // DateTimeForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelDateTimeButton;
            this.ClientSize = new System.Drawing.Size(244, 81);
            this.Controls.Add(this.DatePicker);
            this.Controls.Add(this.TimePicker);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelDateTimeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateTimeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set date and time";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DateTimePicker DatePicker;
        private System.Windows.Forms.DateTimePicker TimePicker;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelDateTimeButton;

        #endregion
    }
}
