/*
 * A form holding a single WebBrowser that is docked to fill its 784 by 561 client area. The form
 * never sets what wb shows; the public field lets the caller load content into it.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Shows a report; the caller sets the caption and wb.Url.
   /// </summary>
   public class WebBrowserForm: Form {
      public WebBrowser wb;
      private System.ComponentModel.IContainer components = null;

      public WebBrowserForm() {
         InitializeComponent();
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent() {
          wb = new System.Windows.Forms.WebBrowser();
          this.SuspendLayout();
          // 
          // wb
          // 
          wb.Dock = System.Windows.Forms.DockStyle.Fill;
          wb.Location = new System.Drawing.Point(0, 0);
          wb.MinimumSize = new System.Drawing.Size(20, 20);
          wb.Name = "wb";
          wb.Size = new System.Drawing.Size(784, 561);
          wb.TabIndex = 0;
          // 
          // WebBrowserForm
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(784, 561);
          this.Controls.Add(wb);
          this.Name = "WebBrowserForm";
          this.Text = "WebBrowserForm";
          this.ResumeLayout(false);

      }
      #endregion
   }
}
