/*
 * Property-grid editor that shows the machine's serial port names in a drop-down list and returns
 * the clicked one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IncaLib {
   /// <summary>
   /// Drops down the serial ports of the machine; the grid still accepts a typed name.
   /// </summary>
   public class PortNameEditor: UITypeEditor {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
         return UITypeEditorEditStyle.DropDown;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
         IWindowsFormsEditorService svc = provider == null ? null :
            provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
         // Without the editor service there is no drop-down to show, so the value passes through
         // unchanged.
         if (svc == null) return value;

         using (ListBox list = new ListBox()) {
            list.BorderStyle = BorderStyle.None;
            list.Items.AddRange(SerialPort.GetPortNames());
            list.SelectedItem = value;
            // The list is sized for one to ten rows plus 4 pixels: with 13-pixel rows, 3 ports
            // give 43, none give 17 and 25 give 134.
            list.Height = list.ItemHeight * Math.Max(1, Math.Min(list.Items.Count, 10)) + 4;
            list.Click += delegate { svc.CloseDropDown(); };
            svc.DropDownControl(list);
            // When nothing is selected, for example because the current value is not among the
            // ports, the old value is returned.
            return list.SelectedItem ?? value;
         }
      }
   }
}
