/*
 * Holds one canton lookup record with a short code and a name, keyed by a number that the caller
 * assigns, plus a display string built from both.
 */
using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_kantone : BaseMDO<Int32>
    {
        /// <summary>
        /// Starts as Unassigned.Int until a key is set. Key(false) below means the database does
        /// not generate it.
        /// </summary>
        private int _pk = Unassigned.Int;
        private string _kuerzel;
        private string _text;

        public sal_kantone(Session session) : base(session) { }
        public sal_kantone() : base(Session.DefaultSession) { }

        [Key(false)]
        public int FK_Kanton
        {
            get { return _pk; }
            set { SetPropertyValue("FK_Kanton", ref _pk, value); }
        }
        /// <summary>
        /// Id is the BaseMDO view of the same key, so writing Id goes through the FK_Kanton setter.
        /// </summary>
        public override int Id { get { return _pk; } set { FK_Kanton = value; } }
        [NonPersistent]
        public string DisplayText 
        { 
            get 
            {
                // Returns an empty string only when both the short code and the name are empty.
                // Otherwise it uppercases the code, so "be" and "Bern" give "BE (Bern)".
                if (string.IsNullOrEmpty(Kanton_kurz) && string.IsNullOrEmpty(Kanton_text))
                    return string.Empty;
                return Kanton_kurz.ToUpper() + " (" + Kanton_text + ")";
            } 
        }
        public string Kanton_kurz { get { return _kuerzel.SecureTrim(); } set { SetPropertyValue("Kanton_kurz", ref _kuerzel, value); } }
        public string Kanton_text { get { return _text.SecureTrim(); } set { SetPropertyValue("Kanton_text", ref _text, value); } }

        public override string ToString()
        {
            return String.Format("sal_kantone[ Id: {0}, kurz:'{1}', text:'{2}']", Id, Kanton_kurz, Kanton_text);
        }
    }
}
