/*
 * Composite XPO key of a sal_familienak reference plus the integers zeile and zulagenart. The
 * constructor rejects a null reference through Guard before it stores all three values.
 */
using Commons;
using DevExpress.Utils;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
	public struct FirmafamilienakKey
	{
		[Persistent("fk_familienak")]
		public sal_familienak fk_familienak;

		[Persistent("zeile")]
		public int zeile;

		[Persistent("zulagenart")]
		public int zulagenart;

		public FirmafamilienakKey(sal_familienak fk_familienak, int zeile, int zulagenart)
		{
			Guard.ArgumentNotNull(fk_familienak, "fk_familienak");

			this.fk_familienak = fk_familienak;
			this.zeile = zeile;
			this.zulagenart = zulagenart;
		}
	}
}
