/*
 * Sets a date editor's minimum date to the current UTC time, fixed at the moment of decoration;
 * null controls are ignored.
 */
using System;
using DevExpress.XtraEditors;

namespace CommonsUI.Decorators
{
	public class DateEditFutureDecorator : IDecorator<DateEdit>
	{
        public void Decorate(DateEdit ctrl)
        {
            if (ctrl == null)
            {
                return;
            }
            ctrl.Properties.MinValue = DateTime.UtcNow;
        }
    }
}
