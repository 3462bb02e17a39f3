/*
 * Helpers for reading the sal_vrReWeExport view: they look up a column's index by name, build the
 * query filtered on LLKey, and pick one of four texts by language.
 */
using System.Linq;
using System.Collections.Generic;
using DevExpress.Xpo.DB;

using Commons.Exceptions;
using Commons;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public partial class ReWeExportData
	{
		private int GetColumIndex(System.Collections.Generic.Dictionary<string, int> columnNames, string name)
		{
			int index;

			if (columnNames.TryGetValue(name, out index))
			{
				return index;
			}

			// A missing column name throws instead of returning a fallback index, so a renamed
			// column stops the export.
			throw new Commons.Exceptions.ManagedException("Column['" + name + "'] not found");
		}

		private string GetQuery(int lohnlauf)
		{
			// Because lohnlauf is an int, the formatted SQL gets only a number.
			return string.Format("SELECT * from sal_vrReWeExport WHERE  LLKey = {0}", lohnlauf);
		}

		private string Get(Language language, string de, string fr, string it, string en)
		{
			switch (language)
			{
				case Language.German:
					return de?.SecureTrim();

				case Language.French:
					return fr?.SecureTrim();

				case Language.Italian:
					return it?.SecureTrim();

				case Language.English:
					return en?.SecureTrim();

				// Any other language falls back to the German text; a null text returns null.
				default:
					return de?.SecureTrim();
			}
		}
	}
}
