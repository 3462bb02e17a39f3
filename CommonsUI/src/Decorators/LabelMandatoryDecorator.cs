/*
 * Marks controls as mandatory by appending an asterisk to their Text. Null entries are skipped,
 * and decorating the same control twice appends two asterisks.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace CommonsUI.Decorators
{
	public class LabelMandatoryDecorator : IDecorator<BaseControl>
	{		
		public void Decorate(List<BaseControl> ctrls) 
        {
            ctrls.ForEach(Decorate);
		}

        public void Decorate(BaseControl ctrl)
        {
            if (ctrl == null)
            {
                return;
            }
            ctrl.Text += '*';
        }
    }
}
