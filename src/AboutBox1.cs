using System;
using System.Reflection;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Shows the name, version, copyright, company and description of the program.
   /// </summary>
   public class AboutBox1: Form {
      private Label labelProductName;
      private Label labelVersion;
      private Label labelCopyright;
      private Label labelCompanyName;
      private TextBox textBoxDescription;
      private Button okButton;

      public AboutBox1() {
         InitializeComponent();
         Assembly asm = Assembly.GetExecutingAssembly();
         string product = Attr<AssemblyProductAttribute>(asm, a => a.Product);
         if (string.IsNullOrEmpty(product)) product = Attr<AssemblyTitleAttribute>(asm, a => a.Title);
         this.Text = string.Format("Σχετικά με {0}", product);
         labelProductName.Text = product;
         labelVersion.Text = string.Format("Έκδοση {0}", asm.GetName().Version);
         labelCopyright.Text = Attr<AssemblyCopyrightAttribute>(asm, a => a.Copyright);
         labelCompanyName.Text = Attr<AssemblyCompanyAttribute>(asm, a => a.Company);
         textBoxDescription.Text = Attr<AssemblyDescriptionAttribute>(asm, a => a.Description);
      }

      /// <summary>
      /// Looks up a single attribute of type T on the assembly and takes a string from it through
      /// get. When the attribute is absent, get is not called and the result is an empty string.
      /// </summary>
      private static string Attr<T>(Assembly asm, Func<T, string> get) where T: Attribute {
         T a = (T)Attribute.GetCustomAttribute(asm, typeof(T));
         return a == null ? string.Empty : get(a);
      }

      private void InitializeComponent() {
         labelProductName = new System.Windows.Forms.Label();
         labelVersion = new System.Windows.Forms.Label();
         labelCopyright = new System.Windows.Forms.Label();
         labelCompanyName = new System.Windows.Forms.Label();
         textBoxDescription = new System.Windows.Forms.TextBox();
         okButton = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelProductName
         // 
         labelProductName.Location = new System.Drawing.Point(12, 12);
         labelProductName.Name = "labelProductName";
         labelProductName.Size = new System.Drawing.Size(330, 17);
         // 
         // labelVersion
         // 
         labelVersion.Location = new System.Drawing.Point(12, 36);
         labelVersion.Name = "labelVersion";
         labelVersion.Size = new System.Drawing.Size(330, 17);
         // 
         // labelCopyright
         // 
         labelCopyright.Location = new System.Drawing.Point(12, 60);
         labelCopyright.Name = "labelCopyright";
         labelCopyright.Size = new System.Drawing.Size(330, 17);
         // 
         // labelCompanyName
         // 
         labelCompanyName.Location = new System.Drawing.Point(12, 84);
         labelCompanyName.Name = "labelCompanyName";
         labelCompanyName.Size = new System.Drawing.Size(330, 17);
         // 
         // textBoxDescription
         // 
         textBoxDescription.Location = new System.Drawing.Point(12, 110);
         textBoxDescription.Multiline = true;
         textBoxDescription.Name = "textBoxDescription";
         textBoxDescription.ReadOnly = true;
         textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
         textBoxDescription.Size = new System.Drawing.Size(330, 80);
         textBoxDescription.TabStop = false;
         // 
         // okButton
         // 
         okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         okButton.Location = new System.Drawing.Point(267, 200);
         okButton.Name = "okButton";
         okButton.Size = new System.Drawing.Size(75, 25);
         okButton.TabIndex = 0;
         okButton.Text = "ΟΚ";
         // 
         // AboutBox1
         // 
         this.AcceptButton = okButton;
         this.CancelButton = okButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(354, 237);
         this.Controls.Add(labelProductName);
         this.Controls.Add(labelVersion);
         this.Controls.Add(labelCopyright);
         this.Controls.Add(labelCompanyName);
         this.Controls.Add(textBoxDescription);
         this.Controls.Add(okButton);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AboutBox1";
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.ResumeLayout(false);
      }
   }
}
