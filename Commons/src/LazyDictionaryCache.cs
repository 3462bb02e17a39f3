using System;
using System.Collections.Generic;

namespace Commons
{
	/// <summary>
	/// A dictionary that is filled by the given loader on the first lookup; keys it does not hold give default.
	/// </summary>
	public class LazyDictionaryCache<TKey, TValue>
	{
		private Func<Dictionary<TKey, TValue>> _loader;
		private Dictionary<TKey, TValue> _items;

		public LazyDictionaryCache<TKey, TValue> Load(Func<Dictionary<TKey, TValue>> loader)
		{
			_loader = loader;
			_items = null;
			return this;
		}

		public TValue Get(TKey key)
		{
			return GetCache().TryGetValue(key, out var value) ? value : default(TValue);
		}

		/// <summary>
		/// The whole dictionary, loaded on first use.
		/// </summary>
		public Dictionary<TKey, TValue> GetCache()
		{
			if (_items == null)
			{
				_items = _loader();
			}
			return _items;
		}
	}
}
