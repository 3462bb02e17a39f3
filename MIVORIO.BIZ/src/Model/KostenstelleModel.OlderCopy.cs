/*
 * Copies a sal_kostenstellen row into a model, trimming kstnr and the four Bezeichnung texts with
 * SecureTrim and copying the other fields unchanged. Id reads and writes key_kst inside the single
 * held KstKey, so Id and Key always work on the same value. IstEndstufe presents the nullable int
 * endstufe as a bool. ToString prints the key, number and that bool.
 */
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using System;

namespace MIVORIO.BIZ.Model
{
    public class KostenstelleModel : I18nBezeichnung, IModel<int>
    {
        public KostenstelleModel()
        { }

        /// <summary>
        /// Only kstnr and Bezeichnung0 to Bezeichnung3 go through SecureTrim. Bemerkungen,
        /// insertuser and insertmachine are copied as they are.
        /// </summary>
        public KostenstelleModel(sal_kostenstellen source)
        {
            this.Key = source.key;
            this.kstnr = source.kstnr.SecureTrim();
            this.Bezeichnung0 = source.bezeichnung0.SecureTrim();
            this.Bezeichnung1 = source.bezeichnung1.SecureTrim();
            this.Bezeichnung2 = source.bezeichnung2.SecureTrim();
            this.Bezeichnung3 = source.bezeichnung3.SecureTrim();
            this.endstufe = source.endstufe;
            this.fk_parent = source.fk_parent;
            this.bemerkungen = source.bemerkungen;
            this.todate = source.todate;
            this.fromdate = source.fromdate;
            this.insertdate = source.insertdate;
            this.insertuser = source.insertuser;
            this.insertmachine = source.insertmachine;
            this.TopalID = source.TopalID;
            this.TopalGUID = source.TopalGUID;
        }
        /// <summary>
        /// Both Id and Key use this one field. Assigning Key changes what Id returns, and assigning
        /// Id writes key_kst of the key held here.
        /// </summary>
        private KstKey _kstKey;
        /// <summary>
        /// Primary key, same as the Kostenstelle Id
        /// </summary>
        public int Id
        {
            get { return _kstKey.key_kst; }
            set { _kstKey.key_kst = value; }
        }

        public KstKey Key
        {
            get { return _kstKey; }
            set { _kstKey = value; }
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
        /// <summary>
        /// Der Wert von Endstufe als Bool
        /// </summary>
        public bool IstEndstufe
        {
            // Only a stored 1 counts as true. Null becomes 0 through GetValueOrDefault, giving
            // false, and 2 also gives false.
            get { return endstufe.GetValueOrDefault() == 1; }
            // The setter always stores 1 or 0, so after any assignment endstufe is no longer null.
            set { endstufe = value ? 1 : 0; }
        }
        /// <summary>
        /// Override ToString() Methode und gibt einen String aus.
        /// </summary>
        /// <returns>String übergibt key, nr und endstufe des Objektes zurück.</returns>
        public override string ToString()
        {
            // Key.key_kst is the same value Id returns. For example, key 12, kstnr "A1" and
            // endstufe 1 give "KostenstelleModel[Key:12, kstnr:A1,IstEndstufe:True]".
            return string.Format("KostenstelleModel[Key:{0}, kstnr:{1},IstEndstufe:{2}]",
                this.Key.key_kst,
                this.kstnr,
                this.IstEndstufe);
        }
    }
}
