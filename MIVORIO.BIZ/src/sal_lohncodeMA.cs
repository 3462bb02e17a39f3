/*
 * Persists one line of a wage-code setup. Each line is tied to one insurance record and one
 * wage-code history record and carries position and grouping numbers plus a code text. Property
 * setters go through SetPropertyValue so XPO can track changes for saving.
 */
using System;
using StructureMap;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace MIVORIO.BIZ
{
    public class sal_lohncodeMA : XPLiteObject
    {
        /// <summary>
        /// The database generates the key on insert, so new objects leave it unset.
        /// </summary>
        [KeyAttribute(AutoGenerate = true), PersistentAttribute]
        public Int32 key_lohncodeMA;
        /// <summary>
        /// The association names must match the ones declared on sal_versicherungen and
        /// sal_lohncodeHist, or XPO cannot pair the two ends.
        /// </summary>
        [Association("sal_versicherungen-sal_lohncodeMA")]
        public sal_versicherungen fk_versicherung { get; set; }
        [Association("sal_lohncodeHist-sal_lohncodeMA")]
        public sal_lohncodeHist fk_lohncodeHist { get; set; }

        private Int32 fZeile;
        public Int32 Zeile
        {
            get { return fZeile; }
            set { SetPropertyValue("Zeile", ref fZeile, value); }
        }

        private Int32 fGruppe;
        public Int32 Gruppe
        {
            get { return fGruppe; }
            set { SetPropertyValue("Gruppe", ref fGruppe, value); }
        }

        private Int32 fPG;
        public Int32 PG
        {
            get { return fPG; }
            set { SetPropertyValue("PG", ref fPG, value); }
        }

        private String fCode;
        /// <summary>
        /// The column is limited to 100 characters.
        /// </summary>
        [DbType("varchar(100)")]
        public String Code
        {
            get { return fCode; }
            set { SetPropertyValue("Code", ref fCode, value); }
        }

        private Int32 fVersichererCtrl;
        public Int32 VersichererCtrl
        {
            get { return fVersichererCtrl; }
            set { SetPropertyValue("VersichererCtrl", ref fVersichererCtrl, value); }
        }

        public sal_lohncodeMA(Session session) : base(session) { }
        /// <summary>
        /// Without a session argument, the object is bound to Session.DefaultSession.
        /// </summary>
        public sal_lohncodeMA() : base(Session.DefaultSession) { }
    }
}
