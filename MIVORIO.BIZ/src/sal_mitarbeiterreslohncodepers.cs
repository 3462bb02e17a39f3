/*
 * Persists one int value, ResLohncodeWert, per fk_Mitarbeiter number and ResLohncodeNr, along with
 * the shared fromdate, todate and insert fields. It mirrors sal_mitarbeiterreslohncode but keys on
 * a plain integer instead of an object reference, so no related object is loaded with it. Both key
 * parts must be set before saving, because Key(false) disables key generation.
 */
using DevExpress.Xpo;
using System;

namespace MIVORIO.BIZ
{
    public struct MitarbeiterreslohncodepersKey
    {
        /// <summary>
        /// A plain Int32 rather than a sal_mitarbeiter reference, so XPO treats it as an ordinary
        /// number, not as an association.
        /// </summary>
        [Persistent("fk_Mitarbeiter")]
        public Int32 fk_Mitarbeiter;
        [Persistent("ResLohncodeNr")]
        public Int32 ResLohncodeNr;

        public MitarbeiterreslohncodepersKey(Int32 makey, Int32 nr)
        {
            fk_Mitarbeiter = makey;
            ResLohncodeNr = nr;
        }
    }

    public class sal_mitarbeiterreslohncodepers : XPLiteObject
    {
        [Persistent, Key(false)]
        public MitarbeiterreslohncodepersKey key;

        int fResLohncodeWert;
        /// <summary>
        /// Non-nullable, so it reads 0 until a value is set or loaded.
        /// </summary>
        public int ResLohncodeWert
        {
            get => fResLohncodeWert;
            set => SetPropertyValue<int>(nameof(ResLohncodeWert), ref fResLohncodeWert, value);
        }

        #region Default-Felder

        DateTime? ffromdate;
        public DateTime? fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

        DateTime? ftodate;
        public DateTime? todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }

        DateTime? finsertdate;
        public DateTime? insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }

        string finsertuser;
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }

        string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }

        #endregion Default-Felder

        public sal_mitarbeiterreslohncodepers(Session session) : base(session) { }
        public sal_mitarbeiterreslohncodepers() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
