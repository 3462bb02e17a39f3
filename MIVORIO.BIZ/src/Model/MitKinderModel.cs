/*
 * Holds one child record of an employee as an editable model, built either empty or from a
 * sal_mitarbeiterkinder mdo. The mdo constructor copies each column and trims the text columns
 * with SecureTrim. It splits the composite key into kindnr and fk_mitarbeiter while keeping the
 * whole key as Id. It also fills a missing qst_von start when a qst_bis end is present.
 */
using Commons;
using Payroll.Model;
using System;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// MitarbeiterKinderMdo als  Model
    /// </summary>
    public class MitKinderModel : ModelBase<MitarbeiterkinderKey>
    {
        /// <summary>
        /// Leaves every property at its default, so for example gebdatum is DateTime.MinValue and
        /// Erwerbsunfaehig is false.
        /// </summary>
        public MitKinderModel()
        {

        }

        /// <summary>
        /// Requires mdo, mdo.key and mdo.key.fk_mitarbeiter to be non-null, since all three are
        /// dereferenced. fromdate and todate are not touched here and stay null.
        /// </summary>
        public MitKinderModel(sal_mitarbeiterkinder mdo)
        {
            az = mdo.az;
            az_bis = mdo.az_bis;
            az_von = mdo.az_von;
            gebdatum = mdo.gebdatum;
            insertdate = mdo.insertdate;
            insertmachine = mdo.insertmachine.SecureTrim();
            insertuser = mdo.insertuser.SecureTrim();
            // Id keeps the composite key while the next two lines copy its parts into flat
            // properties, so later changing kindnr or fk_mitarbeiter does not change Id.
            Id = mdo.key;
            kindnr = mdo.key.kindnr;
            fk_mitarbeiter = mdo.key.fk_mitarbeiter.key_mitarbeiter;
            kz = mdo.kz;
            kz_bis = mdo.kz_bis;
            name = mdo.name.SecureTrim();
            qst = mdo.qst;
            qst_von = mdo.qst_von;
            qst_bis = mdo.qst_bis;
            vorname = mdo.vorname.SecureTrim();
            Maennlich = mdo.Maennlich;
            Erwerbsunfaehig = mdo.Erwerbsunfaehig;
            differenzBetragKiZu = mdo.differenzBetragKiZu;
            differenzBetragAuZu = mdo.differenzBetragAuZu;
            SozVersNr = mdo.SozVersNr.SecureTrim();

            // An end without a start gets the child's birth date as its start. For example,
            // qst_bis 31.12.2020 with qst_von null and gebdatum 01.03.2015 gives qst_von
            // 01.03.2015. Without a qst_bis, a null qst_von stays null.
            if (this.qst_bis.HasValue)
            {
                if (!this.qst_von.HasValue)
                {
                    this.qst_von = mdo.gebdatum;
                }
            }
        }

        #region Properties

        public override MitarbeiterkinderKey Id
        {
            get;
            set;
        }

        public int fk_mitarbeiter
        {
            get;
            set;
        }

        public int kindnr
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public string vorname
        {
            get;
            set;
        }

        public DateTime gebdatum
        {
            get;
            set;
        }

        public int? kz
        {
            get;
            set;
        }

        public DateTime? kz_bis
        {
            get;
            set;
        }

        public DateTime? az_von
        {
            get;
            set;
        }

        public DateTime? az_bis
        {
            get;
            set;
        }

        public int? az
        {
            get;
            set;
        }

        public DateTime? qst_von
        {
            get;
            set;
        }

        public DateTime? qst_bis
        {
            get;
            set;
        }

        public int? qst
        {
            get;
            set;
        }

        public bool? Maennlich
        {
            get;
            set;
        }

        public bool Erwerbsunfaehig
        {
            get;
            set;
        }

        public DateTime? fromdate
        {
            get;
            set;
        }

        public DateTime? todate
        {
            get;
            set;
        }

        public DateTime? insertdate
        {
            get;
            set;
        }

        public string insertuser
        {
            get;
            set;
        }

        public string insertmachine
        {
            get;
            set;
        }

        public double? differenzBetragKiZu
        {
            get; set;
        }

        public double? differenzBetragAuZu
        {
            get; set;
        }

        public string SozVersNr
        {
            get;set; 
        }

        #endregion Properties
    }
}
