/*
 * A modal editor opens In2OutForm for the WebIOParams being edited, with one drop-down per input
 * holding "—" followed by that object's gates. OK returns a new int array. Cancel, or a context
 * with no WebIOParams instance, returns the value unchanged. A stored g from 1 to the gate count
 * selects the g-th gate, and Result stores that gate's Index.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace com.bratanix {
   /// <summary>
   /// Edits WebIOParams.In2Out: for each input, the gate it counts for (0 none, 1..6 the gate's Index).
   /// </summary>
   public class In2OutEditor: UITypeEditor {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
         return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
         WebIOParams wip = context == null ? null : context.Instance as WebIOParams;
         if (wip == null) return value;
         IWindowsFormsEditorService svc = provider == null ? null :
            provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
         using (In2OutForm frm = new In2OutForm(wip.Gates, value as int[])) {
            DialogResult r = svc != null ? svc.ShowDialog(frm) : frm.ShowDialog();
            return r == DialogResult.OK ? frm.Result : value;
         }
      }
   }

   public class In2OutForm: Form {
      private const string STR_NONE = "—";
      private TableLayoutPanel table;
      private Button okButton;
      private Button cancelButton;
      private ComboBox[] combos;

      public In2OutForm(WebIOParams.Gate[] gates, int[] map) {
         InitializeComponent();
         for (int i = 0; i < combos.Length; i++) {
            combos[i].Items.Add(STR_NONE);
            combos[i].Items.AddRange(gates);
            int g = map != null && i < map.Length ? map[i] : 0;
            // A value outside 1 to gates.Length, or a missing entry when map is shorter than the
            // number of inputs, selects "—". For example, map {2, 9} with six gates selects the
            // second gate for input 1 and "—" for input 2.
            combos[i].SelectedIndex = g > 0 && g <= gates.Length ? g : 0;
         }
      }

      /// <summary>
      /// A new array with the chosen gate index of each input.
      /// </summary>
      public int[] Result {
         get {
            int[] r = new int[combos.Length];
            for (int i = 0; i < combos.Length; i++) {
               // The "—" entry is a string, so the as cast yields null and that input gets 0.
               WebIOParams.Gate g = combos[i].SelectedItem as WebIOParams.Gate;
               r[i] = g == null ? 0 : g.Index;
            }
            return r;
         }
      }

      private void InitializeComponent() {
         table = new System.Windows.Forms.TableLayoutPanel();
         okButton = new System.Windows.Forms.Button();
         cancelButton = new System.Windows.Forms.Button();
         combos = new System.Windows.Forms.ComboBox[WebIOParams.INPUTS_PER_DEVICE];
         table.SuspendLayout();
         this.SuspendLayout();
         // 
         // table
         // 
         table.ColumnCount = 2;
         table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
         table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         table.Location = new System.Drawing.Point(9, 9);
         table.Name = "table";
         table.RowCount = combos.Length;
         table.Size = new System.Drawing.Size(290, 27 * combos.Length);
         for (int i = 0; i < combos.Length; i++) {
            Label l = new System.Windows.Forms.Label();
            l.Anchor = System.Windows.Forms.AnchorStyles.Left;
            l.AutoSize = true;
            l.Text = string.Format("Αισθητήρας {0}", i + 1);
            combos[i] = new System.Windows.Forms.ComboBox();
            combos[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            combos[i].Dock = System.Windows.Forms.DockStyle.Fill;
            combos[i].Name = string.Format("gate{0}", i + 1);
            combos[i].TabIndex = i;
            table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            table.Controls.Add(l, 0, i);
            table.Controls.Add(combos[i], 1, i);
         }
         // 
         // okButton
         // 
         okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         okButton.Location = new System.Drawing.Point(143, 27 * combos.Length + 18);
         okButton.Name = "okButton";
         okButton.Size = new System.Drawing.Size(75, 25);
         okButton.TabIndex = combos.Length;
         okButton.Text = "ΟΚ";
         // 
         // cancelButton
         // 
         cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         cancelButton.Location = new System.Drawing.Point(224, 27 * combos.Length + 18);
         cancelButton.Name = "cancelButton";
         cancelButton.Size = new System.Drawing.Size(75, 25);
         cancelButton.TabIndex = combos.Length + 1;
         cancelButton.Text = "Άκυρο";
         // 
         // In2OutForm
         // 
         this.AcceptButton = okButton;
         this.CancelButton = cancelButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(308, 27 * combos.Length + 52);
         this.Controls.Add(table);
         this.Controls.Add(okButton);
         this.Controls.Add(cancelButton);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "In2OutForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Αντιστοίχιση αισθητήρων σε πύλες";
         table.ResumeLayout(false);
         table.PerformLayout();
         this.ResumeLayout(false);
      }
   }
}
