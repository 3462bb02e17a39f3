/*
 * Holds one model per integer person key in memory; Add replaces any model already stored for that
 * key, and Clear empties it.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ.Qst2021
{
	public class QstDataCache
	{
		public void Clear()
		{
			_cache.Clear();
		}

		public void Add(int pers, IQstModel model)
		{
			if (_cache.ContainsKey(pers))
			{
				_cache.Remove(pers);
			}
			_cache.Add(pers, model);
		}

		public bool TryGetValue(int pers, out IQstModel model)
		{
			return _cache.TryGetValue(pers, out model);
		}

		readonly Dictionary<int, IQstModel> _cache = new Dictionary<int, IQstModel>();
	}
}
