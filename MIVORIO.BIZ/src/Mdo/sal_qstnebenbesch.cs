using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_qstnebenbesch : BaseMDO<int>
    {
        public sal_qstnebenbesch(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Both accessors go through SalQstnebenbeschId, so setting Id raises that property's
        /// change notification.
        /// </summary>
        public override int Id
        {
             get { return SalQstnebenbeschId; }
             set { SalQstnebenbeschId = value; }
        }

        private int fSalQstnebenbeschId;
        [Key(true)]
        [Persistent(@"sal_qstnebenbesch_id")]
        public int SalQstnebenbeschId
        {
            get { return fSalQstnebenbeschId; }
            set { SetPropertyValue<int>(nameof(SalQstnebenbeschId), ref fSalQstnebenbeschId, value); }
        }
        private int fTyp;
        [Persistent(@"typ")]
        public int Typ
        {
            get { return fTyp; }
            set { SetPropertyValue<int>(nameof(Typ), ref fTyp, value); }
        }
        /// <summary>
        /// Nullable double, so "not given" (null) stays distinct from 0. Qstlohn below follows the
        /// same pattern.
        /// </summary>
        private double? fPensum;
        [Persistent(@"pensum")]
        public double? Pensum
        {
            get { return fPensum; }
            set { SetPropertyValue<double?>(nameof(Pensum), ref fPensum, value); }
        }
        /// <summary>
        /// Both link columns are plain non-nullable ints, not XPO associations. They read 0 until
        /// set, and XPO does not check them against any other table.
        /// </summary>
        private int fFKMitarbeiterId;
        [Persistent(@"FK_mitarbeiter_id")]
        public int FKMitarbeiterId
        {
            get { return fFKMitarbeiterId; }
            set { SetPropertyValue<int>(nameof(FKMitarbeiterId), ref fFKMitarbeiterId, value); }
        }
        private double? fQstlohn;
        [Persistent(@"qstlohn")]
        public double? Qstlohn
        {
            get { return fQstlohn; }
            set { SetPropertyValue<double?>(nameof(Qstlohn), ref fQstlohn, value); }
        }
        private int fFKLohnlauf;
        [Persistent(@"FK_lohnlauf")]
        public int FKLohnlauf
        {
            get { return fFKLohnlauf; }
            set { SetPropertyValue<int>(nameof(FKLohnlauf), ref fFKLohnlauf, value); }
        }
    }

}
