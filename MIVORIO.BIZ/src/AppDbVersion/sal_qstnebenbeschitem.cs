/*
 * Maps one row of table sal_qstnebenbeschitem: a text, a Pensum and a Qstlohn amount, linked to a
 * sal_qstnebenbesch row through FK_qstnebenbesch_id. The row has a generated key, which the base
 * class reaches through Id.
 */
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_qstnebenbeschitem : BaseMDO<int>
    {
        private int fSalQstnebenbeschitemId;
        [Key(true)]
        [Persistent("sal_qstnebenbeschitem_id")]
        public int SalQstnebenbeschitemId
        {
            get { return fSalQstnebenbeschitemId; }
            set { SetPropertyValue(nameof(SalQstnebenbeschitemId), ref fSalQstnebenbeschitemId, value); }
        }
        /// <summary>
        /// Unlike the Bezeichnung texts of the category tables, this has no Size attribute, so
        /// XPO's default string length applies to the column.
        /// </summary>
        private string fBezeichnung;
        [Persistent("bezeichnung")]
        public string Bezeichnung
        {
            get { return fBezeichnung; }
            set { SetPropertyValue(nameof(Bezeichnung), ref fBezeichnung, value); }
        }
        /// <summary>
        /// Pensum and Qstlohn are nullable, so a row can leave them empty instead of holding 0.
        /// </summary>
        private double? fPensum;
        [Persistent("pensum")]
        public double? Pensum
        {
            get { return fPensum; }
            set { SetPropertyValue(nameof(Pensum), ref fPensum, value); }
        }
        private double? fQstlohn;
        [Persistent("qstlohn")]
        public double? Qstlohn
        {
            get { return fQstlohn; }
            set { SetPropertyValue(nameof(Qstlohn), ref fQstlohn, value); }
        }
        /// <summary>
        /// Holds the sal_qstnebenbesch key as a bare int. XPO does not load or check that row, and
        /// an unset link reads 0.
        /// </summary>
        private int fFKQstnebenbeschId;
        [Persistent("FK_qstnebenbesch_id")]
        public int FKQstnebenbeschId
        {
            get { return fFKQstnebenbeschId; }
            set { SetPropertyValue(nameof(FKQstnebenbeschId), ref fFKQstnebenbeschId, value); }
        }
        public sal_qstnebenbeschitem(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override int Id
        {
            get
            {
                return SalQstnebenbeschitemId;
            }

            set
            {
                SalQstnebenbeschitemId = value;
            }
        }
    }

}
