/*
 * A control for one area that shows the name, a "counter / capacity" label and a sensor light, and
 * lets the user record a manual entrance or exit. SetParams binds it to a WebIOParams, passes the
 * control to it, and lays out one GatePanel per gate. UpdateCounter and SetState can be called
 * from any thread and marshal themselves onto the UI thread. The in and out buttons change
 * p.Counter and then pass the movement to UpdateDBFuncVar, if one is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.bratanix
{
    /// <summary>
    /// Shows one area: its name, counter and capacity, the sensor light, a manual entrance or
    /// exit of a quantity, and a GatePanel for each real gate of its unit.
    /// </summary>
    public class WebIOPanel : UserControl
    {
        private System.Windows.Forms.Label name;
        private System.Windows.Forms.Label counter;
        private System.Windows.Forms.Panel light;
        private System.Windows.Forms.NumericUpDown quantity;
        private System.Windows.Forms.Button inButton;
        private System.Windows.Forms.Button outButton;

        /// <summary>
        /// manual_Click calls this with iidx 0 and a null gate, together with the direction, the
        /// quantity and the bound parameters.
        /// </summary>
        public delegate void UpdateDBFunc(int iidx, WebIOParams.Gate g, bool entrance, int qua, WebIOParams wprm);
        public UpdateDBFunc UpdateDBFuncVar;

        WebIOParams p;
        /// <summary>
        /// The entries stay null until SetParams fills them. Gates returns this same array.
        /// </summary>
        GatePanel[] gates = new GatePanel[WebIOParams.REAL_GATES_PER_DEVICE];

        public WebIOPanel()
        {
            InitializeComponent();
        }

        private IContainer components = null;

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
            this.name = new System.Windows.Forms.Label();
            this.counter = new System.Windows.Forms.Label();
            this.light = new System.Windows.Forms.Panel();
            this.quantity = new System.Windows.Forms.NumericUpDown();
            this.inButton = new System.Windows.Forms.Button();
            this.outButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.quantity)).BeginInit();
            this.SuspendLayout();
            // 
            // name
            // 
            this.name.AutoEllipsis = true;
            this.name.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.name.Location = new System.Drawing.Point(4, 4);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(150, 20);
            this.name.TabIndex = 0;
            // 
            // counter
            // 
            this.counter.Location = new System.Drawing.Point(158, 4);
            this.counter.Name = "counter";
            this.counter.Size = new System.Drawing.Size(96, 20);
            this.counter.TabIndex = 1;
            this.counter.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // light
            // 
            this.light.BackColor = System.Drawing.Color.DarkGray;
            this.light.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.light.Location = new System.Drawing.Point(260, 5);
            this.light.Name = "light";
            this.light.Size = new System.Drawing.Size(14, 14);
            this.light.TabIndex = 2;
            // 
            // quantity
            // 
            this.quantity.Location = new System.Drawing.Point(4, 28);
            this.quantity.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.quantity.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.quantity.Name = "quantity";
            this.quantity.Size = new System.Drawing.Size(60, 20);
            this.quantity.TabIndex = 3;
            this.quantity.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // inButton
            // 
            this.inButton.Location = new System.Drawing.Point(70, 26);
            this.inButton.Name = "inButton";
            this.inButton.Size = new System.Drawing.Size(90, 24);
            this.inButton.TabIndex = 4;
            this.inButton.Text = "Είσοδος";
            this.inButton.Click += new System.EventHandler(this.manual_Click);
            // 
            // outButton
            // 
            this.outButton.Location = new System.Drawing.Point(166, 26);
            this.outButton.Name = "outButton";
            this.outButton.Size = new System.Drawing.Size(90, 24);
            this.outButton.TabIndex = 5;
            this.outButton.Text = "Έξοδος";
            this.outButton.Click += new System.EventHandler(this.manual_Click);
            // 
            // WebIOPanel
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.name);
            this.Controls.Add(this.counter);
            this.Controls.Add(this.light);
            this.Controls.Add(this.quantity);
            this.Controls.Add(this.inButton);
            this.Controls.Add(this.outButton);
            this.Name = "WebIOPanel";
            this.Size = new System.Drawing.Size(280, 160);
            ((System.ComponentModel.ISupportInitialize)(this.quantity)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The gate panels sit in two columns of two, below the manual entry row, at the size
        /// they scale to; the panel's height follows them.
        /// </summary>
        public void SetParams(WebIOParams wprm)
        {
            // SetParams must run before UpdateCounter, SetState or a button click, since those
            // read p.
            p = wprm;
            p.SetControl(this);
            name.Text = p.RoomName;
            UpdateCounter();
            for (int i = 0; i < WebIOParams.REAL_GATES_PER_DEVICE; i++)
            {
                gates[i] = new GatePanel();
                gates[i].Parent = this;
                // Gates fill two per row: i % 2 picks the column and i / 2 the row. For example, i
                // = 3 lands at x = 4 + Width + 4 and y = 54 + Height + 2.
                gates[i].Location = new Point(4 + (i % 2) * (gates[i].Width + 4), 54 + (i / 2) * (gates[i].Height + 2));
                gates[i].SetParams(wprm, i);
            }
            // The panel's height is set from the last gate's bottom edge plus a 4-pixel margin.
            Height = gates[WebIOParams.REAL_GATES_PER_DEVICE - 1].Bottom + 4;
        }

        public GatePanel[] Gates
        {
            get { return gates; }
        }

        /// <summary>
        /// Called from the polling threads too, so it hands itself to the UI thread.
        /// </summary>
        public void UpdateCounter()
        {
            if (InvokeRequired)
            {
                // BeginInvoke returns at once, so the label shows p.Counter as it is when the UI
                // thread runs the call, not as it was at the time of this call.
                BeginInvoke(new MethodInvoker(UpdateCounter));
                return;
            }
            counter.Text = string.Format("{0} / {1}", p.Counter, p.Capacity);
        }

        public void SetState(bool state)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(SetState), state);
                return;
            }
            // Lime green means the state is true, and dark gray, the designer's starting colour,
            // means it is false.
            light.BackColor = state ? Color.LimeGreen : Color.DarkGray;
        }

        /// <summary>
        /// A manual entrance or exit: the counter changes by the quantity, then the movement is
        /// logged with sensor 0 and no gate.
        /// </summary>
        private void manual_Click(object sender, EventArgs e)
        {
            // Mono's NumericUpDown may not have taken the typed text yet, so the panel takes it first.
            int typed;
            if (int.TryParse(quantity.Text, out typed))
                quantity.Value = Math.Max(quantity.Minimum, Math.Min(quantity.Maximum, typed));
            int qua = (int)quantity.Value;
            // Both buttons share this handler, and the sender decides the direction.
            bool entrance = sender == inButton;
            p.Counter += entrance ? qua : -qua;
            // Without a delegate the counter still changes, but nothing is logged.
            if (UpdateDBFuncVar != null) UpdateDBFuncVar(0, null, entrance, qua, p);
        }
    }
}
