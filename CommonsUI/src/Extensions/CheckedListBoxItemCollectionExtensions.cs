/*
 * Scans the items in order and returns the first one whose Value equals the given value under
 * object.Equals, or null when none matches.
 */
using DevExpress.XtraEditors.Controls;

namespace CommonsUI.Extensions {
	public static class CheckedListBoxItemCollectionExtensions {
		public static CheckedListBoxItem FindItemByValue<T>(this CheckedListBoxItemCollection collection, T value)
		{
			foreach (CheckedListBoxItem c in collection) {
				if (object.Equals(c.Value, value)) {
					return c;
				}
			}
			return null;
		}
	}
}	
