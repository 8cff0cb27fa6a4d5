/*
 * Dialog that collects a month and year, a weekday, a holidays checkbox that starts checked, a
 * time range and a set of rooms for a report. The constructor fills the room and year lists and
 * preselects every combo. OK is enabled only while at least one room is chosen and the end time is
 * not before the start.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for a month, one weekday of it, a time range and the areas of the hourly report.
   /// </summary>
   public class ReportForm5: Form {
      private Label label1;
      private ListBox Areas;
      private Label label2;
      private ComboBox MonthCombo;
      private Label label5;
      private ComboBox YearCombo;
      private Label label6;
      private ComboBox DayCombo;
      private CheckBox Holidays;
      private Label label3;
      private DateTimePicker timeFrom;
      private Label label4;
      private DateTimePicker timeTo;
      private Button button1;
      private System.ComponentModel.IContainer components = null;

      public ReportForm5(string title, WebIOParams[] wprm) {
         InitializeComponent();
         Text = title;
         foreach (WebIOParams prm in wprm)
            Areas.Items.Add(prm.RoomName);
         // The ten years before and after the current one, as in ReportForm4.
         for (int i = DateTime.Today.Year - 10; i <= DateTime.Today.Year + 10; i++)
            YearCombo.Items.Add(i);
         // Preselecting every combo keeps Month, Year and SelectedDayOfWeek from reading an empty
         // choice; with no year selected, Year would have no number to parse. SelectedItem finds
         // the current year because the boxed int equals the added one.
         MonthCombo.SelectedIndex = 0;
         YearCombo.SelectedItem = DateTime.Today.Year;
         DayCombo.SelectedIndex = 0;
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public int Month {
         // Index 0, the first month, gives 1, so the result runs from 1 to 12.
         get { return MonthCombo.SelectedIndex + 1; }
      }
      public string MonthAsString {
         get { return MonthCombo.Text; }
      }
      public int Year {
         get { return int.Parse(YearCombo.Text); }
      }
      public TimeSpan From {
         get { return timeFrom.Value.TimeOfDay; }
      }
      public TimeSpan To {
         get { return timeTo.Value.TimeOfDay; }
      }
      /// <summary>
      /// The combo lists Monday first, so index 6 (Sunday) wraps to DayOfWeek 0.
      /// </summary>
      public DayOfWeek SelectedDayOfWeek {
         // Index 0, Monday, gives (0 + 1) % 7 = 1, which is DayOfWeek.Monday.
         get { return (DayOfWeek)((DayCombo.SelectedIndex + 1) % 7); }
      }
      public string SelectedDay {
         get { return DayCombo.Text; }
      }
      public bool HolidaysAllowed {
         get { return Holidays.Checked; }
      }
      public ListBox.SelectedIndexCollection SelectedAreas {
         get { return Areas.SelectedIndices; }
      }

      private void OKButtonState(object sender, EventArgs e) {
         // Only the area list and the two time pickers call this; the combos and the checkbox do
         // not affect OK.
         button1.Enabled = Areas.SelectedIndices.Count > 0 && To >= From;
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
          MonthCombo = new System.Windows.Forms.ComboBox();
          label5 = new System.Windows.Forms.Label();
          YearCombo = new System.Windows.Forms.ComboBox();
          label6 = new System.Windows.Forms.Label();
          DayCombo = new System.Windows.Forms.ComboBox();
          Holidays = new System.Windows.Forms.CheckBox();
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
          label2.Location = new System.Drawing.Point(3, 152);
          label2.Name = "label2";
          label2.Size = new System.Drawing.Size(40, 13);
          label2.TabIndex = 10;
          label2.Text = "Μήνας";
          // 
          // MonthCombo
          // 
          MonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          MonthCombo.FormattingEnabled = true;
          MonthCombo.Items.AddRange(new object[] {
            "Ιανουάριος",
            "Φεβρουάριος",
            "Μάρτιος",
            "Απρίλιος",
            "Μάιος",
            "Ιούνιος",
            "Ιούλιος",
            "Αύγουστος",
            "Σεπτέμβριος",
            "Οκτώβριος",
            "Νοέμβριος",
            "Δεκέμβριος"});
          MonthCombo.Location = new System.Drawing.Point(6, 168);
          MonthCombo.Name = "MonthCombo";
          MonthCombo.Size = new System.Drawing.Size(120, 21);
          MonthCombo.TabIndex = 1;
          // 
          // label5
          // 
          label5.AutoSize = true;
          label5.Location = new System.Drawing.Point(140, 152);
          label5.Name = "label5";
          label5.Size = new System.Drawing.Size(33, 13);
          label5.TabIndex = 11;
          label5.Text = "Έτος";
          // 
          // YearCombo
          // 
          YearCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          YearCombo.FormattingEnabled = true;
          YearCombo.Location = new System.Drawing.Point(143, 168);
          YearCombo.Name = "YearCombo";
          YearCombo.Size = new System.Drawing.Size(74, 21);
          YearCombo.TabIndex = 2;
          // 
          // label6
          // 
          label6.AutoSize = true;
          label6.Location = new System.Drawing.Point(3, 196);
          label6.Name = "label6";
          label6.Size = new System.Drawing.Size(38, 13);
          label6.TabIndex = 12;
          label6.Text = "Ημέρα";
          // 
          // DayCombo
          // 
          DayCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          DayCombo.FormattingEnabled = true;
          DayCombo.Items.AddRange(new object[] {
            "Δευτέρα",
            "Τρίτη",
            "Τετάρτη",
            "Πέμπτη",
            "Παρασκευή",
            "Σάββατο",
            "Κυριακή"});
          DayCombo.Location = new System.Drawing.Point(6, 212);
          DayCombo.Name = "DayCombo";
          DayCombo.Size = new System.Drawing.Size(120, 21);
          DayCombo.TabIndex = 3;
          // 
          // Holidays
          // 
          Holidays.AutoSize = true;
          Holidays.Checked = true;
          Holidays.CheckState = System.Windows.Forms.CheckState.Checked;
          Holidays.Location = new System.Drawing.Point(143, 214);
          Holidays.Name = "Holidays";
          Holidays.Size = new System.Drawing.Size(60, 17);
          Holidays.TabIndex = 4;
          Holidays.Text = "Αργίες";
          Holidays.UseVisualStyleBackColor = true;
          // 
          // label3
          // 
          label3.AutoSize = true;
          label3.Location = new System.Drawing.Point(3, 248);
          label3.Name = "label3";
          label3.Size = new System.Drawing.Size(26, 13);
          label3.TabIndex = 13;
          label3.Text = "Από";
          // 
          // timeFrom
          // 
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeFrom.Location = new System.Drawing.Point(35, 244);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new System.Drawing.Size(53, 20);
          timeFrom.TabIndex = 5;
          timeFrom.Value = new System.DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new System.EventHandler(this.OKButtonState);
          // 
          // label4
          // 
          label4.AutoSize = true;
          label4.Location = new System.Drawing.Point(107, 248);
          label4.Name = "label4";
          label4.Size = new System.Drawing.Size(29, 13);
          label4.TabIndex = 14;
          label4.Text = "Έως";
          // 
          // timeTo
          // 
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeTo.Location = new System.Drawing.Point(142, 244);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new System.Drawing.Size(53, 20);
          timeTo.TabIndex = 6;
          timeTo.Value = new System.DateTime(2013, 1, 14, 23, 59, 0, 0);
          timeTo.ValueChanged += new System.EventHandler(this.OKButtonState);
          // 
          // button1
          // 
          button1.DialogResult = System.Windows.Forms.DialogResult.OK;
          button1.Enabled = false;
          button1.Location = new System.Drawing.Point(240, 274);
          button1.Name = "button1";
          button1.Size = new System.Drawing.Size(46, 29);
          button1.TabIndex = 7;
          button1.Text = "ΟΚ";
          button1.UseVisualStyleBackColor = true;
          // 
          // ReportForm5
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(293, 315);
          this.Controls.Add(label1);
          this.Controls.Add(Areas);
          this.Controls.Add(label2);
          this.Controls.Add(MonthCombo);
          this.Controls.Add(label5);
          this.Controls.Add(YearCombo);
          this.Controls.Add(label6);
          this.Controls.Add(DayCombo);
          this.Controls.Add(Holidays);
          this.Controls.Add(label3);
          this.Controls.Add(timeFrom);
          this.Controls.Add(label4);
          this.Controls.Add(timeTo);
          this.Controls.Add(button1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "ReportForm5";
          this.Text = "ReportForm5";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
