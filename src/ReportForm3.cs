/*
 * Dialog for a report over one day: it lists the rooms of the given parameter objects for multiple
 * choice and offers a date and a start and end time. OK starts disabled and is re-evaluated
 * whenever the area selection or either time changes.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for a day, a time range within it and the areas of the hourly report.
   /// </summary>
   public class ReportForm3: Form {
      private Label label1;
      private ListBox Areas;
      private Label label2;
      private DateTimePicker date;
      private Label label3;
      private DateTimePicker timeFrom;
      private Label label4;
      private DateTimePicker timeTo;
      private Button button1;
      private System.ComponentModel.IContainer components = null;

      public ReportForm3(string title, WebIOParams[] wprm) {
         InitializeComponent();
         Text = title;
         // Rooms are added in array order, so each index in SelectedAreas is the position of that
         // room's WebIOParams in wprm.
         foreach (WebIOParams prm in wprm)
            Areas.Items.Add(prm.RoomName);
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public DateTime Date {
         get { return date.Value.Date; }
      }
      public DateTime From {
         // Returns the whole picker value, whose date part is not the chosen day; only its time of
         // day is meaningful, with the day held in Date.
         get { return timeFrom.Value; }
      }
      public DateTime To {
         get { return timeTo.Value; }
      }
      public ListBox.SelectedIndexCollection SelectedAreas {
         get { return Areas.SelectedIndices; }
      }

      /// <summary>
      /// OK needs at least one area and an end time not before the start time.
      /// </summary>
      private void OKButtonState(object sender, EventArgs e) {
         button1.Enabled = Areas.SelectedIndices.Count > 0 && To.TimeOfDay >= From.TimeOfDay;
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
          Areas = new System.Windows.Forms.ListBox();
          label2 = new System.Windows.Forms.Label();
          date = new System.Windows.Forms.DateTimePicker();
          label3 = new System.Windows.Forms.Label();
          timeFrom = new System.Windows.Forms.DateTimePicker();
          label4 = new System.Windows.Forms.Label();
          timeTo = new System.Windows.Forms.DateTimePicker();
          button1 = new System.Windows.Forms.Button();
          this.SuspendLayout();
          // 
          // label1
          // 
          label1.AutoSize = true;
          label1.Location = new System.Drawing.Point(3, 9);
          label1.Name = "label1";
          label1.Size = new System.Drawing.Size(161, 13);
          label1.TabIndex = 9;
          label1.Text = "Χώροι (επιλέξτε όσους θέλετε)";
          // 
          // Areas
          // 
          Areas.FormattingEnabled = true;
          Areas.Location = new System.Drawing.Point(6, 25);
          Areas.Name = "Areas";
          Areas.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
          Areas.Size = new System.Drawing.Size(280, 121);
          Areas.TabIndex = 0;
          Areas.SelectedIndexChanged += new System.EventHandler(this.OKButtonState);
          // 
          // label2
          // 
          label2.AutoSize = true;
          label2.Location = new System.Drawing.Point(3, 158);
          label2.Name = "label2";
          label2.Size = new System.Drawing.Size(66, 13);
          label2.TabIndex = 10;
          label2.Text = "Ημερομηνία";
          // 
          // date
          // 
          date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
          date.Location = new System.Drawing.Point(80, 154);
          date.Name = "date";
          date.Size = new System.Drawing.Size(100, 20);
          date.TabIndex = 1;
          // 
          // label3
          // 
          label3.AutoSize = true;
          label3.Location = new System.Drawing.Point(3, 188);
          label3.Name = "label3";
          label3.Size = new System.Drawing.Size(26, 13);
          label3.TabIndex = 11;
          label3.Text = "Από";
          // 
          // timeFrom
          // 
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeFrom.Location = new System.Drawing.Point(35, 184);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new System.Drawing.Size(53, 20);
          timeFrom.TabIndex = 2;
          timeFrom.Value = new System.DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new System.EventHandler(this.OKButtonState);
          // 
          // label4
          // 
          label4.AutoSize = true;
          label4.Location = new System.Drawing.Point(107, 188);
          label4.Name = "label4";
          label4.Size = new System.Drawing.Size(29, 13);
          label4.TabIndex = 12;
          label4.Text = "Έως";
          // 
          // timeTo
          // 
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeTo.Location = new System.Drawing.Point(142, 184);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new System.Drawing.Size(53, 20);
          timeTo.TabIndex = 3;
          timeTo.Value = new System.DateTime(2013, 1, 14, 23, 59, 0, 0);
          timeTo.ValueChanged += new System.EventHandler(this.OKButtonState);
          // 
          // button1
          // 
          button1.DialogResult = System.Windows.Forms.DialogResult.OK;
          button1.Enabled = false;
          button1.Location = new System.Drawing.Point(240, 214);
          button1.Name = "button1";
          button1.Size = new System.Drawing.Size(46, 29);
          button1.TabIndex = 4;
          button1.Text = "ΟΚ";
          button1.UseVisualStyleBackColor = true;
          // 
          // ReportForm3
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(293, 255);
          this.Controls.Add(label1);
          this.Controls.Add(Areas);
          this.Controls.Add(label2);
          this.Controls.Add(date);
          this.Controls.Add(label3);
          this.Controls.Add(timeFrom);
          this.Controls.Add(label4);
          this.Controls.Add(timeTo);
          this.Controls.Add(button1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "ReportForm3";
          this.Text = "ReportForm3";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
