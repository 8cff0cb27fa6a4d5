using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

namespace com.bratanix
{
    /// <summary>
    /// This panel drives one gate of a WebIOParams device. It stays disabled until SetParams
    /// assigns a gate that has an output group.
    /// </summary>
    public class GatePanel : UserControl
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip ts2;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStrip ts1;
        private System.Windows.Forms.ToolStripLabel label;

        WebIOParams.Gate g;

        public GatePanel()
        {
            InitializeComponent();
            this.Enabled = false;
        }

        private IContainer components = null;

        /// <summary>
        /// Εκκαθαρίστε όλους τους πόρους που χρησιμοποιούνται.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatePanel));
            this.panel1 = new System.Windows.Forms.Panel();
            this.ts2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.ts1 = new System.Windows.Forms.ToolStrip();
            this.label = new System.Windows.Forms.ToolStripLabel();
            this.panel1.SuspendLayout();
            this.ts2.SuspendLayout();
            this.ts1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ts2);
            this.panel1.Controls.Add(this.ts1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(125, 50);
            this.panel1.TabIndex = 3;
            // 
            // ts2
            // 
            this.ts2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ts2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripButton1,
                this.toolStripButton2,
                this.toolStripButton3});
            this.ts2.Location = new System.Drawing.Point(0, 25);
            this.ts2.Name = "ts2";
            this.ts2.Size = new System.Drawing.Size(125, 25);
            this.ts2.TabIndex = 4;
            this.ts2.Text = "toolStrip2";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(40, 22);
            this.toolStripButton1.Text = "Open";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(40, 22);
            this.toolStripButton2.Text = "Close";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Checked = true;
            this.toolStripButton3.CheckOnClick = true;
            this.toolStripButton3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(36, 19);
            this.toolStripButton3.Text = "Lock";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // ts1
            // 
            this.ts1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ts1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.label});
            this.ts1.Location = new System.Drawing.Point(0, 0);
            this.ts1.Name = "ts1";
            this.ts1.Size = new System.Drawing.Size(125, 25);
            this.ts1.TabIndex = 3;
            // 
            // label
            // 
            this.label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(85, 22);
            this.label.Text = "toolStripLabel1";
            // 
            // GatePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "GatePanel";
            this.Size = new System.Drawing.Size(125, 50);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ts2.ResumeLayout(false);
            this.ts2.PerformLayout();
            this.ts1.ResumeLayout(false);
            this.ts1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A gate whose Group is 0 has no outputs, so the panel is disabled and Lock is shown
        /// unchecked.
        /// </summary>
        private void SetGate(WebIOParams.Gate g)
        {
            this.g = g;
            label.Text =g!=null ? g.Name : string.Empty;
            this.Enabled = g!=null && g.Group != 0;
            if(!this.Enabled) toolStripButton3.Checked = false;
        }
        public WebIOParams.Gate Gate
        {
            get
            {
                return this.g;
            }
        }
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (p == null) return;
            if (g == null || g.Group == 0) return;
            // Each gate with a Group owns three consecutive output bits: open, close, lock. Group
            // 1 uses bits 0-2, group 4 uses bits 9-11.
            int bit = (g.Group - 1) * 3;
            bool state = true;
            if (sender == toolStripButton2) bit++;
            else
            {
                if (sender == toolStripButton3) bit += 2;
            }
            // Lock is a latched output that follows the button's check state, while Open and Close
            // are pulses that last RelayTimeout milliseconds.
            if (sender == toolStripButton3)
            {
                // CheckOnClick has already toggled Checked before this handler runs, so the bit is
                // driven to the inverse of the new check state.
                state = !toolStripButton3.Checked;
                p.SetOutBit(bit, state);
            }
            else
            {
                p.SetOutBit(bit, state);
                // This sleep runs on the UI thread, so the panel stays unresponsive for the whole
                // pulse.
                System.Threading.Thread.Sleep(p.RelayTimeout);
                p.SetOutBit(bit, !state);
            }
        }

        WebIOParams p;
        public void SetParams(WebIOParams wprm, int idx)
        {
            p = wprm;
            SetGate(wprm.Gates[idx]);
        }

        private delegate void PerformClickDelegate();

        PerformClickDelegate pclick;
        /// <summary>
        /// Invoke marshals the click onto the control's thread, so this can be called from a worker
        /// thread. The handle must already exist, or Invoke throws.
        /// </summary>
        public void Open()
        {
            if(pclick==null) pclick=new PerformClickDelegate(toolStripButton1.PerformClick);
            this.Invoke(pclick);
        }

        PerformClickDelegate lockclick;
        public void PressLock()
        {
           if(lockclick==null) lockclick=new PerformClickDelegate(toolStripButton3.PerformClick);
           this.Invoke(lockclick);
        }
    }
}
