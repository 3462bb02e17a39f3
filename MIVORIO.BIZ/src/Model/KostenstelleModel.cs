/*
 * Copies one stored cost-center row into a model, trimming kstnr and the four Bezeichnung texts
 * and taking the hierarchy, validity, audit and Topal fields as they are. The Id has no storage of
 * its own: it reads and writes key_kst inside the KstKey kept in _kstKey, so setting Key also
 * changes Id.
 */
using System;
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class KostenstelleModel : I18nBezeichnung, IModel<int>
    {
        private KstKey _kstKey;

        public KostenstelleModel()
        {

        }

        public KostenstelleModel(sal_kostenstellen source)
        {
            // source must be non-null; afterwards Id equals source.key.key_kst.
            Key = source.key;
            kstnr= source.kstnr.SecureTrim();
            Bezeichnung0 = source.bezeichnung0.SecureTrim();
            Bezeichnung1 = source.bezeichnung1.SecureTrim();
            Bezeichnung2 = source.bezeichnung2.SecureTrim();
            Bezeichnung3 = source.bezeichnung3.SecureTrim();
            endstufe = source.endstufe;
            fk_parent = source.fk_parent;
            bemerkungen = source.bemerkungen;
            fromdate = source.fromdate;
            todate = source.todate;
            insertdate = source.insertdate;
            insertuser = source.insertuser;
            insertmachine = source.insertmachine;
            TopalID = source.TopalID;
            TopalGUID = source.TopalGUID;

        }

        public int Id
        {
            get => _kstKey.key_kst;
            set => _kstKey.key_kst=  value;
        }

        public KstKey Key
        {
            get => _kstKey;
            set => _kstKey = value;
        }

        public int? endstufe { get; set; }
        public string kstnr { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        public int fk_parent { get; set; }
        public string bemerkungen { get; set; }
        public DateTime? fromdate { get; set; }
        public DateTime? todate { get; set; }
        public DateTime? insertdate { get; set; }
        public string insertuser { get; set; }
        public string insertmachine { get; set; }
        public int? TopalID { get; set; }
        public Guid? TopalGUID { get; set; }

        //convenience/readonly member properties from source entity implementation
        public bool IstEndstufe
        {
            // Only endstufe equal to 1 counts as true, so null, 0 or 2 read false. The setter
            // writes only 1 or 0, so setting false on a stored 2 turns it into 0.
            get => endstufe.GetValueOrDefault() == 1;
            set => endstufe = value ? 1 : 0;
        }

        public override string ToString()
        {
            // Reads key_kst through Key, the same value Id returns.
            return $"{nameof(KostenstelleModel)}[Key:{Key.key_kst}, {nameof(kstnr)}:{kstnr},{nameof(IstEndstufe)}:{IstEndstufe}]";
        }
    }
}
