/*
 * Persists one sal_mitarbeitereinaustritt row through XPO as an XPLiteObject: nullable eintritt
 * and austritt dates, a link to a sal_austrittsgruende row, a validity range, insert audit data
 * and a stored Beschaeftigungsmonate count. Scalar setters use SetPropertyValue, and the reference
 * setter compares values itself before calling OnChanged.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_mitarbeitereinaustritt
	///</summary>
	public class sal_mitarbeitereinaustritt : XPLiteObject
	{
		#region Fields
		
		private int fkey_eintritt;
		/// <summary>
		/// Both dates are nullable, so an open row has austritt null. Nothing here checks that
		/// austritt follows eintritt.
		/// </summary>
		private DateTime? feintritt;
		private DateTime? faustritt;
		private sal_austrittsgruende ffk_austrittsgrund;
		private DateTime? ffromdate;
		private DateTime? ftodate;
		private DateTime? finsertdate;
		private string finsertuser;
		private string finsertmachine;
		/// <summary>
		/// The month count is stored, not derived here from eintritt and austritt, so it changes
		/// only when it is assigned.
		/// </summary>
		private int? fBeschaeftigungsmonate;
		#endregion Fields
		#region Properties
		/// <summary>
		/// A plain [Key] is not generated; callers must set key_eintritt before saving.
		/// </summary>
		[Key]public int key_eintritt
		{
			get { return fkey_eintritt; }
			set { SetPropertyValue("key_eintritt", ref fkey_eintritt, value); }
		}
		public DateTime? eintritt
		{
			get { return feintritt; }
			set { SetPropertyValue("eintritt", ref feintritt, value); }
		}
		public DateTime? austritt
		{
			get { return faustritt; }
			set { SetPropertyValue("austritt", ref faustritt, value); }
		}
		public sal_austrittsgruende fk_austrittsgrund
		{
			get { return ffk_austrittsgrund; }
			set
			{
				sal_austrittsgruende fk_austrittsgrundOld = ffk_austrittsgrund;
				// Returning on an unchanged reference keeps the object from being marked modified.
				// OnChanged receives the old and the new value so XPO can record the change.
				if(fk_austrittsgrundOld == value)
					return;
				ffk_austrittsgrund = value;
				OnChanged("fk_austrittsgrund", fk_austrittsgrundOld, value);
			}
		}
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		public string insertuser
		{
			get { return finsertuser; }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		public string insertmachine
		{
			get { return finsertmachine; }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		///<summary> 
		/// Provide BackingField
		///</summary> 
		public int? Beschaeftigungsmonate
		{
			get { return fBeschaeftigungsmonate; }
			set { SetPropertyValue("Beschaeftigungsmonate", ref fBeschaeftigungsmonate, value); }
		}
		#endregion Properties
		public sal_mitarbeitereinaustritt(Session session) : base(session) {}
		public sal_mitarbeitereinaustritt() : base(Session.DefaultSession) {}
		/// <summary>
		/// Called by XPO only for newly created objects. It only calls base, so every field starts
		/// null or 0.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
