/*
 * Holds a two-integer composite key; the Persistent attributes map its fields to the key_orgcode
 * and fk_lohnlauf columns for XPO.
 */
#pragma warning disable 1591
namespace MIVORIO.BIZ {
	using Commons;
	using Commons.API.i18n;
	using Payroll.Model;
	using DevExpress.Xpo;

	public struct OrganisationscodesKey {
		[Persistent("key_orgcode")]
		public int key_orgcode;
		[Persistent("fk_lohnlauf")]
		public int fk_lohnlauf;
		/// <summary>
		/// Sets both parts together; the parameterless default leaves both at zero.
		/// </summary>
		public OrganisationscodesKey(int key_orgcode, int fk_lohnlauf) {
			this.key_orgcode = key_orgcode;
			this.fk_lohnlauf = fk_lohnlauf;
		}
	}
}
#pragma warning restore 1591
