/*
 * Dialog that returns one chosen day as a DateTime.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Asks for the day of the report.
   /// </summary>
   public class ReportForm2: Form {
      private Label label1;
      private DateTimePicker date;
      private Button button1;
      private System.ComponentModel.IContainer components = null;

      public ReportForm2(string title) {
         InitializeComponent();
         Text = title;
      }

      public sealed override string Text {
         get { return base.Text; }
         set { base.Text = value; }
      }
      public DateTime Date {
         // Drops the time of day, so the result is the chosen day at midnight.
         get { return date.Value.Date; }
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// No handler is attached to the picker, so OK stays enabled whatever day is chosen.
      /// </summary>
      private void InitializeComponent() {
          label1 = new System.Windows.Forms.Label();
          date = new System.Windows.Forms.DateTimePicker();
          button1 = new System.Windows.Forms.Button();
          this.SuspendLayout();
          // 
          // label1
          // 
          label1.AutoSize = true;
          label1.Location = new System.Drawing.Point(12, 16);
          label1.Name = "label1";
          label1.Size = new System.Drawing.Size(66, 13);
          label1.TabIndex = 0;
          label1.Text = "Ημερομηνία";
          // 
          // date
          // 
          date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
          date.Location = new System.Drawing.Point(90, 12);
          date.Name = "date";
          date.Size = new System.Drawing.Size(100, 20);
          date.TabIndex = 1;
          // 
          // button1
          // 
          button1.DialogResult = System.Windows.Forms.DialogResult.OK;
          button1.Location = new System.Drawing.Point(144, 46);
          button1.Name = "button1";
          button1.Size = new System.Drawing.Size(46, 29);
          button1.TabIndex = 2;
          button1.Text = "ΟΚ";
          button1.UseVisualStyleBackColor = true;
          // 
          // ReportForm2
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(202, 87);
          this.Controls.Add(label1);
          this.Controls.Add(date);
          this.Controls.Add(button1);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "ReportForm2";
          this.Text = "ReportForm2";
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }
}
