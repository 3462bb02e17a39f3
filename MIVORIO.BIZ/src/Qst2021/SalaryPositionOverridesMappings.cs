/*
 * Collects LoaStruct items under a fixed set of seven keys and sums each key's items as ansatz
 * times einheit. Add and Load fill the lists, and items for any other key are dropped. Lookups
 * report false for a known key with no items, so a list of keys can fall through to the next
 * candidate.
 */
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Qst2021
{
	public class SalaryPositionOverridesMappings
	{
		// based on Lohnarten
		readonly Dictionary<double, List<LoaStruct>> _values = new Dictionary<double, List<LoaStruct>>
		                                                       {
			                                                       {50740d, new List<LoaStruct>()}
			                                                       , {50730d, new List<LoaStruct>()}
			                                                       , {92000d, new List<LoaStruct>()}
			                                                       , {50751d, new List<LoaStruct>()}
			                                                       , {50752d, new List<LoaStruct>()}
			                                                       , {100300d, new List<LoaStruct>()}
			                                                       , {100400d, new List<LoaStruct>()}
		                                                       };

		public SalaryPositionOverridesMappings()
		{
		}

		/// <summary>
		/// Unlike Load, this applies no vorerfkey filter; an unknown key is ignored silently.
		/// </summary>
		public void Add(double key, LoaStruct loa)
		{
			if (_values.TryGetValue(key, out var l))
			{
				l.Add(loa);
			}
		}

		public void Load(SortedList<double, LoaStruct> input)
		{
			// Only items with vorerfkey above 0 under a known key are kept; calling Load again
			// appends, so repeated items accumulate.
			foreach (var item in input.Where(item => item.Value.vorerfkey > 0 && _values.ContainsKey(item.Key)))
			{
				_values[item.Key]
					.Add(item.Value);
			}
		}

		/// <summary>
		/// Tries the keys in list order and returns the first that has items. For keys 50740 then
		/// 50730, with only 50730 filled, the result is 50730's sum.
		/// </summary>
		public bool TryGetValue(List<double> keys, out double value)
		{
			foreach (var key in keys)
			{
				if (TryGetValue(key, out var val))
				{
					value = val;
					return true;
				}
			}

			value = 0;
			return false;
		}

		public bool TryGetValue(double key, out double value)
		{
			if (_values.TryGetValue(key, out var r) && r != null)
			{
				if (r.Count == 0)
				{
					value = 0;
					return false;
				}

				// Both fields are parsed with the invariant culture, so ansatz "12.5" and einheit
				// "2" give 25. All item products are added together, and text that does not parse
				// throws.
				value = r
					.Select(v => new {v, ansatz = double.Parse(v.ansatz, System.Globalization.CultureInfo.InvariantCulture)})
					.Select(a => new {a, einheit = double.Parse(a.v.einheit, System.Globalization.CultureInfo.InvariantCulture)})
					.Select(a => a.a.ansatz * a.einheit)
					.Sum();

				return true;
			}

			value = 0;
			return false;
		}
	}
}
