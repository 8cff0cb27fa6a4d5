/*
 * Shows a ParamsBase in a property grid that changes the object directly while the dialog is open.
 * Once the dialog closes, the result decides whether the object is saved or loaded again.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix
{
    /// <summary>
    /// Edits a parameter object in place in a PropertyGrid, so the program runs on the new values
    /// at once. OK saves the object; Cancel reloads it from the registry.
    /// </summary>
    public class ParamForm : Form
    {
        private PropertyGrid grid;
        private Button okButton;
        private Button cancelButton;
        private Panel panel1;

        public ParamForm()
        {
            InitializeComponent();
        }

        public static void Show(ref ParamsBase prm)
        {
            using (ParamForm frm = new ParamForm())
            {
                frm.Text = prm.ToString();
                frm.grid.SelectedObject = prm;
                // Any result other than OK, including closing the window, calls Load and so undoes
                // the grid's edits.
                if (frm.ShowDialog() == DialogResult.OK) prm.Save();
                else prm.Load();
            }
        }

        private void InitializeComponent()
        {
            this.grid = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(384, 40);
            this.panel1.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(216, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "ΟΚ";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(300, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Άκυρο";
            // 
            // ParamForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(384, 461);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel1);
            this.Name = "ParamForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
