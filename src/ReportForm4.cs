/*
 * Modal dialog that collects report criteria: one or more areas, a month and year, a time-of-day
 * window, and a set of weekday and holiday boxes. The constructor fills the areas from the room
 * names of the given WebIOParams and the years from ten before to ten after the current year. The
 * OK button closes the form with DialogResult.OK and is enabled only while at least one area and
 * one weekday box are checked. Callers then read the public properties and SelectionMask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace com.bratanix {
   public class ReportForm4: Form {
      private DateTimePicker timeTo;
      private Panel panel1;
      private Label label4;
      private DateTimePicker timeFrom;
      private Label label3;
      private Label label1;
      private Button button1;
      private Label label2;
      private ListBox Areas;
      private ComboBox MonthCombo;
      private Label label5;
      private ComboBox YearCombo;
      private Panel panel2;
      private CheckBox Holidays;
      private CheckBox Su;
      private CheckBox Sa;
      private CheckBox Fr;
      private CheckBox Th;
      private CheckBox We;
      private CheckBox Tu;
      private CheckBox Mo;
      private Label label6;
      /// <summary>
      /// The order is Mo through Su, then Holidays. SelectedDays and SelectionMask both depend on
      /// it: bit 0 is Mo and bit 7 is Holidays.
      /// </summary>
      private CheckBox[] boxes=null;
      private System.ComponentModel.IContainer components = null;

      public ReportForm4(string title, WebIOParams[] wprm) {
         InitializeComponent();
         Text = title;

         Areas.Items.Clear();
         foreach (WebIOParams prm in wprm)
            Areas.Items.Add(prm.RoomName);

         YearCombo.Items.Clear();
         // In 2024 this yields 2014 through 2034, 21 entries, replacing the designer's items.
         int i0 = DateTime.Today.Year - 10;
         int i1 = i0 + 20;
         for(int i=i0;i<=i1;i++)
            YearCombo.Items.Add(i);


         MonthCombo.SelectedIndex = 0;
         YearCombo.SelectedItem = DateTime.Today.Year;

         boxes = new CheckBox[]{Mo, Tu, We, Th, Fr, Sa, Su, Holidays};
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public int Month {
         // Index 0, the first month, maps to 1, so the result runs from 1 to 12.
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

      public ListBox.SelectedIndexCollection SelectedAreas {
         get{return Areas.SelectedIndices;}         
      }
      private void timeFrom_ValueChanged(object sender, EventArgs e) {
         // Keeps the end time from being set earlier than the start time.
         timeTo.MinDate = timeFrom.Value;
      }





      private void Areas_SelectedIndexChanged(object sender, EventArgs e) {
         OKButtonState();
      }

      private void Day_CheckedChanged(object sender, EventArgs e) {
         OKButtonState();
      }
      private void OKButtonState() {
         button1.Enabled =
            Areas.SelectedIndices.Count > 0
            && AtLeastOneChecked();
      }

      /// <summary>
      /// Holidays is not counted, so checking only Holidays leaves OK disabled.
      /// </summary>
      private bool AtLeastOneChecked() {
          return
             Mo.Checked || Tu.Checked || We.Checked || Th.Checked || Fr.Checked || Sa.Checked || Su.Checked;

      }
      /// <summary>
      /// Joins the texts of the checked boxes with single spaces in boxes order, for example ΔΕ ΤΡ.
      /// </summary>
      public string SelectedDays{
          get{
             StringBuilder sb = null;
             foreach(CheckBox cb in boxes) {
               if(!cb.Checked)continue;
                if(sb==null)
                   sb = new StringBuilder(cb.Text);
                else
                   sb.AppendFormat(" {0}", cb.Text);
             }
             return sb.ToString();
          }
      }

      /// <summary>
      /// With Mo, We and Holidays checked, the mask is 1 + 4 + 128 = 133.
      /// </summary>
      public int SelectionMask() {
         int result = 0;
            int bit=1;
            foreach(CheckBox cb in boxes) {
               if(cb.Checked) result |= bit;
               bit <<= 1;
             }
            return result;
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent() {
          timeTo = new System.Windows.Forms.DateTimePicker();
          panel1 = new System.Windows.Forms.Panel();
          label4 = new System.Windows.Forms.Label();
          timeFrom = new System.Windows.Forms.DateTimePicker();
          label3 = new System.Windows.Forms.Label();
          label1 = new System.Windows.Forms.Label();
          button1 = new System.Windows.Forms.Button();
          label2 = new System.Windows.Forms.Label();
          Areas = new System.Windows.Forms.ListBox();
          MonthCombo = new System.Windows.Forms.ComboBox();
          label5 = new System.Windows.Forms.Label();
          YearCombo = new System.Windows.Forms.ComboBox();
          panel2 = new System.Windows.Forms.Panel();
          Holidays = new System.Windows.Forms.CheckBox();
          Su = new System.Windows.Forms.CheckBox();
          Sa = new System.Windows.Forms.CheckBox();
          Fr = new System.Windows.Forms.CheckBox();
          Th = new System.Windows.Forms.CheckBox();
          We = new System.Windows.Forms.CheckBox();
          Tu = new System.Windows.Forms.CheckBox();
          Mo = new System.Windows.Forms.CheckBox();
          label6 = new System.Windows.Forms.Label();
          panel1.SuspendLayout();
          panel2.SuspendLayout();
          this.SuspendLayout();
          // 
          // timeTo
          // 
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeTo.Location = new System.Drawing.Point(152, 6);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new System.Drawing.Size(53, 20);
          timeTo.TabIndex = 1;
          timeTo.Value = new System.DateTime(2013, 1, 14, 23, 59, 0, 0);
          // 
          // panel1
          // 
          panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          panel1.Controls.Add(timeTo);
          panel1.Controls.Add(label4);
          panel1.Controls.Add(timeFrom);
          panel1.Controls.Add(label3);
          panel1.Location = new System.Drawing.Point(6, 235);
          panel1.Name = "panel1";
          panel1.Size = new System.Drawing.Size(378, 35);
          panel1.TabIndex = 4;
          // 
          // label4
          // 
          label4.AutoSize = true;
          label4.Location = new System.Drawing.Point(117, 12);
          label4.Name = "label4";
          label4.Size = new System.Drawing.Size(29, 13);
          label4.TabIndex = 2;
          label4.Text = "Έως";
          // 
          // timeFrom
          // 
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          timeFrom.Location = new System.Drawing.Point(45, 6);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new System.Drawing.Size(53, 20);
          timeFrom.TabIndex = 0;
          timeFrom.Value = new System.DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new System.EventHandler(this.timeFrom_ValueChanged);
          // 
          // label3
          // 
          label3.AutoSize = true;
          label3.Location = new System.Drawing.Point(13, 12);
          label3.Name = "label3";
          label3.Size = new System.Drawing.Size(26, 13);
          label3.TabIndex = 0;
          label3.Text = "Από";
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
          // button1
          // 
          button1.DialogResult = System.Windows.Forms.DialogResult.OK;
          button1.Enabled = false;
          button1.Location = new System.Drawing.Point(338, 276);
          button1.Name = "button1";
          button1.Size = new System.Drawing.Size(46, 29);
          button1.TabIndex = 5;
          button1.Text = "ΟΚ";
          button1.UseVisualStyleBackColor = true;
          // 
          // label2
          // 
          label2.AutoSize = true;
          label2.Location = new System.Drawing.Point(3, 136);
          label2.Name = "label2";
          label2.Size = new System.Drawing.Size(40, 13);
          label2.TabIndex = 12;
          label2.Text = "Μήνας";
          // 
          // Areas
          // 
          Areas.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          Areas.FormattingEnabled = true;
          Areas.Items.AddRange(new object[] {
            "P1",
            "P2",
            "P3",
            "P4",
            "P5",
            "P6",
            "Δημοτικός χώρος",
            "Χρηματαποστολή"});
          Areas.Location = new System.Drawing.Point(6, 25);
          Areas.Name = "Areas";
          Areas.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
          Areas.Size = new System.Drawing.Size(378, 108);
          Areas.TabIndex = 0;
          Areas.SelectedIndexChanged += new System.EventHandler(this.Areas_SelectedIndexChanged);
          // 
          // MonthCombo
          // 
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
          MonthCombo.Location = new System.Drawing.Point(6, 152);
          MonthCombo.Name = "MonthCombo";
          MonthCombo.Size = new System.Drawing.Size(158, 21);
          MonthCombo.TabIndex = 1;
          // 
          // label5
          // 
          label5.AutoSize = true;
          label5.Location = new System.Drawing.Point(183, 136);
          label5.Name = "label5";
          label5.Size = new System.Drawing.Size(33, 13);
          label5.TabIndex = 12;
          label5.Text = "Έτος";
          // 
          // YearCombo
          // 
          YearCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          YearCombo.FormattingEnabled = true;
          YearCombo.Items.AddRange(new object[] {
            "2012",
            "2013"});
          YearCombo.Location = new System.Drawing.Point(186, 152);
          YearCombo.Name = "YearCombo";
          YearCombo.Size = new System.Drawing.Size(74, 21);
          YearCombo.TabIndex = 2;
          // 
          // panel2
          // 
          panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          panel2.Controls.Add(Holidays);
          panel2.Controls.Add(Su);
          panel2.Controls.Add(Sa);
          panel2.Controls.Add(Fr);
          panel2.Controls.Add(Th);
          panel2.Controls.Add(We);
          panel2.Controls.Add(Tu);
          panel2.Controls.Add(Mo);
          panel2.Controls.Add(label6);
          panel2.Location = new System.Drawing.Point(6, 179);
          panel2.Name = "panel2";
          panel2.Size = new System.Drawing.Size(378, 50);
          panel2.TabIndex = 3;
          // 
          // Holidays
          // 
          Holidays.AutoSize = true;
          Holidays.Checked = true;
          Holidays.CheckState = System.Windows.Forms.CheckState.Checked;
          Holidays.Location = new System.Drawing.Point(280, 22);
          Holidays.Name = "Holidays";
          Holidays.Size = new System.Drawing.Size(60, 17);
          Holidays.TabIndex = 7;
          Holidays.Text = "Αργίες";
          Holidays.UseVisualStyleBackColor = true;
          // 
          // Su
          // 
          Su.AutoSize = true;
          Su.Checked = true;
          Su.CheckState = System.Windows.Forms.CheckState.Checked;
          Su.Location = new System.Drawing.Point(240, 22);
          Su.Name = "Su";
          Su.Size = new System.Drawing.Size(40, 17);
          Su.TabIndex = 6;
          Su.Text = "ΚΥ";
          Su.UseVisualStyleBackColor = true;
          Su.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // Sa
          // 
          Sa.AutoSize = true;
          Sa.Checked = true;
          Sa.CheckState = System.Windows.Forms.CheckState.Checked;
          Sa.Location = new System.Drawing.Point(200, 22);
          Sa.Name = "Sa";
          Sa.Size = new System.Drawing.Size(40, 17);
          Sa.TabIndex = 5;
          Sa.Text = "ΣΑ";
          Sa.UseVisualStyleBackColor = true;
          Sa.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // Fr
          // 
          Fr.AutoSize = true;
          Fr.Checked = true;
          Fr.CheckState = System.Windows.Forms.CheckState.Checked;
          Fr.Location = new System.Drawing.Point(160, 22);
          Fr.Name = "Fr";
          Fr.Size = new System.Drawing.Size(40, 17);
          Fr.TabIndex = 4;
          Fr.Text = "ΠΑ";
          Fr.UseVisualStyleBackColor = true;
          Fr.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // Th
          // 
          Th.AutoSize = true;
          Th.Checked = true;
          Th.CheckState = System.Windows.Forms.CheckState.Checked;
          Th.Location = new System.Drawing.Point(121, 22);
          Th.Name = "Th";
          Th.Size = new System.Drawing.Size(39, 17);
          Th.TabIndex = 3;
          Th.Text = "ΠΕ";
          Th.UseVisualStyleBackColor = true;
          Th.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // We
          // 
          We.AutoSize = true;
          We.Checked = true;
          We.CheckState = System.Windows.Forms.CheckState.Checked;
          We.Location = new System.Drawing.Point(83, 22);
          We.Name = "We";
          We.Size = new System.Drawing.Size(38, 17);
          We.TabIndex = 2;
          We.Text = "ΤΕ";
          We.UseVisualStyleBackColor = true;
          We.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // Tu
          // 
          Tu.AutoSize = true;
          Tu.Checked = true;
          Tu.CheckState = System.Windows.Forms.CheckState.Checked;
          Tu.Location = new System.Drawing.Point(44, 22);
          Tu.Name = "Tu";
          Tu.Size = new System.Drawing.Size(39, 17);
          Tu.TabIndex = 1;
          Tu.Text = "ΤΡ";
          Tu.UseVisualStyleBackColor = true;
          Tu.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // Mo
          // 
          Mo.AutoSize = true;
          Mo.Checked = true;
          Mo.CheckState = System.Windows.Forms.CheckState.Checked;
          Mo.Location = new System.Drawing.Point(5, 22);
          Mo.Name = "Mo";
          Mo.Size = new System.Drawing.Size(39, 17);
          Mo.TabIndex = 0;
          Mo.Text = "ΔΕ";
          Mo.UseVisualStyleBackColor = true;
          Mo.CheckedChanged += new System.EventHandler(this.Day_CheckedChanged);
          // 
          // label6
          // 
          label6.AutoSize = true;
          label6.Location = new System.Drawing.Point(2, 4);
          label6.Name = "label6";
          label6.Size = new System.Drawing.Size(44, 13);
          label6.TabIndex = 17;
          label6.Text = "Ημέρες";
          // 
          // ReportForm4
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(391, 317);
          this.Controls.Add(panel2);
          this.Controls.Add(YearCombo);
          this.Controls.Add(MonthCombo);
          this.Controls.Add(panel1);
          this.Controls.Add(label1);
          this.Controls.Add(button1);
          this.Controls.Add(label5);
          this.Controls.Add(label2);
          this.Controls.Add(Areas);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "ReportForm4";
          this.Text = "ReportForm4";
          panel1.ResumeLayout(false);
          panel1.PerformLayout();
          panel2.ResumeLayout(false);
          panel2.PerformLayout();
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
