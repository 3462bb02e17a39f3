/*
 * Persists one row of a company pension table as an XPO lite object keyed by FirmabvgtabellenKey.
 * The caller assigns that key, since XPO does not generate it, and it combines the referenced
 * sal_bvgtabellen, a row number and a payroll run. The row holds age bounds plus contribution and
 * reserve values in _m/_f pairs, a fromdate/todate validity range and insert audit fields. Every
 * setter goes through SetPropertyValue, so XPO tracks each change for the session that owns the
 * object.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{

	/// <summary>
	/// Composite key made of the referenced pension table, a row number and the payroll run. The row
	/// number must be unique within each table.
	/// </summary>
	public struct FirmabvgtabellenKey
	{
		[Persistent("fk_bvg")]
		public sal_bvgtabellen fk_bvg;
		[Persistent("zeile")]
		public int zeile;
		[Persistent("fk_lohnlauf")]
		public sal_firmaLohnlaeufe fk_lohnlauf;

		/// <summary>
		/// The constructor leaves fk_lohnlauf null. A key built here has no payroll run until that
		/// field is set afterwards, and before C# 11 a struct constructor must assign every field,
		/// so the line cannot simply be dropped.
		/// </summary>
		public FirmabvgtabellenKey(sal_bvgtabellen fk_bvg, int zeile)
		{
			this.fk_bvg = fk_bvg;
			this.zeile = zeile;
			this.fk_lohnlauf = null;
		}
	}

	public class sal_firmabvgtabellen : XPLiteObject
	{
		/// <summary>
		/// AutoGenerate = false makes the caller fill every key part before saving, or the row is
		/// stored with default key values. Persistent on the struct maps its members to columns
		/// under their own Persistent names.
		/// </summary>
		[Key(AutoGenerate = false)]
		[Persistent]
		public FirmabvgtabellenKey key;

		/// <summary>
		/// The age bounds and amounts below come in _m/_f pairs and are all nullable, so an unset
		/// bound or amount stays null rather than becoming 0.
		/// </summary>
		private int? fvonalter_m;
		public int? vonalter_m
		{
			get { return fvonalter_m; }
			set { SetPropertyValue("vonalter_m", ref fvonalter_m, value); }
		}

		private int? fbisalter_m;
		public int? bisalter_m
		{
			get { return fbisalter_m; }
			set { SetPropertyValue("bisalter_m", ref fbisalter_m, value); }
		}

		private int? fvonalter_f;
		public int? vonalter_f
		{
			get { return fvonalter_f; }
			set { SetPropertyValue("vonalter_f", ref fvonalter_f, value); }
		}

		private int? fbisalter_f;
		public int? bisalter_f
		{
			get { return fbisalter_f; }
			set { SetPropertyValue("bisalter_f", ref fbisalter_f, value); }
		}

		private double? fbeitragan_m;
		public double? beitragan_m
		{
			get { return fbeitragan_m; }
			set { SetPropertyValue("beitragan_m", ref fbeitragan_m, value); }
		}

		private double? fbeitragan_f;
		public double? beitragan_f
		{
			get { return fbeitragan_f; }
			set { SetPropertyValue("beitragan_f", ref fbeitragan_f, value); }
		}

		private double? fbeitragag_m;
		public double? beitragag_m
		{
			get { return fbeitragag_m; }
			set { SetPropertyValue("beitragag_m", ref fbeitragag_m, value); }
		}

		private double? fbeitragag_f;
		public double? beitragag_f
		{
			get { return fbeitragag_f; }
			set { SetPropertyValue("beitragag_f", ref fbeitragag_f, value); }
		}

		private double? freserve_m;
		public double? reserve_m
		{
			get { return freserve_m; }
			set { SetPropertyValue("reserve_m", ref freserve_m, value); }
		}

		private double? freserve_f;
		public double? reserve_f
		{
			get { return freserve_f; }
			set { SetPropertyValue("reserve_f", ref freserve_f, value); }
		}

		/// <summary>
		/// fromdate/todate give the row's validity range, separate from insertdate, which records
		/// when the row was created.
		/// </summary>
		private DateTime? ffromdate;
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}

		private DateTime? ftodate;
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}

		private DateTime? finsertdate;
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}

		/// <summary>
		/// Size(10) fixes the column length for insertuser. Reads pass the stored value through
		/// SecureTrim, while writes store it as given.
		/// </summary>
		[Size(10)]
		private string finsertuser;
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}

		[Size(32)]
		private string finsertmachine;
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}


		/// <summary>
		/// The parameterless constructor binds to XPO's default session. Use the session overload
		/// when the object must belong to a specific session or unit of work.
		/// </summary>
		public sal_firmabvgtabellen(Session session) : base(session) {}
        public sal_firmabvgtabellen() : base(DefaultSession) {}

        /// <summary>
        /// XPO calls this only for newly created objects, not for ones loaded from the database, so
        /// it is the place for defaults. For now it adds nothing to the base behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
