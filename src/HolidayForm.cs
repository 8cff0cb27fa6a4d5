/*
 * Loads every HOLIDAYS row into the list box, ordered by day, and lets the user add, replace or
 * remove items with the date picker and the yearly check box. Selecting an item copies its values
 * into those editors. Nothing is written until OK. Then, in one transaction, all rows are deleted
 * and the list is inserted again, so the table ends up holding exactly the list's items.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace com.bratanix {
   /// <summary>
   /// Lists the HOLIDAYS rows and writes back the whole list on OK.
   /// </summary>
   public class HolidayForm: Form {
      private ListBox list;
      private DateTimePicker dayPicker;
      private CheckBox everyYear;
      private Button addButton;
      private Button changeButton;
      private Button removeButton;
      private Button okButton;
      private Button cancelButton;

      /// <summary>
      /// The list box shows each item through ToString. A yearly holiday drops the year from its
      /// text, although Day still keeps the year.
      /// </summary>
      private class Holiday {
         public DateTime Day;
         public bool Recursive;
         public override string ToString() {
            return Recursive ? Day.ToString("dd/MM") + " (κάθε χρόνο)" : Day.ToString("dd/MM/yyyy");
         }
      }

      public HolidayForm() {
         InitializeComponent();
         // DAY is cut to its date, and any nonzero RECURSIVE value counts as yearly.
         using (SQLiteCommand cmd = new SQLiteCommand("SELECT DAY, RECURSIVE FROM HOLIDAYS ORDER BY DAY", iFunc.DB))
         using (SQLiteDataReader rd = cmd.ExecuteReader())
            while (rd.Read())
               list.Items.Add(new Holiday { Day = Convert.ToDateTime(rd["DAY"]).Date, Recursive = Convert.ToInt32(rd["RECURSIVE"]) != 0 });
      }

      private void list_SelectedIndexChanged(object sender, EventArgs e) {
         Holiday h = list.SelectedItem as Holiday;
         if (h == null) return;
         dayPicker.Value = h.Day;
         everyYear.Checked = h.Recursive;
      }

      private void addButton_Click(object sender, EventArgs e) {
         // Adds the item even when an equal one already exists, then selects it. Selecting raises
         // list_SelectedIndexChanged, which writes the same values back into the editors.
         list.SelectedIndex = list.Items.Add(new Holiday { Day = dayPicker.Value.Date, Recursive = everyYear.Checked });
      }

      private void changeButton_Click(object sender, EventArgs e) {
         int i = list.SelectedIndex;
         if (i < 0) return;
         // Replaces the selected item with a new Holiday built from the editors. Nothing happens
         // when no item is selected.
         list.Items[i] = new Holiday { Day = dayPicker.Value.Date, Recursive = everyYear.Checked };
      }

      private void removeButton_Click(object sender, EventArgs e) {
         if (list.SelectedIndex >= 0) list.Items.RemoveAt(list.SelectedIndex);
      }

      private void okButton_Click(object sender, EventArgs e) {
         // The delete and every insert share transaction tr. If a statement throws, Commit is
         // skipped and disposing tr rolls back, so the old rows remain and the form stays open.
         using (SQLiteTransaction tr = iFunc.DB.BeginTransaction()) {
            using (SQLiteCommand del = new SQLiteCommand("DELETE FROM HOLIDAYS", iFunc.DB, tr))
               del.ExecuteNonQuery();
            using (SQLiteCommand ins = new SQLiteCommand("INSERT INTO HOLIDAYS (DAY, RECURSIVE) VALUES (@DAY, @RECURSIVE)", iFunc.DB, tr)) {
               // The parameters are created once, and only their values change for each row.
               ins.Parameters.Add(new SQLiteParameter("DAY", DbType.DateTime));
               ins.Parameters.Add(new SQLiteParameter("RECURSIVE", DbType.Int32));
               foreach (Holiday h in list.Items) {
                  ins.Parameters["DAY"].Value = h.Day;
                  ins.Parameters["RECURSIVE"].Value = h.Recursive ? 1 : 0;
                  ins.ExecuteNonQuery();
               }
            }
            tr.Commit();
         }
         // okButton has no DialogResult of its own, so the form closes only here, after the
         // commit.
         DialogResult = DialogResult.OK;
      }

      private void InitializeComponent() {
         list = new System.Windows.Forms.ListBox();
         dayPicker = new System.Windows.Forms.DateTimePicker();
         everyYear = new System.Windows.Forms.CheckBox();
         addButton = new System.Windows.Forms.Button();
         changeButton = new System.Windows.Forms.Button();
         removeButton = new System.Windows.Forms.Button();
         okButton = new System.Windows.Forms.Button();
         cancelButton = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // list
         // 
         list.Location = new System.Drawing.Point(12, 12);
         list.Name = "list";
         list.Size = new System.Drawing.Size(160, 212);
         list.TabIndex = 0;
         list.SelectedIndexChanged += new System.EventHandler(this.list_SelectedIndexChanged);
         // 
         // dayPicker
         // 
         dayPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
         dayPicker.Location = new System.Drawing.Point(184, 12);
         dayPicker.Name = "dayPicker";
         dayPicker.Size = new System.Drawing.Size(120, 20);
         dayPicker.TabIndex = 1;
         // 
         // everyYear
         // 
         everyYear.AutoSize = true;
         everyYear.Location = new System.Drawing.Point(184, 40);
         everyYear.Name = "everyYear";
         everyYear.TabIndex = 2;
         everyYear.Text = "Κάθε χρόνο";
         everyYear.UseVisualStyleBackColor = true;
         // 
         // addButton
         // 
         addButton.Location = new System.Drawing.Point(184, 70);
         addButton.Name = "addButton";
         addButton.Size = new System.Drawing.Size(120, 25);
         addButton.TabIndex = 3;
         addButton.Text = "Προσθήκη";
         addButton.Click += new System.EventHandler(this.addButton_Click);
         // 
         // changeButton
         // 
         changeButton.Location = new System.Drawing.Point(184, 101);
         changeButton.Name = "changeButton";
         changeButton.Size = new System.Drawing.Size(120, 25);
         changeButton.TabIndex = 4;
         changeButton.Text = "Αλλαγή";
         changeButton.Click += new System.EventHandler(this.changeButton_Click);
         // 
         // removeButton
         // 
         removeButton.Location = new System.Drawing.Point(184, 132);
         removeButton.Name = "removeButton";
         removeButton.Size = new System.Drawing.Size(120, 25);
         removeButton.TabIndex = 5;
         removeButton.Text = "Διαγραφή";
         removeButton.Click += new System.EventHandler(this.removeButton_Click);
         // 
         // okButton
         // 
         okButton.Location = new System.Drawing.Point(148, 236);
         okButton.Name = "okButton";
         okButton.Size = new System.Drawing.Size(75, 25);
         okButton.TabIndex = 6;
         okButton.Text = "ΟΚ";
         okButton.Click += new System.EventHandler(this.okButton_Click);
         // 
         // cancelButton
         // 
         cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         cancelButton.Location = new System.Drawing.Point(229, 236);
         cancelButton.Name = "cancelButton";
         cancelButton.Size = new System.Drawing.Size(75, 25);
         cancelButton.TabIndex = 7;
         cancelButton.Text = "Άκυρο";
         // 
         // HolidayForm
         // 
         this.AcceptButton = okButton;
         this.CancelButton = cancelButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(316, 273);
         this.Controls.Add(list);
         this.Controls.Add(dayPicker);
         this.Controls.Add(everyYear);
         this.Controls.Add(addButton);
         this.Controls.Add(changeButton);
         this.Controls.Add(removeButton);
         this.Controls.Add(okButton);
         this.Controls.Add(cancelButton);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "HolidayForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Αργίες";
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
