/*
 * Finds a tree node by passing each node's Tag through the converter and comparing the result with
 * object.Equals.
 */
using System;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace CommonsUI.Extensions {
	static class TreeListExtensions {
		public static TreeListNode FindByTag<T>(this TreeList list, T value, Func<object, T> converter)
		{
			return list.FindNode(n => object.Equals(converter(n.Tag), value));
		}
	}
}
