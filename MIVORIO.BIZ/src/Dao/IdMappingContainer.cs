/*
 * Groups mapping entries under one hist key and answers lookups over them: the entry for a
 * LohncodePerson, the non-null lohncode keys, and per-category keys and ids. Callers fill it
 * through AddEntry, which returns the container so calls can be chained. The Get...Lohncode
 * methods pick the entry whose Ahv, Fak, Pk, Suva or Bvg property is set. The Get...Ids methods
 * collect those records' ids in insertion order.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using static Commons.API.Data;

namespace MIVORIO.BIZ.Dao
{
	public class IdMappingContainer
	{
		public List<IdMappingContainerEntry> Entries { get; } = new List<IdMappingContainerEntry>();

		public IdMappingContainer(int histKey)
		{
			LcHistKey = histKey;
		}

		public int LcHistKey { get; }

		public IdMappingContainer AddEntry(IdMappingContainerEntry entry)
		{
			// Null entries are dropped, so the queries below can dereference every element.
			if(entry != null)
				Entries.Add(entry);

			return this;
		}

		public IdMappingContainerEntry GetEntry(LohncodePerson lcp)
		{
			// The first match in insertion order wins when several entries share the same
			// VersCtrl; null when none matches.
			return Entries?.FirstOrDefault(t => t.VersCtrl.Equals(lcp));
		}

		public List<ILohnCodeKey> GetLohncodekeys()
		{
			// Entries without a key are skipped, so the list can be shorter than Entries.
			return Entries?.Where(w => w.LohncodesKey != null).Select(t => t.LohncodesKey).ToList();
		}

		public ILohnCodeKey GetAhvLohncode()
		{
			// SingleOrDefault gives null when no entry has Ahv set and throws
			// InvalidOperationException when two or more do. The same holds for the four methods
			// below. The result is also null if the matching entry has no LohncodesKey.
			return Entries.Where(item => item.Ahv != null).Select(item => item.LohncodesKey).SingleOrDefault();
		}

		public ILohnCodeKey GetFakLohncode()
		{
			return Entries.Where(item => item.Fak != null).Select(item => item.LohncodesKey).SingleOrDefault();
		}

		public ILohnCodeKey GetPkLohncode()
		{
			return Entries.Where(item => item.Pk != null).Select(item => item.LohncodesKey).SingleOrDefault();
		}

		public ILohnCodeKey GetSuvaLohncode()
		{
			return Entries.Where(item => item.Suva != null).Select(item => item.LohncodesKey).SingleOrDefault();
		}

		public ILohnCodeKey GetBvgLohncode()
		{
			return Entries.Where(item => item.Bvg != null).Select(item => item.LohncodesKey).SingleOrDefault();
		}

		public List<int> GetDynAhvIds()
		{
			// One id per entry with Ahv set, duplicates kept; an empty list when there is none.
			return Entries.Where(item => item.Ahv != null).Select(item => item.Ahv.Id).ToList();
		}

		public List<int> GetDynFakIds()
		{
			return Entries.Where(item => item.Fak != null).Select(item => item.Fak.Id).ToList();
		}

		public List<int> GetDynPkIds()
		{
			return Entries.Where(item => item.Pk != null).Select(item => item.Pk.Id).ToList();
		}

		public List<int> GetDynSuvaIds()
		{
			return Entries.Where(item => item.Suva != null).Select(item => item.Suva.Id).ToList();
		}

		public List<int> GetBvgIds()
		{
			return Entries.Where(item => item.Bvg != null).Select(item => item.Bvg.Id).ToList();
		}
	}
}
