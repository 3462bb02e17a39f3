/*
 * Composite XPO key of two integer columns, key_konto and fk_lohnlauf, which the constructor sets
 * together.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{

	public struct FibuKontoKey
	{
		[Persistent("key_konto")]
		public int key_konto;
		[Persistent("fk_lohnlauf")]
		public int fk_lohnlauf;

		public FibuKontoKey(int key_konto, int fk_lohnlauf)
		{
			this.key_konto = key_konto;
			this.fk_lohnlauf = fk_lohnlauf;
		}
	}
}
