/*
 * Runs an action on the control's thread. UIThread queues it with BeginInvoke and returns at once,
 * UIThreadInvoke waits for it to finish, and both run it inline when already on that thread.
 */
using System;
using System.ComponentModel;

namespace CommonsUI.Extensions {
	public static class ControlExtensions {
		public static void UIThread(this ISynchronizeInvoke control, Action code)
		{
			if (control.InvokeRequired) {
				control.BeginInvoke(code, null);
			} else {
  				code.Invoke();
			}
		}

		public static void UIThreadInvoke(this ISynchronizeInvoke control, Action code)
		{
			if (control.InvokeRequired) {
				control.Invoke(code, null);
			} else {
  				code.Invoke();
			}
		}

	}
}
