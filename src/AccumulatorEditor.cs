/*
 * A modal property-grid editor opens AccumulatorForm on a map from sign number to a list of areas.
 * It returns the form's Result only on OK; otherwise it returns the value it was given. The form
 * keeps its own copy of the map, lists up to nine areas by display index, and checks the areas
 * stored for the sign shown in the spinner. Changing the sign saves the previous sign's checks
 * before loading the new one, and OK saves the current sign's checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using com.bratanix;

namespace IncaLib.Lists {
   /// <summary>
   /// Edits GlobalParams.Accumulators: for each sign, the areas whose free spaces it sums.
   /// </summary>
   public class AccumulatorEditor: UITypeEditor {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
         return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
         // With no editor service, the form is shown with a plain ShowDialog.
         IWindowsFormsEditorService svc = provider == null ? null :
            provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
         using (AccumulatorForm frm = new AccumulatorForm(value as Dictionary<int, List<WebIOParams>>)) {
            DialogResult r = svc != null ? svc.ShowDialog(frm) : frm.ShowDialog();
            return r == DialogResult.OK ? frm.Result : value;
         }
      }
   }

   public class AccumulatorForm: Form {
      private Label label1;
      private NumericUpDown sign;
      private Label label2;
      private CheckedListBox areas;
      private Button okButton;
      private Button cancelButton;
      private readonly List<WebIOParams> areaList = new List<WebIOParams>();
      private readonly Dictionary<int, List<WebIOParams>> result = new Dictionary<int, List<WebIOParams>>();
      private int current;

      public AccumulatorForm(Dictionary<int, List<WebIOParams>> acc) {
         InitializeComponent();
         // The dictionary and each list are copied, so the returned Result shares no list with the
         // value that was passed in.
         if (acc != null)
            foreach (var a in acc)
               result.Add(a.Key, new List<WebIOParams>(a.Value));

         // Display indices 1 to 9 are probed and gaps are skipped. Row i of the checked list
         // therefore maps to areaList[i], not to display index i+1.
         for (int i = 1; i <= 9; i++) {
            WebIOParams wip = WebIOParams.GetByDisplayIndex(i);
            if (wip == null) continue;
            areaList.Add(wip);
            areas.Items.Add(string.Format("{0}. {1}", i, wip.RoomName));
         }

         sign.Maximum = WebIOParams.MAXSCRID;
         current = (int)sign.Value;
         ShowSign();
      }

      /// <summary>
      /// A new dictionary; signs with no areas are left out.
      /// </summary>
      public Dictionary<int, List<WebIOParams>> Result {
         get { return result; }
      }

      private void ShowSign() {
         List<WebIOParams> l;
         // TryGetValue leaves l null for a sign with no stored areas, which unchecks every row.
         result.TryGetValue(current, out l);
         for (int i = 0; i < areaList.Count; i++)
            areas.SetItemChecked(i, l != null && l.Contains(areaList[i]));
      }

      private void StoreSign() {
         List<WebIOParams> l = new List<WebIOParams>();
         for (int i = 0; i < areaList.Count; i++)
            if (areas.GetItemChecked(i)) l.Add(areaList[i]);
         // For example, clearing every box for sign 3 removes key 3, so Result never holds an
         // empty list.
         if (l.Count > 0) result[current] = l;
         else result.Remove(current);
      }

      /// <summary>
      /// StoreSign must run while current still names the old sign; otherwise the old sign's checks
      /// would be saved under the new one.
      /// </summary>
      private void sign_ValueChanged(object sender, EventArgs e) {
         StoreSign();
         current = (int)sign.Value;
         ShowSign();
      }

      /// <summary>
      /// Without this call, the shown sign's checks would be stored only on a sign change. The
      /// button's DialogResult closes the form after this handler.
      /// </summary>
      private void okButton_Click(object sender, EventArgs e) {
         StoreSign();
      }

      private void InitializeComponent() {
         label1 = new System.Windows.Forms.Label();
         sign = new System.Windows.Forms.NumericUpDown();
         label2 = new System.Windows.Forms.Label();
         areas = new System.Windows.Forms.CheckedListBox();
         okButton = new System.Windows.Forms.Button();
         cancelButton = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(sign)).BeginInit();
         this.SuspendLayout();
         // 
         // label1
         // 
         label1.AutoSize = true;
         label1.Location = new System.Drawing.Point(9, 12);
         label1.Name = "label1";
         label1.Text = "Πινακίδα";
         // 
         // sign
         // 
         sign.Location = new System.Drawing.Point(80, 9);
         sign.Minimum = 1;
         sign.Name = "sign";
         sign.Size = new System.Drawing.Size(60, 20);
         sign.TabIndex = 0;
         sign.Value = 1;
         sign.ValueChanged += new System.EventHandler(this.sign_ValueChanged);
         // 
         // label2
         // 
         label2.AutoSize = true;
         label2.Location = new System.Drawing.Point(9, 40);
         label2.Name = "label2";
         label2.Text = "Χώροι";
         // 
         // areas
         // 
         areas.CheckOnClick = true;
         areas.Location = new System.Drawing.Point(12, 58);
         areas.Name = "areas";
         areas.Size = new System.Drawing.Size(236, 139);
         areas.TabIndex = 1;
         // 
         // okButton
         // 
         okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         okButton.Location = new System.Drawing.Point(92, 207);
         okButton.Name = "okButton";
         okButton.Size = new System.Drawing.Size(75, 25);
         okButton.TabIndex = 2;
         okButton.Text = "ΟΚ";
         okButton.Click += new System.EventHandler(this.okButton_Click);
         // 
         // cancelButton
         // 
         cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         cancelButton.Location = new System.Drawing.Point(173, 207);
         cancelButton.Name = "cancelButton";
         cancelButton.Size = new System.Drawing.Size(75, 25);
         cancelButton.TabIndex = 3;
         cancelButton.Text = "Άκυρο";
         // 
         // AccumulatorForm
         // 
         this.AcceptButton = okButton;
         this.CancelButton = cancelButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(260, 244);
         this.Controls.Add(label1);
         this.Controls.Add(sign);
         this.Controls.Add(label2);
         this.Controls.Add(areas);
         this.Controls.Add(okButton);
         this.Controls.Add(cancelButton);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AccumulatorForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Πινακίδες-Αθροιστές";
         ((System.ComponentModel.ISupportInitialize)(sign)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
