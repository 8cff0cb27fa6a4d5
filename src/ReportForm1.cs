/*
 * Dialog that returns a report's start and end as two DateTime values, each joined from a date
 * picker and a separate time picker, and disables OK while the end is before the start.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for the start and end of the report, each as a date and a time of day.
   /// </summary>
   public class ReportForm1: Form {
      private Label label1;
      private Label label2;
      private DateTimePicker dateFrom;
      private DateTimePicker timeFrom;
      private DateTimePicker dateTo;
      private DateTimePicker timeTo;
      private Button button1;
      private System.ComponentModel.IContainer components = null;

      public ReportForm1(string title) {
         InitializeComponent();
         Text = title;
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public DateTime From {
         // Takes the day from dateFrom and the time of day from timeFrom, so day D and 07:45 give
         // D at 07:45; the time picker's own date is ignored.
         get { return dateFrom.Value.Date + timeFrom.Value.TimeOfDay; }
      }
      public DateTime To {
         get { return dateTo.Value.Date + timeTo.Value.TimeOfDay; }
      }

      private void Value_Changed(object sender, EventArgs e) {
         // Runs on every change of the four pickers; with both dates on the same day, the 00:00
         // and 23:59 defaults start valid.
         button1.Enabled = To >= From;
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent() {
          label1 = new System.Windows.Forms.Label();
          label2 = new System.Windows.Forms.Label();
          dateFrom = new System.Windows.Forms.DateTimePicker();
          timeFrom = new System.Windows.Forms.DateTimePicker();
          dateTo = new System.Windows.Forms.DateTimePicker();
          timeTo = new System.Windows.Forms.DateTimePicker();
          button1 = new System.Windows.Forms.Button();
          this.SuspendLayout();
          // 
          // label1
          // 
          label1.AutoSize = true;
          label1.Location = new System.Drawing.Point(12, 16);
          label1.Name = "label1";
          label1.Size = new System.Drawing.Size(26, 13);
          label1.TabIndex = 0;
          label1.Text = "Από";
          // 
          // dateFrom
          // 
          dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
          dateFrom.Location = new System.Drawing.Point(50, 12);
          dateFrom.Name = "dateFrom";
          dateFrom.Size = new System.Drawing.Size(100, 20);
          dateFrom.TabIndex = 1;
          dateFrom.ValueChanged += new System.EventHandler(this.Value_Changed);
          // 
          // timeFrom
          // 
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeFrom.Location = new System.Drawing.Point(160, 12);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new System.Drawing.Size(53, 20);
          timeFrom.TabIndex = 2;
          timeFrom.Value = new System.DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new System.EventHandler(this.Value_Changed);
          // 
          // label2
          // 
          label2.AutoSize = true;
          label2.Location = new System.Drawing.Point(12, 46);
          label2.Name = "label2";
          label2.Size = new System.Drawing.Size(29, 13);
          label2.TabIndex = 3;
          label2.Text = "Έως";
          // 
          // dateTo
          // 
          dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
          dateTo.Location = new System.Drawing.Point(50, 42);
          dateTo.Name = "dateTo";
          dateTo.Size = new System.Drawing.Size(100, 20);
          dateTo.TabIndex = 4;
          dateTo.ValueChanged += new System.EventHandler(this.Value_Changed);
          // 
          // timeTo
          // 
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeTo.Location = new System.Drawing.Point(160, 42);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new System.Drawing.Size(53, 20);
          timeTo.TabIndex = 5;
          timeTo.Value = new System.DateTime(2013, 1, 14, 23, 59, 0, 0);
          timeTo.ValueChanged += new System.EventHandler(this.Value_Changed);
          // 
          // button1
          // 
          button1.DialogResult = System.Windows.Forms.DialogResult.OK;
          button1.Location = new System.Drawing.Point(167, 76);
          button1.Name = "button1";
          button1.Size = new System.Drawing.Size(46, 29);
          button1.TabIndex = 6;
          button1.Text = "ΟΚ";
          button1.UseVisualStyleBackColor = true;
          // 
          // ReportForm1
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(225, 117);
          this.Controls.Add(label1);
          this.Controls.Add(dateFrom);
          this.Controls.Add(timeFrom);
          this.Controls.Add(label2);
          this.Controls.Add(dateTo);
          this.Controls.Add(timeTo);
          this.Controls.Add(button1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "ReportForm1";
          this.Text = "ReportForm1";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
