/*
 * Reads and writes extra value fields stored per employee position, each row keyed by the position
 * and a field number. Save takes a ReserveFelderModel of type Stelle and, inside one transaction,
 * updates or creates the value row, then updates the company-wide label row for that field number.
 * DataByMitarbeiter lists a position's rows in field order, and Copy duplicates them onto another
 * position. The static SetWert and GetWert access a single typed value. Save uses the session
 * handed in by the transaction helper, while Copy, SetWert and GetWert work on XpoDefault.Session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using MIVORIO.BIZ.Model;
using Commons;
using DevExpress.Xpo;
using Commons.Exceptions;
using DevExpress.Data.Filtering;

namespace MIVORIO.BIZ
{
    public class Resfelder
    {
        /// <summary>
        /// All four value slots are copied from the model whether null or not, so a null in the
        /// model clears the stored value; failures inside the lambda are wrapped by the
        /// ManagedException factory passed to the helper.
        /// </summary>
        public void Save(ReserveFelderModel model)
        {
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // Models of any other Typ leave the transaction without writing anything.
                if (Typ.Stelle != model.Typ)
                    return;

                var masStelle = session.GetObjectByKey<sal_xxmitarbeiterstelle>(model.Fk);

                // Row identity is the pair of position and field number, so saving the same pair
                // twice updates one row rather than adding a second.
                var key = new MitarbeiterzusatzfelderKey(masStelle, model.FeldNr);

                // GetObjectByKey gives null when no row has this key; a new row is then created in
                // the same session so it commits with the label update.
                var zf = session.GetObjectByKey<sal_mitarbeiterzusatzfelder>(key) ?? new sal_mitarbeiterzusatzfelder(session) { key = key };

                zf.wertdatum = model.WertDatum;
                zf.werthidden = model.WertHidden;
                zf.wertnumerisch = model.WertNumerisch;
                zf.werttext = model.WertText;
                // Stamped on every save, so insertdate holds the last write time, not the first
                // insert.
                zf.insertdate = DateTime.Now;
                zf.insertuser = SessionManager.Current.LoggedInUser.Loginname;

                session.Save(zf);

                // Labels are keyed by the standard company and the field number only, so one label
                // row is shared by every position using that field number.
                var zfkey = new ZusatzfelderbezeichnungenKey
                {
                    fk_firma = Firma.StandardFirmaData(session),
                    key_zusatzfeld = model.FeldNr
                };

                var zeichnung = session.GetObjectByKey<sal_zusatzfelderbezeichnungen>(zfkey);

                // A missing label row is never created here; only an existing row receives the
                // model's sixteen labels.
                if (zeichnung is not null)
                {
                    zeichnung.datum_bez0 = model.DatumBez0;
                    zeichnung.datum_bez1 = model.DatumBez1;
                    zeichnung.datum_bez2 = model.DatumBez2;
                    zeichnung.datum_bez3 = model.DatumBez3;

                    zeichnung.hidden_bez0 = model.HiddenBez0;
                    zeichnung.hidden_bez1 = model.HiddenBez1;
                    zeichnung.hidden_bez2 = model.HiddenBez2;
                    zeichnung.hidden_bez3 = model.HiddenBez3;

                    zeichnung.num_bez0 = model.NumBez0;
                    zeichnung.num_bez1 = model.NumBez1;
                    zeichnung.num_bez2 = model.NumBez2;
                    zeichnung.num_bez3 = model.NumBez3;

                    zeichnung.text_bez0 = model.TextBez0;
                    zeichnung.text_bez1 = model.TextBez1;
                    zeichnung.text_bez2 = model.TextBez2;
                    zeichnung.text_bez3 = model.TextBez3;

                    zeichnung.insertdate = DateTime.Now;
                    zeichnung.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                    session.Save(zeichnung);
                }

            }, ex => new ManagedException(ex), false);
        }

        public List<sal_mitarbeiterzusatzfelder> DataByMitarbeiter(Session session, int stellenKey)
        {
            XPCollection<sal_mitarbeiterzusatzfelder> coll = new XPCollection<sal_mitarbeiterzusatzfelder>(session);
            // Selects rows whose position key equals stellenKey; an unmatched key yields an empty
            // list.
            coll.Criteria = CriteriaOperator.Parse(string.Format("key.fk_Mastelle == {0}", stellenKey));
            coll.Sorting.Add(new SortProperty("key.perszusatzfeldnr", DevExpress.Xpo.DB.SortingDirection.Ascending));

            return coll.ToList();
        }

        /// <summary>
        /// Builds one new row per row of the old position, keeping field number, date range and
        /// values but pointing the key at newStelle and taking fresh insert stamps.
        /// </summary>
        public void Copy(int oldkey, sal_xxmitarbeiterstelle newStelle)
        {
            var coll = new XPCollection<sal_mitarbeiterzusatzfelder>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("key.fk_Mastelle == {0}", oldkey))
            };

            // With no source rows there is nothing to copy, so nothing is saved.
            if (coll.IsNullOrEmpty())
                return;

            List<sal_mitarbeiterzusatzfelder> objList = new List<sal_mitarbeiterzusatzfelder>(coll.Count);

            foreach (var item in coll)
            {
                objList.Add(new sal_mitarbeiterzusatzfelder()
                {
                    fromdate = item.fromdate,
                    insertdate = DateTime.Now,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    todate = item.todate,
                    wertdatum = item.wertdatum,
                    werthidden = item.werthidden,
                    wertnumerisch = item.wertnumerisch,
                    werttext = item.werttext,
                    key = new MitarbeiterzusatzfelderKey
                    {
                        perszusatzfeldnr = item.key.perszusatzfeldnr,
                        fk_Mastelle = newStelle
                    }
                });
            }

            XpoDefault.Session.Save(objList);
        }

        /// <summary>
        /// Only the slot matching rtyp changes; other slots keep their stored values. Num and
        /// Hidden convert with the invariant culture, so the string "2.5" becomes 2.5 whatever the
        /// user's culture; Text and Datum are cast, so wert must be a string or DateTime or null,
        /// otherwise the cast throws.
        /// </summary>
        public static void SetWert(int stellKey, int feldnr, ReserveFeldTyp rtyp, object wert)
        {
            // A position key that finds no position throws before any row is touched.
            sal_xxmitarbeiterstelle masStelle = MitarbeiterStelle.DataClass(stellKey, null) ?? throw new Exception("ERROR by GetWert() Resfelder");
            MitarbeiterzusatzfelderKey key = new MitarbeiterzusatzfelderKey(masStelle, feldnr);
            sal_mitarbeiterzusatzfelder zf = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterzusatzfelder>(key) ?? new sal_mitarbeiterzusatzfelder
            {
                key = key
            };

            // An rtyp outside these four cases changes no slot, yet the row is still saved.
            switch (rtyp)
            {
                case ReserveFeldTyp.Num:
                    zf.wertnumerisch = wert == null ? (double?)null : Convert.ToDouble(wert, CultureInfo.InvariantCulture);
                    break;
                case ReserveFeldTyp.Text:
                    zf.werttext = (string)wert;
                    break;
                case ReserveFeldTyp.Datum:
                    zf.wertdatum = (DateTime?)wert;
                    break;
                case ReserveFeldTyp.Hidden:
                    zf.werthidden = wert == null ? (double?)null : Convert.ToDouble(wert, CultureInfo.InvariantCulture);
                    break;
            }

            zf.Save();
        }

        /// <summary>
        /// Num and Hidden return 0.0 when the row or the value is missing; Text and Datum return
        /// null when the row is missing; any other rtyp returns the int 0.
        /// </summary>
        public static object GetWert(int perskey, int feldnr, ReserveFeldTyp rtyp)
        {
            sal_xxmitarbeiterstelle masStelle = MitarbeiterStelle.DataClass(perskey, null) ?? throw new Exception("ERROR by GetWert() Resfelder Stelle");
            MitarbeiterzusatzfelderKey key = new MitarbeiterzusatzfelderKey(masStelle, feldnr);
            sal_mitarbeiterzusatzfelder zf = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterzusatzfelder>(key);
            switch (rtyp)
            {
                case ReserveFeldTyp.Num: return (zf?.wertnumerisch).GetValueOrDefault();
                case ReserveFeldTyp.Text: return zf?.werttext.SecureTrim();
                case ReserveFeldTyp.Datum: return zf?.wertdatum;
                case ReserveFeldTyp.Hidden: return (zf?.werthidden).GetValueOrDefault();
                default: return 0;
            }
        }
    }
}
