/*
 * Lets a property grid edit gate parameters in a modal dialog. It finds the ParamsBase behind the
 * property, either a Gates entry of a WebIOParams picked by the number after "Gate" or a Gate
 * instance itself, and hands it to ParamForm.Show.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bratanix {
   class GateEditor:UITypeEditor {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
         return UITypeEditorEditStyle.Modal;
      }
      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
         ParamsBase prm = null;
         if(context.Instance is WebIOParams) {
            if(!context.PropertyDescriptor.Name.StartsWith("Gate"))return null;
            int n=-1;
            // A property named Gate3 yields index 3 into Gates.
            int.TryParse(context.PropertyDescriptor.Name.Substring(4), out n);
            if(n < 0) return null;
            prm = (context.Instance as WebIOParams).Gates[n];
         } else {
            if(!(context.Instance is WebIOParams.Gate))return null;
            prm = context.Instance as ParamsBase;
         }
         if(prm == null)throw new Exception("Άγνωστος τύπος παραμέτρου");

         ParamForm.Show(ref prm);
         return prm;
      }
   }

}
