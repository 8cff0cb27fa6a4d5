/*
 * A dialog that collects the inputs for comparing two or three date periods: the areas, the
 * periods, a time-of-day window, and the weekdays plus a holiday flag. The constructor lists each
 * RoomName in wprm order, so the indices in SelectedAreas line up with the positions in wprm.
 * Almost every input change runs OKButtonState, which keeps OK disabled until the inputs are
 * valid. OK closes the dialog with DialogResult.OK, and the caller then reads the choices through
 * GetDate, Period3Active, From, To, SelectedAreas, SelectedDays and SelectionMask.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for two or three date periods to compare, a time range, the weekdays and the areas.
   /// </summary>
   public class ReportForm6: Form {
      private Label label1;
      private ListBox Areas;
      private Label label2;
      private DateTimePicker p1From;
      private DateTimePicker p1To;
      private Label label5;
      private DateTimePicker p2From;
      private DateTimePicker p2To;
      private CheckBox Period3;
      private DateTimePicker p3From;
      private DateTimePicker p3To;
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
      private DateTimePicker[] dates;
      private System.ComponentModel.IContainer components = null;

      public ReportForm6(string title, WebIOParams[] wprm) {
         InitializeComponent();
         Text = title;
         foreach (WebIOParams prm in wprm)
            Areas.Items.Add(prm.RoomName);
         // As in ReportForm4: Mo is bit 1 up to Su 64 and Holidays 128.
         boxes = new CheckBox[] { Mo, Tu, We, Th, Fr, Sa, Su, Holidays };
         // GetDate depends on this exact order: each period's from picker followed by its to
         // picker.
         dates = new DateTimePicker[] { p1From, p1To, p2From, p2To, p3From, p3To };
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      /// <summary>
      /// The first (from) or last (to) day of period 1..3, at midnight.
      /// </summary>
      public DateTime GetDate(int period, bool from) {
         // For example, period 2 with from false gives index (2-1)*2+1 = 3, which is p2To. A
         // period outside 1..3 throws an index error. .Date removes the time part.
         return dates[(period - 1) * 2 + (from ? 0 : 1)].Value.Date;
      }
      public bool Period3Active {
         get { return Period3.Checked; }
      }
      public TimeSpan From {
         // Only the time of day counts here. The pickers start at 00:00 and 23:59, so the default
         // window covers the whole day.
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
            // The bit follows the box's position in boxes. For example, with only Mo and Sa
            // checked the result is 1 | 32 = 33, and Holidays adds 128.
            if (cb.Checked) result |= bit;
            bit <<= 1;
         }
         return result;
      }

      private void Period3_CheckedChanged(object sender, EventArgs e) {
         // OK is re-evaluated because the third range only takes part in validation while Period3
         // is checked.
         p3From.Enabled = p3To.Enabled = Period3.Checked;
         OKButtonState(sender, e);
      }

      /// <summary>
      /// OK needs an area, a weekday (Holidays alone is not enough) and every range in order.
      /// </summary>
      private void OKButtonState(object sender, EventArgs e) {
         // This runs on each area, date, time and weekday change, though not on Holidays, which
         // does not affect the result. A disabled third period is skipped, so out-of-order dates
         // in its pickers do not block OK. Equal times and equal from/to dates are accepted.
         button1.Enabled = Areas.SelectedIndices.Count > 0
            && (Mo.Checked || Tu.Checked || We.Checked || Th.Checked || Fr.Checked || Sa.Checked || Su.Checked)
            && To >= From
            && p1To.Value.Date >= p1From.Value.Date
            && p2To.Value.Date >= p2From.Value.Date
            && (!Period3.Checked || p3To.Value.Date >= p3From.Value.Date);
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
          p1From = new DateTimePicker();
          p1To = new DateTimePicker();
          label5 = new Label();
          p2From = new DateTimePicker();
          p2To = new DateTimePicker();
          Period3 = new CheckBox();
          p3From = new DateTimePicker();
          p3To = new DateTimePicker();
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
          // label1
          // 
          label1.AutoSize = true;
          label1.Location = new Point(3, 9);
          label1.Name = "label1";
          label1.Text = "Χώροι (επιλέξτε όσους θέλετε)";
          // 
          // Areas
          // 
          Areas.Location = new Point(6, 25);
          Areas.Name = "Areas";
          Areas.SelectionMode = SelectionMode.MultiSimple;
          Areas.Size = new Size(378, 121);
          Areas.TabIndex = 0;
          Areas.SelectedIndexChanged += new EventHandler(this.OKButtonState);
          // 
          // label2, p1From, p1To
          // 
          label2.AutoSize = true;
          label2.Location = new Point(3, 158);
          label2.Name = "label2";
          label2.Text = "Περίοδος 1";
          p1From.Format = DateTimePickerFormat.Short;
          p1From.Location = new Point(90, 154);
          p1From.Name = "p1From";
          p1From.Size = new Size(100, 20);
          p1From.TabIndex = 1;
          p1From.ValueChanged += new EventHandler(this.OKButtonState);
          p1To.Format = DateTimePickerFormat.Short;
          p1To.Location = new Point(200, 154);
          p1To.Name = "p1To";
          p1To.Size = new Size(100, 20);
          p1To.TabIndex = 2;
          p1To.ValueChanged += new EventHandler(this.OKButtonState);
          // 
          // label5, p2From, p2To
          // 
          label5.AutoSize = true;
          label5.Location = new Point(3, 184);
          label5.Name = "label5";
          label5.Text = "Περίοδος 2";
          p2From.Format = DateTimePickerFormat.Short;
          p2From.Location = new Point(90, 180);
          p2From.Name = "p2From";
          p2From.Size = new Size(100, 20);
          p2From.TabIndex = 3;
          p2From.ValueChanged += new EventHandler(this.OKButtonState);
          p2To.Format = DateTimePickerFormat.Short;
          p2To.Location = new Point(200, 180);
          p2To.Name = "p2To";
          p2To.Size = new Size(100, 20);
          p2To.TabIndex = 4;
          p2To.ValueChanged += new EventHandler(this.OKButtonState);
          // 
          // Period3, p3From, p3To
          // 
          Period3.AutoSize = true;
          Period3.Location = new Point(6, 208);
          Period3.Name = "Period3";
          Period3.TabIndex = 5;
          Period3.Text = "Περίοδος 3";
          Period3.CheckedChanged += new EventHandler(this.Period3_CheckedChanged);
          p3From.Enabled = false;
          p3From.Format = DateTimePickerFormat.Short;
          p3From.Location = new Point(90, 206);
          p3From.Name = "p3From";
          p3From.Size = new Size(100, 20);
          p3From.TabIndex = 6;
          p3From.ValueChanged += new EventHandler(this.OKButtonState);
          p3To.Enabled = false;
          p3To.Format = DateTimePickerFormat.Short;
          p3To.Location = new Point(200, 206);
          p3To.Name = "p3To";
          p3To.Size = new Size(100, 20);
          p3To.TabIndex = 7;
          p3To.ValueChanged += new EventHandler(this.OKButtonState);
          // 
          // label6 and the weekday boxes
          // 
          label6.AutoSize = true;
          label6.Location = new Point(3, 236);
          label6.Name = "label6";
          label6.Text = "Ημέρες";
          Mo.AutoSize = true;
          Mo.Checked = true;
          Mo.Location = new Point(5, 254);
          Mo.Name = "Mo";
          Mo.TabIndex = 8;
          Mo.Text = "ΔΕ";
          Mo.CheckedChanged += new EventHandler(this.OKButtonState);
          Tu.AutoSize = true;
          Tu.Checked = true;
          Tu.Location = new Point(44, 254);
          Tu.Name = "Tu";
          Tu.TabIndex = 9;
          Tu.Text = "ΤΡ";
          Tu.CheckedChanged += new EventHandler(this.OKButtonState);
          We.AutoSize = true;
          We.Checked = true;
          We.Location = new Point(83, 254);
          We.Name = "We";
          We.TabIndex = 10;
          We.Text = "ΤΕ";
          We.CheckedChanged += new EventHandler(this.OKButtonState);
          Th.AutoSize = true;
          Th.Checked = true;
          Th.Location = new Point(121, 254);
          Th.Name = "Th";
          Th.TabIndex = 11;
          Th.Text = "ΠΕ";
          Th.CheckedChanged += new EventHandler(this.OKButtonState);
          Fr.AutoSize = true;
          Fr.Checked = true;
          Fr.Location = new Point(160, 254);
          Fr.Name = "Fr";
          Fr.TabIndex = 12;
          Fr.Text = "ΠΑ";
          Fr.CheckedChanged += new EventHandler(this.OKButtonState);
          Sa.AutoSize = true;
          Sa.Checked = true;
          Sa.Location = new Point(200, 254);
          Sa.Name = "Sa";
          Sa.TabIndex = 13;
          Sa.Text = "ΣΑ";
          Sa.CheckedChanged += new EventHandler(this.OKButtonState);
          Su.AutoSize = true;
          Su.Checked = true;
          Su.Location = new Point(240, 254);
          Su.Name = "Su";
          Su.TabIndex = 14;
          Su.Text = "ΚΥ";
          Su.CheckedChanged += new EventHandler(this.OKButtonState);
          Holidays.AutoSize = true;
          Holidays.Checked = true;
          Holidays.Location = new Point(280, 254);
          Holidays.Name = "Holidays";
          Holidays.TabIndex = 15;
          Holidays.Text = "Αργίες";
          // 
          // label3, timeFrom, label4, timeTo
          // 
          label3.AutoSize = true;
          label3.Location = new Point(3, 286);
          label3.Name = "label3";
          label3.Text = "Από";
          timeFrom.CustomFormat = "HH:mm";
          timeFrom.Format = DateTimePickerFormat.Custom;
          timeFrom.Location = new Point(35, 282);
          timeFrom.Name = "timeFrom";
          timeFrom.ShowUpDown = true;
          timeFrom.Size = new Size(53, 20);
          timeFrom.TabIndex = 16;
          timeFrom.Value = new System.DateTime(2013, 1, 14, 0, 0, 0, 0);
          timeFrom.ValueChanged += new EventHandler(this.OKButtonState);
          label4.AutoSize = true;
          label4.Location = new Point(107, 286);
          label4.Name = "label4";
          label4.Text = "Έως";
          timeTo.CustomFormat = "HH:mm";
          timeTo.Format = DateTimePickerFormat.Custom;
          timeTo.Location = new Point(142, 282);
          timeTo.Name = "timeTo";
          timeTo.ShowUpDown = true;
          timeTo.Size = new Size(53, 20);
          timeTo.TabIndex = 17;
          timeTo.Value = new System.DateTime(2013, 1, 14, 23, 59, 0, 0);
          timeTo.ValueChanged += new EventHandler(this.OKButtonState);
          // 
          // button1
          // 
          button1.DialogResult = DialogResult.OK;
          button1.Enabled = false;
          button1.Location = new Point(338, 312);
          button1.Name = "button1";
          button1.Size = new Size(46, 29);
          button1.TabIndex = 18;
          button1.Text = "ΟΚ";
          // 
          // ReportForm6
          // 
          this.AutoScaleDimensions = new SizeF(6F, 13F);
          this.AutoScaleMode = AutoScaleMode.Font;
          this.ClientSize = new Size(391, 353);
          this.Controls.AddRange(new Control[] {
            label1, Areas, label2, p1From, p1To, label5, p2From, p2To, Period3, p3From, p3To,
            label6, Mo, Tu, We, Th, Fr, Sa, Su, Holidays, label3, timeFrom, label4, timeTo, button1});
          this.FormBorderStyle = FormBorderStyle.FixedDialog;
          this.Name = "ReportForm6";
          this.Text = "ReportForm6";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
