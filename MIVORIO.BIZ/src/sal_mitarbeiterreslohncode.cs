/*
 * Persists one int value, ResLohncodeWert, per sal_xxmitarbeiterstelle and ResLohncodeNr pair,
 * together with the fromdate, todate and insert fields shared with the other sal_ classes here. As
 * an XPLiteObject with Key(false), it relies on the caller to fill the composite key before
 * saving.
 */
using System;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Unlike the other keys here, the first part references sal_xxmitarbeiterstelle, which is
    /// stored in the fk_Mastelle column.
    /// </summary>
    public struct MitarbeiterreslohncodeKey
    {
        [Persistent("fk_Mastelle")]
        public sal_xxmitarbeiterstelle fk_Mastelle;
        [Persistent("ResLohncodeNr")]
        public Int32 ResLohncodeNr;

        public MitarbeiterreslohncodeKey(sal_xxmitarbeiterstelle makey, Int32 nr)
        {
            fk_Mastelle = makey;
            ResLohncodeNr = nr;
        }
    }

    public class sal_mitarbeiterreslohncode : XPLiteObject
    {
        [Persistent, Key(false)]
        public MitarbeiterreslohncodeKey key;

        int fResLohncodeWert;
        public int ResLohncodeWert
        {
            get => fResLohncodeWert;
            // Non-nullable, so ResLohncodeWert reads 0 until a value is set or loaded.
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

        public sal_mitarbeiterreslohncode(Session session) : base(session) { }
        /// <summary>
        /// Parameterless form binds to Session.DefaultSession, so the object belongs to that shared
        /// session.
        /// </summary>
        public sal_mitarbeiterreslohncode() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
