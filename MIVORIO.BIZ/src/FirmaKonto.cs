/*
 * Reads and writes the current company's account records (sal_firmakonto) through XPO. Collection
 * queries filter on the company id in SessionManager.Current.Firma. Single-record lookups instead
 * build a composite FirmakontoKey from the account id and Firma.StandardFirmaData(). DataList
 * copies the sorted collection into FirmakontoStruct values inside its own session from
 * ConnectionFactory. Save maps such a struct back onto a persistent object in XpoDefault.Session.
 * Static helpers resolve one account by id and return its currency code or a display label built
 * from its account type.
 */
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Summary description for FirmaKonto.
    /// </summary>
    public class FirmaKonto : Basis
    {
        /// <summary>
        /// Liefert alle Kontos für die aktuelle Firma
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public XPCollection<sal_firmakonto> Data(Session session = null)
        {
            // Without a caller session the shared default XPO session is used, so the returned
            // objects belong to it.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // The company id is written straight into the criteria text, and rows come back in
            // ascending sortorder; with DeleteObjectOnRemove, removing an item from this
            // collection deletes the persistent object instead of only dropping it from the list.
            var xPCollection = new XPCollection<sal_firmakonto>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma.key_firma == {SessionManager.Current.Firma}"),
                Sorting =
                {
                    new SortProperty("sortorder", DevExpress.Xpo.DB.SortingDirection.Ascending)
                },
                DeleteObjectOnRemove = true
            };
            // Reload makes the collection load its contents from the data store now.
            xPCollection.Reload();

            return xPCollection;
        }

        /// <summary>
        /// Uses the same company filter as Data, but always in the default session, without
        /// sorting, and copied into a List.
        /// </summary>
        public List<sal_firmakonto> GetKontos()
        {
            var xPCollection = new XPCollection<sal_firmakonto>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_firma.key_firma == {SessionManager.Current.Firma}")
            };
            xPCollection.Reload();

            return xPCollection.ToList();
        }

        /// <summary>
        /// ToList runs the projection before the using block disposes the session, so every
        /// property is read while the session is open; an account without clearing gets null for
        /// fk_clearing and Institut.
        /// </summary>
        public List<FirmakontoStruct> DataList()
        {
            using (var s = ConnectionFactory.GetSession())
            {
                return Data(s).Cast<sal_firmakonto>().Select(i => new FirmakontoStruct
                {
                    auszahlungstyp = i.auszahlungstyp,
                    fk_clearing = i.fk_clearing?.key_bank,
                    fk_fibu = i.fk_fibu,
                    fk_firma = i.key.fk_firma.key_firma,
                    fk_waehrung = i.fk_waehrung?.key_waehrung,
                    kontoid = i.key.kontoid,
                    kontonr = i.kontonr.SecureTrim(),
                    sortorder = i.sortorder,
                    Institut = i.fk_clearing?.Bank_Institut.SecureTrim()
                }).ToList();
            }
        }

        /// <summary>
        /// DBHelper supplies the next key for table sal_firmakonto; only when it returns -1 does
        /// the fallback apply, which takes the highest kontoid over all rows plus one, e.g. a
        /// maximum of 12 gives 13.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;

            key = DBHelper.GetUNIQUEKey("sal_firmakonto");

            if (key == -1)
            {
                key = new XPQuery<sal_firmakonto>(session).Max(t => t.key.kontoid) + 1;
            }

            return key;
        }

        /// <summary>
        /// A kontoid of -1 marks a new account, which gets a fresh key and insert audit data (UTC
        /// time, machine name, login of the logged-in user); for existing ids the insert fields
        /// already in the struct are copied onto the object unchanged.
        /// </summary>
        public void Save(FirmakontoStruct lstru)
        {
            if (lstru.kontoid == -1)
            {
                lstru.kontoid = GetUniqueKey();

                lstru.insertdate = DateTime.UtcNow;
                lstru.insertmachine = Environment.MachineName;
                lstru.insertuser = SessionManager.Current.LoggedInUser.Loginname;
            }

            // Reuses the stored row when the id exists, otherwise creates one keyed by the id and
            // the standard company.
            var c = ByPk(lstru.kontoid) ?? new sal_firmakonto { key = new FirmakontoKey(lstru.kontoid, Firma.StandardFirmaData()) };

            c.auszahlungstyp = lstru.auszahlungstyp;
            c.fk_clearing = Clearing.Data(lstru.fk_clearing);
            c.fk_fibu = lstru.fk_fibu;
            // If the struct's currency does not resolve to a record, the default currency from
            // Waehrung.GetVorgabe is stored instead.
            c.fk_waehrung = Waehrung.Data(lstru.fk_waehrung) ?? Waehrung.Data(Waehrung.GetVorgabe());
            // Spaces are stripped from the account number, e.g. "12 345 6" becomes "123456"; a
            // null kontonr throws here.
            c.kontonr = lstru.kontonr.Replace(" ", string.Empty);
            c.sortorder = lstru.sortorder;
            c.insertdate = lstru.insertdate;
            c.insertmachine = lstru.insertmachine;
            c.insertuser = lstru.insertuser;

            // Saves in the default session, the same one ByPk looked the row up in.
            XpoDefault.Session.Save(c);
        }

        /// <summary>
        /// An unknown id does nothing because of the null-conditional call; any exception during
        /// deletion is replaced by a plain Exception carrying only the localized "already in use"
        /// message.
        /// </summary>
        public void Delete(int key)
        {
            try
            {
                Data(key)?.Delete();
            }
            catch (Exception)
            {
                throw new Exception(Resources.KannNichtGelöschtWerdenDaSchonVerwendet);
            }
        }

        /// <summary>
        /// A null key returns null; the composite key is built from the standard company read in
        /// the same session as the lookup.
        /// </summary>
        public virtual sal_firmakonto ByPk(int? key, Session session = null)
        {
            if (key == null)
            {
                return null;
            }

            if (session == null) session = XpoDefault.Session;
            var pk = new FirmakontoKey(key.Value, Firma.StandardFirmaData(session));
            return session?.GetObjectByKey<sal_firmakonto>(pk);
        }

        /// <summary>
        /// Static counterpart of ByPk that always uses the default session.
        /// </summary>
        public static sal_firmakonto Data(int? key)
        {
            if (key == null)
            {
                return null;
            }

            var pk = new FirmakontoKey(key.Value, Firma.StandardFirmaData());
            return XpoDefault.Session?.GetObjectByKey<sal_firmakonto>(pk);
        }

        /// <summary>
        /// Same lookup as Data(int?) for a non-nullable id.
        /// </summary>
        public static sal_firmakonto Konto(int key)
        {
            var pk = new FirmakontoKey(key, Firma.StandardFirmaData());
            return XpoDefault.Session?.GetObjectByKey<sal_firmakonto>(pk);
        }

        /// <summary>
        /// Each read creates a FirmaKonto and runs DataList, so it queries the database every time;
        /// it returns the kontoid of the first account in sortorder order, or null when the company
        /// has none.
        /// </summary>
        public static int? FirstKontoNr {
            get {
                var firmaKonto = new FirmaKonto();
                var konts = firmaKonto.DataList();
                if (konts.IsNullOrEmpty()) {
                    return null;
                }
                return konts.Select(i => i.kontoid).FirstOrDefault();
            }
        }

        /// <summary>
        /// Throws a localized Exception when no account is passed or its currency is missing or has
        /// a blank kuerzel; otherwise returns the trimmed currency code.
        /// </summary>
        public static string GetKontoWaehrung(sal_firmakonto firmakonto)
        {
            if (firmakonto == null)
            {
                throw new Exception(Resources.KeinFirmenkontoAngegeben);
            }

            if (string.IsNullOrWhiteSpace(firmakonto.fk_waehrung?.kuerzel))
            {
                throw new Exception(Resources.BitteBeimFirmenkontoDieWährungAngeben);
            }
            return firmakonto.fk_waehrung.kuerzel.SecureTrim();
        }

        /// <summary>
        /// Builds a display label from the description of the KontoArt value in auszahlungstyp; an
        /// unknown key returns an empty string.
        /// </summary>
        public static string Bezeichnung(int? key)
        {
            var firmakonto = Data(key);
            if (firmakonto == null)
                return string.Empty;
            string plz = string.Empty;
            string ort = string.Empty;
            string insitut = string.Empty;

            var kontoart = Utils.GetDescription((KontoArt)firmakonto.auszahlungstyp);

            switch ((KontoArt)firmakonto.auszahlungstyp)
            {
                // Cash payout and postal accounts give "<description>: <number>".
                case KontoArt.BarAuszahlung:
                case KontoArt.Postcheck:
                    return $"{kontoart}: {firmakonto.kontonr.SecureTrim()}";
                // A bank account also shows the clearing's institute, postal code and place, e.g.
                // "<description>: 123, <institute>, 8000 <place>"; a missing clearing leaves those
                // parts empty.
                case KontoArt.Bankkonto:
                    plz = firmakonto.fk_clearing?.plz.SecureTrim();
                    ort = firmakonto.fk_clearing?.ort.SecureTrim();
                    insitut = firmakonto.fk_clearing?.Bank_Institut.SecureTrim();
                    return $"{kontoart}: {firmakonto.kontonr.SecureTrim()}, {insitut}, {plz} {ort}";
                // Customer account and unpaid give only the description; any other auszahlungstyp
                // gives an empty string.
                case KontoArt.KundenKonto:
                case KontoArt.Unbezahlt:
                    return kontoart ?? string.Empty;
                default:
                    return string.Empty;
                }
        }
    }
}
