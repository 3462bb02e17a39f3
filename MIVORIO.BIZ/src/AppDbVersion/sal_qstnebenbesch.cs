/*
 * Maps one row of table sal_qstnebenbesch: a Typ code, a Pensum and a Qstlohn amount, tied to
 * other records by the bare int columns FK_mitarbeiter_id and FK_lohnlauf. The row has a generated
 * key, which the base class reaches through Id.
 */
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_qstnebenbesch : BaseMDO<int>
    {
        private int fSalQstnebenbeschId;
        [Key(true)]
        [Persistent("sal_qstnebenbesch_id")]
        public int SalQstnebenbeschId
        {
            get { return fSalQstnebenbeschId; }
            set { SetPropertyValue(nameof(SalQstnebenbeschId), ref fSalQstnebenbeschId, value); }
        }
        private int fTyp;
        [Persistent("typ")]
        public int Typ
        {
            get { return fTyp; }
            set { SetPropertyValue(nameof(Typ), ref fTyp, value); }
        }
        /// <summary>
        /// Pensum and Qstlohn are nullable, so null (no value) stays distinct from 0 when read
        /// back.
        /// </summary>
        private double? fPensum;
        [Persistent("pensum")]
        public double? Pensum
        {
            get { return fPensum; }
            set { SetPropertyValue(nameof(Pensum), ref fPensum, value); }
        }
        /// <summary>
        /// This is a bare int, not an XPO association. XPO neither loads nor checks the referenced
        /// row, and an unset value is stored as 0.
        /// </summary>
        private int fFKMitarbeiterId;
        [Persistent("FK_mitarbeiter_id")]
        public int FKMitarbeiterId
        {
            get { return fFKMitarbeiterId; }
            set { SetPropertyValue(nameof(FKMitarbeiterId), ref fFKMitarbeiterId, value); }
        }
        private double? fQstlohn;
        [Persistent("qstlohn")]
        public double? Qstlohn
        {
            get { return fQstlohn; }
            set { SetPropertyValue(nameof(Qstlohn), ref fQstlohn, value); }
        }
        /// <summary>
        /// Like FKMitarbeiterId, this is a non-nullable int, so a missing link cannot be stored as
        /// null and reads 0.
        /// </summary>
        private int fFKLohnlauf;
        [Persistent("FK_lohnlauf")]
        public int FKLohnlauf
        {
            get { return fFKLohnlauf; }
            set { SetPropertyValue(nameof(FKLohnlauf), ref fFKLohnlauf, value); }
        }
        public sal_qstnebenbesch(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override int Id
        {
            get
            {
                return SalQstnebenbeschId;
            }

            set
            {
                SalQstnebenbeschId = value;
            }
        }
    }

}
