/*
 * Shows one gate as a caption above Open, Close and Lock buttons, and turns button presses into
 * output-bit changes on the gate's device. SetParams binds a device and a gate, and the panel is
 * enabled only when that gate has an output group. Every click runs through GateButton_Click into
 * WebIOParams.SetOutBit. Open and PressLock press the buttons from any thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

namespace com.bratanix
{
    public class GatePanel : UserControl
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip ts2;
        private System.Windows.Forms.ToolStripButton openButton;
        private System.Windows.Forms.ToolStripButton closeButton;
        private System.Windows.Forms.ToolStripButton lockButton;
        private System.Windows.Forms.ToolStrip ts1;
        private System.Windows.Forms.ToolStripLabel label;

        WebIOParams.Gate g;

        public GatePanel()
        {
            InitializeComponent();
            // The panel stays disabled until SetParams binds a gate that has a nonzero Group.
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
            this.openButton = new System.Windows.Forms.ToolStripButton();
            this.closeButton = new System.Windows.Forms.ToolStripButton();
            this.lockButton = new System.Windows.Forms.ToolStripButton();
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
                this.openButton,
                this.closeButton,
                this.lockButton});
            this.ts2.Location = new System.Drawing.Point(0, 25);
            this.ts2.Name = "ts2";
            this.ts2.Size = new System.Drawing.Size(125, 25);
            this.ts2.TabIndex = 4;
            this.ts2.Text = "toolStrip2";
            // 
            // openButton
            // 
            this.openButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.openButton.Image = ((System.Drawing.Image)(resources.GetObject("openButton.Image")));
            this.openButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(40, 22);
            this.openButton.Text = "Open";
            this.openButton.Click += new System.EventHandler(this.GateButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.closeButton.Image = ((System.Drawing.Image)(resources.GetObject("closeButton.Image")));
            this.closeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(40, 22);
            this.closeButton.Text = "Close";
            this.closeButton.Click += new System.EventHandler(this.GateButton_Click);
            // 
            // lockButton
            // 
            this.lockButton.Checked = true;
            this.lockButton.CheckOnClick = true;
            this.lockButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.lockButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lockButton.Image = ((System.Drawing.Image)(resources.GetObject("lockButton.Image")));
            this.lockButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lockButton.Name = "lockButton";
            this.lockButton.Size = new System.Drawing.Size(36, 19);
            this.lockButton.Text = "Lock";
            this.lockButton.Click += new System.EventHandler(this.GateButton_Click);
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
        /// A null gate or Group 0 leaves the panel disabled with an empty or plain caption, and
        /// disabling also clears the Lock check.
        /// </summary>
        private void SetGate(WebIOParams.Gate g)
        {
            this.g = g;
            label.Text =g!=null ? g.Name : string.Empty;
            this.Enabled = g!=null && g.Group != 0;
            if(!this.Enabled) lockButton.Checked = false;
        }
        public WebIOParams.Gate Gate
        {
            get
            {
                return this.g;
            }
        }
        private void GateButton_Click(object sender, EventArgs e)
        {
            if (p == null) return;
            if (g == null || g.Group == 0) return;
            // Each output group owns three consecutive bits, in the order open, close, lock. For
            // example, Group 2 gives bit 3 for Open, 4 for Close and 5 for Lock.
            int bit = (g.Group - 1) * 3;
            bool state = true;
            if (sender == closeButton) bit++;
            else
            {
                if (sender == lockButton) bit += 2;
            }
            // Lock is a level output. Its bit is set to the inverse of the button's checked state
            // and stays that way.
            if (sender == lockButton)
            {
                state = !lockButton.Checked;
                p.SetOutBit(bit, state);
            }
            else
            {
                // Open and Close are pulses. The bit is set, the calling thread sleeps for
                // RelayTimeout milliseconds, and then the bit is cleared.
                p.SetOutBit(bit, state);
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
        public void Open()
        {
            // Invoke runs PerformClick on the thread that owns the control, so other threads
            // trigger the same path a mouse click does. The delegate is created on first use and
            // reused after that.
            if(pclick==null) pclick=new PerformClickDelegate(openButton.PerformClick);
            this.Invoke(pclick);
        }

        PerformClickDelegate lockclick;
        public void PressLock()
        {
           if(lockclick==null) lockclick=new PerformClickDelegate(lockButton.PerformClick);
           this.Invoke(lockclick);
        }
    }
}
