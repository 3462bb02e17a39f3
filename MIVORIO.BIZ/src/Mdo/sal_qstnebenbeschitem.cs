using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_qstnebenbeschitem : BaseMDO<int>
    {
        public sal_qstnebenbeschitem(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards to SalQstnebenbeschitemId, so there is one key and one change notification.
        /// </summary>
        public override int Id
        {
             get { return SalQstnebenbeschitemId; }
             set { SalQstnebenbeschitemId = value; }
        }

        private int fSalQstnebenbeschitemId;
        [Key(true)]
        [Persistent(@"sal_qstnebenbeschitem_id")]
        public int SalQstnebenbeschitemId
        {
            get { return fSalQstnebenbeschitemId; }
            set { SetPropertyValue<int>(nameof(SalQstnebenbeschitemId), ref fSalQstnebenbeschitemId, value); }
        }
        /// <summary>
        /// No Size attribute, so this column gets XPO's default string length.
        /// </summary>
        private string fBezeichnung;
        [Persistent(@"bezeichnung")]
        public string Bezeichnung
        {
            get { return fBezeichnung; }
            set { SetPropertyValue<string>(nameof(Bezeichnung), ref fBezeichnung, value); }
        }
        /// <summary>
        /// Null means no value was given, as opposed to 0.
        /// </summary>
        private double? fPensum;
        [Persistent(@"pensum")]
        public double? Pensum
        {
            get { return fPensum; }
            set { SetPropertyValue<double?>(nameof(Pensum), ref fPensum, value); }
        }
        private double? fQstlohn;
        [Persistent(@"qstlohn")]
        public double? Qstlohn
        {
            get { return fQstlohn; }
            set { SetPropertyValue<double?>(nameof(Qstlohn), ref fQstlohn, value); }
        }
        /// <summary>
        /// An integer column rather than an XPO association. Matching it to a sal_qstnebenbesch key
        /// is left to calling code, and it reads 0 until set.
        /// </summary>
        private int fFKQstnebenbeschId;
        [Persistent(@"FK_qstnebenbesch_id")]
        public int FKQstnebenbeschId
        {
            get { return fFKQstnebenbeschId; }
            set { SetPropertyValue<int>(nameof(FKQstnebenbeschId), ref fFKQstnebenbeschId, value); }
        }
    }

}
