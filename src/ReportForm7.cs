/*
 * A dialog that collects the inputs for comparing one month range across two or three years,
 * together with the areas, a time-of-day window and the weekdays plus a holiday flag. The
 * constructor fills the lists that the designer leaves empty: the areas in wprm order, the
 * to-month list, and the year lists. OKButtonState runs on area, month, time and weekday changes
 * and enables OK only when the choices are valid. After OK the caller reads FromMonth, ToMonth,
 * GetYear, IsYear3Active, the times, the areas and the day mask.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for a range of months to compare across two or three years, a time range, the
   /// weekdays and the areas.
   /// </summary>
   public class ReportForm7: Form {
      private Label label1;
      private ListBox Areas;
      private Label label2;
      private ComboBox FromMonthCombo;
      private Label label5;
      private ComboBox ToMonthCombo;
      private Label label7;
      private ComboBox Year1Combo;
      private Label label8;
      private ComboBox Year2Combo;
      private CheckBox Year3;
      private ComboBox Year3Combo;
      private Label label6;
      private CheckBox Mo;
      private CheckBox Tu;
      private CheckBox We;
      private CheckBox Th;
      private CheckBox Fr;
      private CheckBox Sa;
      private CheckBox Su;
      private CheckBox Holidays;
      private Label label3;
      private DateTimePicker timeFrom;
      private Label label4;
      private DateTimePicker timeTo;
      private Button button1;
      private CheckBox[] boxes;
      private ComboBox[] years;
      private System.ComponentModel.IContainer components = null;

      public ReportForm7(string title, WebIOParams[] wprm) {
         InitializeComponent();
         Text = title;
         foreach (WebIOParams prm in wprm)
            Areas.Items.Add(prm.RoomName);
         // The to-month list is copied from the from-month list, so both share the same
         // twelve-entry order and the same index-to-month mapping.
         foreach (object month in FromMonthCombo.Items)
            ToMonthCombo.Items.Add(month);
         // Both lists start on the first month, which makes the initial range valid. DropDownList
         // style means the index cannot later return to -1.
         FromMonthCombo.SelectedIndex = 0;
         ToMonthCombo.SelectedIndex = 0;
         // Each year combo offers the ten years before and after the current one, as in ReportForm4.
         years = new ComboBox[] { Year1Combo, Year2Combo, Year3Combo };
         // Each combo gets 21 years, from ten years before the current year to ten years after it.
         foreach (ComboBox cb in years)
            for (int i = DateTime.Today.Year - 10; i <= DateTime.Today.Year + 10; i++)
               cb.Items.Add(i);
         // The items are boxed ints, so an int given to SelectedItem matches by value. Year 1
         // defaults to the previous year, and years 2 and 3 to the current year.
         Year1Combo.SelectedItem = DateTime.Today.Year - 1;
         Year2Combo.SelectedItem = DateTime.Today.Year;
         Year3Combo.SelectedItem = DateTime.Today.Year;
         // As in ReportForm4: Mo is bit 1 up to Su 64 and Holidays 128.
         boxes = new CheckBox[] { Mo, Tu, We, Th, Fr, Sa, Su, Holidays };
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public int FromMonth {
         // This is the index plus one, so the first list entry gives 1 and the twelfth gives 12.
         get { return FromMonthCombo.SelectedIndex + 1; }
      }
      public int ToMonth {
         get { return ToMonthCombo.SelectedIndex + 1; }
      }
      /// <summary>
      /// Year 1..3 as chosen in its combo.
      /// </summary>
      public int GetYear(int n) {
         // n must be between 1 and 3, or the array access throws. The displayed text is parsed
         // back into the year.
         return int.Parse(years[n - 1].Text);
      }
      public bool IsYear3Active {
         get { return Year3.Checked; }
      }
      public TimeSpan From {
         get { return timeFrom.Value.TimeOfDay; }
      }
      public TimeSpan To {
         get { return timeTo.Value.TimeOfDay; }
      }
      public ListBox.SelectedIndexCollection SelectedAreas {
         get { return Areas.SelectedIndices; }
      }
      public string SelectedDays {
         get {
            StringBuilder sb = new StringBuilder();
            foreach (CheckBox cb in boxes)
               if (cb.Checked) sb.Append(sb.Length == 0 ? cb.Text : " " + cb.Text);
            return sb.ToString();
         }
      }
      public int SelectionMask() {
         int result = 0, bit = 1;
         foreach (CheckBox cb in boxes) {
            if (cb.Checked) result |= bit;
            bit <<= 1;
         }
         return result;
      }

      private void Year3_CheckedChanged(object sender, EventArgs e) {
         // OKButtonState is not called here because the years are not part of validation.
         Year3Combo.Enabled = Year3.Checked;
      }

      /// <summary>
      /// OK needs an area, a weekday (Holidays alone is not enough) and both ranges in order.
      /// </summary>
      private void OKButtonState(object sender, EventArgs e) {
         // The years are not checked, and the month range cannot wrap past the end of a year. For
         // example, from 11 to 2 keeps OK disabled, while from 3 to 3 is accepted.
         button1.Enabled = Areas.SelectedIndices.Count > 0
            && (Mo.Checked || Tu.Checked || We.Checked || Th.Checked || Fr.Checked || Sa.Checked || Su.Checked)
            && To >= From
            && ToMonth >= FromMonth;
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent() {
          label1 = new Label();
          Areas = new ListBox();
          label2 = new Label();
          FromMonthCombo = new ComboBox();
          label5 = new Label();
          ToMonthCombo = new ComboBox();
          label7 = new Label();
          Year1Combo = new ComboBox();
          label8 = new Label();
          Year2Combo = new ComboBox();
          Year3 = new CheckBox();
          Year3Combo = new ComboBox();
          label6 = new Label();
          Mo = new CheckBox();
          Tu = new CheckBox();
          We = new CheckBox();
          Th = new CheckBox();
          Fr = new CheckBox();
          Sa = new CheckBox();
          Su = new CheckBox();
          Holidays = new CheckBox();
          label3 = new Label();
          timeFrom = new DateTimePicker();
          label4 = new Label();
          timeTo = new DateTimePicker();
          button1 = new Button();
          this.SuspendLayout();
          // 
          // label1, Areas
          // 
          label1.AutoSize = true;
          label1.Location = new Point(3, 9);
          label1.Name = "label1";
          label1.Text = "Χώροι (επιλέξτε όσους θέλετε)";
          Areas.Location = new Point(6, 25);
          Areas.Name = "Areas";
          Areas.SelectionMode = SelectionMode.MultiSimple;
          Areas.Size = new Size(378, 121);
          Areas.TabIndex = 0;
          Areas.SelectedIndexChanged += new EventHandler(this.OKButtonState);
          // 
          // label2, FromMonthCombo, label5, ToMonthCombo
          // 
          label2.AutoSize = true;
          label2.Location = new Point(3, 152);
          label2.Name = "label2";
          label2.Text = "Από μήνα";
          FromMonthCombo.DropDownStyle = ComboBoxStyle.DropDownList;
          FromMonthCombo.Items.AddRange(new object[] {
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
          FromMonthCombo.Location = new Point(6, 168);
          FromMonthCombo.Name = "FromMonthCombo";
          FromMonthCombo.Size = new Size(120, 21);
          FromMonthCombo.TabIndex = 1;
          FromMonthCombo.SelectedIndexChanged += new EventHandler(this.OKButtonState);
          label5.AutoSize = true;
          label5.Location = new Point(140, 152);
          label5.Name = "label5";
          label5.Text = "Έως μήνα";
          ToMonthCombo.DropDownStyle = ComboBoxStyle.DropDownList;
          ToMonthCombo.Location = new Point(143, 168);
          ToMonthCombo.Name = "ToMonthCombo";
          ToMonthCombo.Size = new Size(120, 21);
          ToMonthCombo.TabIndex = 2;
          ToMonthCombo.SelectedIndexChanged += new EventHandler(this.OKButtonState);
          // 
          // label7, Year1Combo, label8, Year2Combo, Year3, Year3Combo
          // 
          label7.AutoSize = true;
          label7.Location = new Point(3, 198);
          label7.Name = "label7";
          label7.Text = "Έτος 1";
          Year1Combo.DropDownStyle = ComboBoxStyle.DropDownList;
          Year1Combo.Location = new Point(6, 214);
          Year1Combo.Name = "Year1Combo";
          Year1Combo.Size = new Size(74, 21);
          Year1Combo.TabIndex = 3;
          label8.AutoSize = true;
          label8.Location = new Point(90, 198);
          label8.Name = "label8";
          label8.Text = "Έτος 2";
          Year2Combo.DropDownStyle = ComboBoxStyle.DropDownList;
          Year2Combo.Location = new Point(93, 214);
          Year2Combo.Name = "Year2Combo";
          Year2Combo.Size = new Size(74, 21);
          Year2Combo.TabIndex = 4;
          Year3.AutoSize = true;
          Year3.Location = new Point(180, 195);
          Year3.Name = "Year3";
          Year3.TabIndex = 5;
          Year3.Text = "Έτος 3";
          Year3.CheckedChanged += new EventHandler(this.Year3_CheckedChanged);
          Year3Combo.DropDownStyle = ComboBoxStyle.DropDownList;
          Year3Combo.Enabled = false;
          Year3Combo.Location = new Point(180, 214);
          Year3Combo.Name = "Year3Combo";
          Year3Combo.Size = new Size(74, 21);
          Year3Combo.TabIndex = 6;
          // 
          // label6 and the weekday boxes
          // 
          label6.AutoSize = true;
          label6.Location = new Point(3, 242);
          label6.Name = "label6";
          label6.Text = "Ημέρες";
          Mo.AutoSize = true;
          Mo.Checked = true;
          Mo.Location = new Point(5, 260);
          Mo.Name = "Mo";
          Mo.TabIndex = 7;
          Mo.Text = "ΔΕ";
          Mo.CheckedChanged += new EventHandler(this.OKButtonState);
          Tu.AutoSize = true;
          Tu.Checked = true;
          Tu.Location = new Point(44, 260);
          Tu.Name = "Tu";
          Tu.TabIndex = 8;
          Tu.Text = "ΤΡ";
          Tu.CheckedChanged += new EventHandler(this.OKButtonState);
          We.AutoSize = true;
          We.Checked = true;
          We.Location = new Point(83, 260);
          We.Name = "We";
          We.TabIndex = 9;
          We.Text = "ΤΕ";
          We.CheckedChanged += new EventHandler(this.OKButtonState);
          Th.AutoSize = true;
          Th.Checked = true;
          Th.Location = new Point(121, 260);
          Th.Name = "Th";
          Th.TabIndex = 10;
          Th.Text = "ΠΕ";
          Th.CheckedChanged += new EventHandler(this.OKButtonState);
          Fr.AutoSize = true;
          Fr.Checked = true;
          Fr.Location = new Point(160, 260);
          Fr.Name = "Fr";
          Fr.TabIndex = 11;
          Fr.Text = "ΠΑ";
          Fr.CheckedChanged += new EventHandler(this.OKButtonState);
          Sa.AutoSize = true;
          Sa.Checked = true;
          Sa.Location = new Point(200, 260);
          Sa.Name = "Sa";
          Sa.TabIndex = 12;
          Sa.Text = "ΣΑ";
          Sa.CheckedChanged += new EventHandler(this.OKButtonState);
          Su.AutoSize = true;
          Su.Checked = true;
          Su.Location = new Point(240, 260);
          Su.Name = "Su";
          Su.TabIndex = 13;
          Su.Text = "ΚΥ";
          Su.CheckedChanged += new EventHandler(this.OKButtonState);
          Holidays.AutoSize = true;
          Holidays.Checked = true;
          Holidays.Location = new Point(280, 260);
          Holidays.Name = "Holidays";
          Holidays.TabIndex = 14;
          Holidays.Text = "Αργίες";
          // 
          // label3, timeFrom, label4, timeTo
          // 
          label3.AutoSize = true;
          label3.Location = new Point(3, 292);
          label3.Name = "label3";
          label3.Text = "Από";
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = DateTimePickerFormat.Custom;
          timeFrom.Location = new Point(35, 288);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new Size(53, 20);
          timeFrom.TabIndex = 15;
          timeFrom.Value = new DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new EventHandler(this.OKButtonState);
          label4.AutoSize = true;
          label4.Location = new Point(107, 292);
          label4.Name = "label4";
          label4.Text = "Έως";
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = DateTimePickerFormat.Custom;
          timeTo.Location = new Point(142, 288);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new Size(53, 20);
          timeTo.TabIndex = 16;
          timeTo.Value = new DateTime(2013, 1, 14, 23, 59, 0, 0);
          timeTo.ValueChanged += new EventHandler(this.OKButtonState);
          // 
          // button1
          // 
          button1.DialogResult = DialogResult.OK;
          button1.Enabled = false;
          button1.Location = new Point(338, 318);
          button1.Name = "button1";
          button1.Size = new Size(46, 29);
          button1.TabIndex = 17;
          button1.Text = "ΟΚ";
          // 
          // ReportForm7
          // 
          this.AutoScaleDimensions = new SizeF(6F, 13F);
          this.AutoScaleMode = AutoScaleMode.Font;
          this.ClientSize = new Size(391, 359);
          this.Controls.AddRange(new Control[] {
            label1, Areas, label2, FromMonthCombo, label5, ToMonthCombo, label7, Year1Combo, label8, Year2Combo,
            Year3, Year3Combo, label6, Mo, Tu, We, Th, Fr, Sa, Su, Holidays, label3, timeFrom, label4, timeTo, button1});
          this.FormBorderStyle = FormBorderStyle.FixedDialog;
          this.Name = "ReportForm7";
          this.Text = "ReportForm7";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
