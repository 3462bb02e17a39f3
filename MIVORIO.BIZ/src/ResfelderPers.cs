/*
 * Handles extra value fields stored per employee, each row keyed by the employee and a field
 * number, alongside the company-wide label rows. Save writes a Person-typed model's values and
 * labels in one transaction; DataByMitarbeiter lists an employee's rows in field order;
 * CopyResFelder duplicates them onto another employee. The static SetWert and GetWert read or
 * write one typed value through XpoDefault.Session. Unlike the position class, GetWert returns the
 * int 0 for every type when no row exists and string.Empty for blank text.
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
    public class ResfelderPers
    {
        /// <summary>
        /// Same flow as the position variant, but only for models of type Person; labels use
        /// the same company-wide table.
        /// </summary>
        public void Save(ReserveFelderModel model)
        {
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // Any model not of type Person exits without changes.
                if (model.Typ != Typ.Person)
                    return;

                var persMas = session.GetObjectByKey<sal_mitarbeiter>(model.Fk);

                // The employee and field number together identify the row, so repeated saves for
                // one pair update the same row.
                var key = new MitarbeiterzusatzfelderPersKey(persMas, model.FeldNr);

                // A missing row is created in the transaction's session, so it commits together
                // with the label update.
                var pzf = session.GetObjectByKey<sal_mitarbeiterzusatzfelderPers>(key) ?? new sal_mitarbeiterzusatzfelderPers(session) { key = key };

                pzf.wertdatum = model.WertDatum;
                pzf.werthidden = model.WertHidden;
                pzf.wertnumerisch = model.WertNumerisch;
                pzf.werttext = model.WertText;
                pzf.insertdate = DateTime.Now;
                // Overwritten on every save, so the stamp reflects the latest write.
                pzf.insertuser = SessionManager.Current.LoggedInUser.Loginname;

                session.Save(pzf);

                // Labels depend only on the standard company and the field number, so this label
                // row is the same one the position-level Save updates for that number.
                var zfkey = new ZusatzfelderbezeichnungenKey
                {
                    fk_firma = Firma.StandardFirmaData(session),
                    key_zusatzfeld = model.FeldNr
                };

                var pzfbez = session.GetObjectByKey<sal_zusatzfelderbezeichnungen>(zfkey);
                // Without an existing label row the labels in the model are dropped; none is
                // created.
                if (pzfbez is not null)
                {
                    pzfbez.datum_bez0 = model.DatumBez0;
                    pzfbez.datum_bez1 = model.DatumBez1;
                    pzfbez.datum_bez2 = model.DatumBez2;
                    pzfbez.datum_bez3 = model.DatumBez3;

                    pzfbez.hidden_bez0 = model.HiddenBez0;
                    pzfbez.hidden_bez1 = model.HiddenBez1;
                    pzfbez.hidden_bez2 = model.HiddenBez2;
                    pzfbez.hidden_bez3 = model.HiddenBez3;

                    pzfbez.num_bez0 = model.NumBez0;
                    pzfbez.num_bez1 = model.NumBez1;
                    pzfbez.num_bez2 = model.NumBez2;
                    pzfbez.num_bez3 = model.NumBez3;

                    pzfbez.text_bez0 = model.TextBez0;
                    pzfbez.text_bez1 = model.TextBez1;
                    pzfbez.text_bez2 = model.TextBez2;
                    pzfbez.text_bez3 = model.TextBez3;

                    pzfbez.insertdate = DateTime.Now;
                    pzfbez.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                    session.Save(pzfbez);
                }

            }, ex => new ManagedException(ex), false);
        }

        public List<sal_mitarbeiterzusatzfelderPers> DataByMitarbeiter(Session session, int key)
        {
            XPCollection<sal_mitarbeiterzusatzfelderPers> coll = new XPCollection<sal_mitarbeiterzusatzfelderPers>(session);
            // Filters on the employee key and sorts by field number ascending; no match gives an
            // empty list.
            coll.Criteria = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter == {0}", key));
            coll.Sorting.Add(new SortProperty("key.perszusatzfeldnr", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // The flag is set on the XPCollection; the method returns a separate List built by
            // ToList.
            coll.DeleteObjectOnRemove = true;
            return coll.ToList();
        }

        /// <summary>
        /// Changes only the slot named by rtyp. Num and Hidden use invariant-culture conversion, so
        /// "2.5" always becomes 2.5; Text and Datum are direct casts and throw for values of
        /// another type. A missing row is created with just its key and the single slot set.
        /// </summary>
        public static void SetWert(int perskey, int feldnr, ReserveFeldTyp rtyp, object wert)
        {
            // Throws when perskey finds no employee.
            sal_mitarbeiter persMas = Mitarbeiter.DataClass(perskey, null) ?? throw new Exception("ERROR by GetWert() ResfelderPers");
            MitarbeiterzusatzfelderPersKey key = new MitarbeiterzusatzfelderPersKey(persMas, feldnr);
            sal_mitarbeiterzusatzfelderPers zf = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterzusatzfelderPers>(key);
            if (zf == null)
            {
                zf = new sal_mitarbeiterzusatzfelderPers()
                {
                    key = key
                };
            }

            // An rtyp outside these cases leaves every slot unchanged but the row is still saved.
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
        /// The returned object's type varies: double for Num and Hidden, string for Text, nullable
        /// DateTime for Datum, and int 0 for a missing row or an unknown rtyp.
        /// </summary>
        public static object GetWert(int perskey, int feldnr, ReserveFeldTyp rtyp)
        {
            sal_mitarbeiter persMas = Mitarbeiter.DataClass(perskey, null) ?? throw new Exception("ERROR by GetWert() ResfelderPers");
            MitarbeiterzusatzfelderPersKey key = new MitarbeiterzusatzfelderPersKey(persMas, feldnr);
            sal_mitarbeiterzusatzfelderPers zf = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterzusatzfelderPers>(key);
            // Without a row even Text and Datum requests get the int 0, so callers must not assume
            // a string or DateTime.
            if (zf == null)
            {
                return 0;
            }

            switch (rtyp)
            {
                case ReserveFeldTyp.Num:
                    return zf.wertnumerisch.GetValueOrDefault();
                case ReserveFeldTyp.Text:
                    // Null or empty text returns string.Empty instead of null.
                    return !string.IsNullOrEmpty(zf.werttext) ? zf.werttext.SecureTrim() : string.Empty;
                case ReserveFeldTyp.Datum:
                    return zf.wertdatum;
                case ReserveFeldTyp.Hidden:
                    return zf.werthidden.GetValueOrDefault();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Copies each row of the source employee to target with the same field number, date range
        /// and values, giving them new insert stamps.
        /// </summary>
        public void CopyResFelder(int sourceKeyMitarbeiter, sal_mitarbeiter target)
        {
            var coll = new XPCollection<sal_mitarbeiterzusatzfelderPers>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter={sourceKeyMitarbeiter}")
            };

            // Reload makes the collection fetch the source rows from the data store before they
            // are enumerated.
            coll.Reload();
            var rset = new List<sal_mitarbeiterzusatzfelderPers>();

            foreach (var item in coll)
            {
                rset.Add(
                    new sal_mitarbeiterzusatzfelderPers
                    {
                        key = new MitarbeiterzusatzfelderPersKey
                        {
                            fk_mitarbeiter = target,
                            perszusatzfeldnr = item.key.perszusatzfeldnr
                        },
                        fromdate = item.fromdate,
                        insertdate = DateTime.Now,
                        insertuser = SessionManager.Current.LoggedInUser.Loginname,
                        todate = item.todate,
                        wertdatum = item.wertdatum,
                        werthidden = item.werthidden,
                        wertnumerisch = item.wertnumerisch,
                        werttext = item.werttext
                    });
            }

            // All copies are saved together in XpoDefault.Session; with no source rows the list is
            // empty.
            XpoDefault.Session.Save(rset);
        }
    }
}
