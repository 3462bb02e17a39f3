/*
 * Reads and maintains the code rows (sal_lohncodeMA) of an employee's code history entry. Each row
 * is tied to an insurance and to a slot stored in VersichererCtrl as the integer value of a
 * LohncodePerson. Small queries filter these rows by history, insurance and slot. The date logic
 * walks the year's histories through those queries and through PG abbreviations to find when a
 * slot's code took effect, and caches the answer. Other paths write the current rows onto the
 * employee's code fields or duplicate a history with its rows for another employee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using static Commons.Extensions;

namespace MIVORIO.BIZ
{
    public class MitarbeiterLohncodes
    {
        /// <summary>
        /// Turns a row's PG into its abbreviation for a given insurance history; only LetzerPG uses
        /// it.
        /// </summary>
        private readonly FirmaVersicherungDao _firmaVersicherungDao;
        /// <summary>
        /// Loads the employee by key when SetAllActualLC has to create a history.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao;

        public MitarbeiterLohncodes(FirmaVersicherungDao firmaVersicherungDao, Mitarbeiter mitarbeiterDao)
        {
            _firmaVersicherungDao = firmaVersicherungDao;
            _mitarbeiterDao = mitarbeiterDao;
        }

        #region Data()

        /// <summary>
        /// Rows of one history for one insurance; a null insurance is written as -1 into the
        /// filter. Removing an item from the returned collection deletes its record.
        /// </summary>
        public static XPCollection<sal_lohncodeMA> Data(sal_lohncodeHist hist, sal_versicherungen vers)
        {
            return new XPCollection<sal_lohncodeMA>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} && [fk_versicherung.key_versicherung]=={(vers == null ? -1 : vers.key_versicherung)}"),
                  DeleteObjectOnRemove = true
            };
        }
        
        /// <summary>
        /// Narrows further to one slot. With no insurance it hands off to the overload that filters
        /// only by history and slot, so the insurance is then ignored instead of matched.
        /// </summary>
        public static XPCollection<sal_lohncodeMA> Data(sal_lohncodeHist hist, sal_versicherungen vers, LohncodePerson lcp, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            if (vers == null)
                return Data(hist, lcp, session);

            return new XPCollection<sal_lohncodeMA>(session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} && [fk_versicherung.key_versicherung]=={(vers == null ? -1 : vers.key_versicherung)} && VersichererCtrl=={Convert.ToInt32(lcp)}"),
                  DeleteObjectOnRemove = true
            };
        }


        /// <summary>
        /// Convert.ToInt32 turns the slot into the integer that VersichererCtrl stores.
        /// </summary>
        public static XPCollection<sal_lohncodeMA> Data(sal_lohncodeHist hist, LohncodePerson lcp, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            return new XPCollection<sal_lohncodeMA>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} && VersichererCtrl=={Convert.ToInt32(lcp)}"),
                  DeleteObjectOnRemove = true
            };
        }

        /// <summary>
        /// Deletes every row of the history, whatever its insurance or slot, through the given
        /// session or the default one.
        /// </summary>
        public static void Delete(sal_lohncodeHist hist, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            XPCollection<sal_lohncodeMA> col = new XPCollection<sal_lohncodeMA>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist}")
            };

            session.Delete(col);

        }

        #endregion


        /// <summary>
        /// First row of the history for the slot, or null when there is none; no sort order is set.
        /// </summary>
        public static sal_lohncodeMA GetClass(sal_lohncodeHist hist, LohncodePerson lcp, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            var data = new XPCollection<sal_lohncodeMA>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} &&  VersichererCtrl=={Convert.ToInt32(lcp)}")
            };
            return data.FirstOrDefault();


        }

        /// <summary>
        /// Zeile of the history's first row for the slot, or -1 when there is none; SetAllActualLC
        /// reads -1 as no row. This always queries the default session.
        /// </summary>
        public int GetZeile(sal_lohncodeHist hist, LohncodePerson lcp)
        {
            XPCollection<sal_lohncodeMA> data = new XPCollection<sal_lohncodeMA>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} &&  VersichererCtrl=={Convert.ToInt32(lcp)}")
            };
            var d = (data.ToList()).FirstOrDefault();

            return d?.Zeile ?? -1;
        }

        /// <summary>
        /// First row of the history for the insurance, or null; vers must not be null, since its
        /// key goes straight into the filter.
        /// </summary>
        public static sal_lohncodeMA DataClass(sal_lohncodeHist hist, sal_versicherungen vers)
        {
            var col = new XPCollection<sal_lohncodeMA>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} && [fk_versicherung.key_versicherung]=={vers.key_versicherung}")
            };

            return col.FirstOrDefault();
        }

        /// <summary>
        /// Works out from which date the slot's code applies. The date from ErsterLC is used when
        /// one was found, otherwise the first day of vonDatum's year. A start date in the same or a
        /// later year than vonDatum then wins if it is later, while a start in an earlier year is
        /// ignored. Example: ErsterLC finds nothing and the start falls mid-year in vonDatum's
        /// year, so the start date is returned instead of the first day of the year.
        /// </summary>
        public DateTime GetLC(sal_lohncodeHist hist, LohncodePerson lcp, DateTime vonDatum, DateTime? stellenEintritt=null)
        {
            // The key covers every input, so a call with another slot or start date never gets a
            // different call's result.
            var key = $"GetLC{hist.key_lohncodeHist}_{lcp}_{vonDatum}_{stellenEintritt}";
            var cacheDate = LoerCache.GetCache(key);
            if (cacheDate != null) return Convert.ToDateTime(cacheDate);

            var vd = ErsterLC(hist, lcp, vonDatum);
            if (vd == DateTime.MinValue)
                vd = vonDatum.FirstDayOfYear();

            if (stellenEintritt.HasValue)
                if (Convert.ToDateTime(stellenEintritt).Year >= vonDatum.Year)
                    vd = Convert.ToDateTime(stellenEintritt) > vd ? Convert.ToDateTime(stellenEintritt) : vd;
            // Stored with an expiry of 180 as LoerCache counts it, so repeated calls within that
            // span skip the database.
            LoerCache.SetCache(key, vd, 180);
            return vd;
        }




        /// <summary>
        /// Walks the employee's histories for vonDatum's year and returns the Von of the history
        /// from which the slot's code took effect, or DateTime.MinValue when none qualifies. AHV,
        /// UVG1 and QST read the histories of the billing year, all other slots those of the
        /// calendar year. Rows are looked up under the insurance set on hist, not under each
        /// history's own insurance.
        /// </summary>
        private DateTime ErsterLC(sal_lohncodeHist hist, LohncodePerson lcp, DateTime vonDatum)
        {
            var pers = hist.fk_mitarbeiter;
            List<sal_lohncodeHist> lch;
            if (!new List<LohncodePerson>() { LohncodePerson.AHV, LohncodePerson.UVG1, LohncodePerson.QST }.Contains(lcp))
                lch = LohncodeHistory.Data(pers.key_mitarbeiter, vonDatum.Year).ToList();
            else
                lch = LohncodeHistory.DataImAbrechnungsJahr(pers.key_mitarbeiter, vonDatum.Year);

            var von = DateTime.MinValue;

            string letztePGkuerzel = string.Empty;


            foreach (var h in lch)
            {
                sal_lohncodeMA maxLC = null;

                // A slot value of -1 skips every history, so the result stays MinValue.
                if ((int)lcp == -1) continue;
                // Slots with no case here, QST among them, never change von, so they also return
                // MinValue.
                switch (lcp)
                {

                    case LohncodePerson.AHV:
                        if (hist.fk_ahvVersich == null) continue;
                        maxLC = DataClass(h, hist.fk_ahvVersich);
                        if (maxLC == null) continue;
                        // Rows with Zeile 2 are skipped. Any other row moves von to this history's
                        // start, so the last such history in list order wins.
                        if (maxLC.Zeile - 1 == 1) continue; //AHV Automatic
                        von = h.Von;
                        continue;

                    case LohncodePerson.KTG1:
                        if (hist.fk_ktgVersich == null) continue;
                        maxLC = DataClass(h, hist.fk_ktgVersich);
                        // Zeile 1 counts as no code here; any other value moves von to this
                        // history's start.
                        if (maxLC != null && maxLC.Zeile - 1 != 0) von = h.Von;
                        // Until some history has set von there is nothing to compare, so the
                        // history is skipped.
                        if (von == DateTime.MinValue) continue;

                        // Once von is set, the PG abbreviation and Zeile of hist are compared with
                        // those of h, where h's abbreviation uses h's own insurance. If both
                        // match, von stays; otherwise von becomes hist's own start. Example: h has
                        // Zeile 3 and hist has Zeile 2 with the same abbreviation, so von becomes
                        // hist.Von.
                        var vorPG = LetzerPG(hist.fk_ktgVersich, hist);
                        letztePGkuerzel = LetzerPG(h.fk_ktgVersich, h);

                        if (vorPG == letztePGkuerzel)
                            if (GetZeile(hist, LohncodePerson.KTG1) == GetZeile(h, LohncodePerson.KTG1))
                                continue;

                        von = hist.Von;
                        continue;

                    case LohncodePerson.UVG1:
                        if (hist.fk_uvgVersich == null) continue;
                        maxLC = DataClass(h, hist.fk_uvgVersich);
                        if (maxLC == null) continue;
                        // Here Zeile 1 is skipped; otherwise this works like the AHV case.
                        if (maxLC.Zeile - 1 == 0) continue; //UVG Automatic
                        von = h.Von;
                        continue;

                    case LohncodePerson.UVGZ1:
                        // Same steps as KTG1, using the UVGZ1 insurance fields.
                        if (hist.fk_uvgzVersich == null) continue;
                        maxLC = DataClass(h, hist.fk_uvgzVersich);
                        if (maxLC != null && maxLC.Zeile - 1 != 0) von = h.Von;
                        if (von == DateTime.MinValue) continue;

                        var vorPGUvgz = LetzerPG(hist.fk_uvgzVersich, hist);
                        letztePGkuerzel = LetzerPG(h.fk_uvgzVersich, h);

                        if (vorPGUvgz == letztePGkuerzel)
                            if (GetZeile(hist, LohncodePerson.UVGZ1) == GetZeile(h, LohncodePerson.UVGZ1))
                                continue;

                        von = hist.Von;
                        continue;


                    case LohncodePerson.UVGZ2:
                        // Same steps as KTG1, using the UVGZ2 insurance fields.
                        if (hist.fk_uvgz2Versich == null) continue;
                        maxLC = DataClass(h, hist.fk_uvgz2Versich);
                        if (maxLC != null && maxLC.Zeile - 1 != 0) von = h.Von;
                        if (von == DateTime.MinValue) continue;

                        var vorPGUvgz2 = LetzerPG(hist.fk_uvgz2Versich, hist);
                        letztePGkuerzel = LetzerPG(h.fk_uvgz2Versich, h);

                        if (vorPGUvgz2 == letztePGkuerzel)
                            if (GetZeile(hist, LohncodePerson.UVGZ2) == GetZeile(h, LohncodePerson.UVGZ2))
                                continue;

                        von = hist.Von;
                        continue;


                    case LohncodePerson.KTG2:
                        // Same steps as KTG1 with the KTG2 insurance fields; break acts like
                        // continue here, as nothing follows the switch in the loop.
                        if (hist.fk_ktg2Versich == null)
                            continue;
                        maxLC = DataClass(h, hist.fk_ktg2Versich);
                        if (maxLC != null && maxLC.Zeile - 1 != 0) von = h.Von;
                        if (von == DateTime.MinValue) continue;

                        var vKTG2 = LetzerPG(hist.fk_ktg2Versich, hist);
                        letztePGkuerzel = LetzerPG(h.fk_ktg2Versich, h);

                        if (vKTG2 == letztePGkuerzel)
                            if (GetZeile(hist, LohncodePerson.KTG2) == GetZeile(h, LohncodePerson.KTG2))
                                continue;

                        von = hist.Von;
                        break;
                }

            }
            // The value from the last history that changed von is returned.
            return von;

        }
        
        /// <summary>
        /// PG abbreviation of the history's first row for the insurance, looked up in the insurance
        /// history valid at histLC.Von. The result is empty when vers is null, when no insurance
        /// history is valid then, or when the history has no row for the insurance.
        /// </summary>
        public string LetzerPG(sal_versicherungen vers, sal_lohncodeHist histLC)
        {
            if (vers == null)
                return string.Empty;

            var data = Data(histLC, vers);
            var versHist = VersicherungsHistory.GetActualData(vers.key_versicherung, histLC.Von);
            if (versHist == null)
                return string.Empty;

            foreach (var lohncodeMa in data)
            {
                return _firmaVersicherungDao.GetPGKuerzel(versHist.key_versicherungshist, lohncodeMa.PG);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gruppe of the history's first row for the insurance, or -1 when vers is null or no row
        /// exists.
        /// </summary>
        public static int GetGruppe(sal_lohncodeHist hist, sal_versicherungen vers)
        {
            if (vers == null) return -1;

            var data = new XPCollection<sal_lohncodeMA>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"fk_lohncodeHist.key_lohncodeHist=={hist.key_lohncodeHist} && [fk_versicherung.key_versicherung]=={vers.key_versicherung}")
            };

            foreach (sal_lohncodeMA lohncodeMa in data)
            {
                return lohncodeMa.Gruppe;
            }
            return -1;
        }


        /// <summary>
        /// All rows of the history, filtered by the history object itself instead of its key.
        /// </summary>
        public static XPCollection<sal_lohncodeMA> Data(sal_lohncodeHist hist)
        {
            return new XPCollection<sal_lohncodeMA>(XpoDefault.Session)
            {
                Criteria = new BinaryOperator("fk_lohncodeHist", hist, BinaryOperatorType.Equal)
            };
        }

        /// <summary>
        /// Writes the codes of the history valid at von onto the employee's code fields and saves
        /// the employee, creating the history first if none exists. AHV is reset to 1 and every
        /// other field to 0, so a field with no matching row ends at that value.
        /// </summary>
        public void SetAllActualLC(int perskey, DateTime von)
        {
            sal_lohncodeHist hist = LohncodeHistory.GetActualData(perskey, von);
            if (hist == null)
                hist = LohncodeHistory.CreateNewHistory(_mitarbeiterDao.ByPK(perskey), von);

            sal_mitarbeiter pers = hist.fk_mitarbeiter;
            var col = Data(hist);

            pers.fk_ahv = 1; //1 = Automatic

            pers.fk_kk = 0;
            pers.fk_pk = 0;
            pers.fk_nbuv = 0;
            pers.fk_bvg = 0;
            pers.fk_bvg2 = 0;
            pers.fk_uvgz1 = 0;
            pers.fk_uvgz2 = 0;
            pers.fk_ktg = 0;
            pers.fk_ktg2 = 0;

            // Each row is routed by comparing its insurance key with the history's insurances, and
            // the first matching branch wins. When one insurance sits in two slots, only the
            // earlier branch is filled. A row without insurance matches the first slot whose
            // insurance is also unset, since two null keys compare equal. AHV, BVG and NBUV take
            // Zeile minus 1, while BVG2, PK and KK take Zeile as is.
            foreach (sal_lohncodeMA lohn in col)
            {
                if (hist.fk_ahvVersich?.key_versicherung == lohn.fk_versicherung?.key_versicherung)
                {
                    pers.fk_ahv = lohn.Zeile - 1;
                }
                else if (hist.fk_bvg2Versich?.key_versicherung == lohn.fk_versicherung?.key_versicherung || hist.fk_bvgVersich?.key_versicherung == lohn.fk_versicherung?.key_versicherung)
                {
                    // Under a BVG insurance, VersichererCtrl separates the BVG row from the BVG2
                    // row; rows of other slots under it change nothing.
                    if (lohn.VersichererCtrl == (int)LohncodePerson.BVG)
                    {
                        pers.fk_bvg = lohn.Zeile - 1;
                        continue;
                    }

                    if (lohn.VersichererCtrl == (int)LohncodePerson.BVG2)
                    {
                        pers.fk_bvg2= lohn.Zeile;
                    }
                }
                else if (hist.fk_uvgVersich?.key_versicherung == lohn.fk_versicherung?.key_versicherung)
                    pers.fk_nbuv = lohn.Zeile - 1;
                else if (hist.fk_pkVersich?.key_versicherung == lohn.fk_versicherung?.key_versicherung)
                    pers.fk_pk = lohn.Zeile;
                else if (hist.fk_kkVersich?.key_versicherung == lohn.fk_versicherung?.key_versicherung)
                    pers.fk_kk = lohn.Zeile;
            }
            

            // These fields are set by slot instead of by insurance and override the loop; -1 means
            // no row and leaves the earlier value. PK keeps Zeile as is, the others take Zeile
            // minus 1, so Zeile 3 under KTG1 gives fk_ktg 2.
            int zeile = GetZeile(hist, LohncodePerson.PK);
            if (zeile != -1)
                pers.fk_pk = zeile;

            zeile = GetZeile(hist, LohncodePerson.KTG1);
            if (zeile != -1)
                pers.fk_ktg = zeile - 1;

            zeile = GetZeile(hist, LohncodePerson.KTG2);
            if (zeile != -1)
                pers.fk_ktg2 = zeile - 1;

            zeile = GetZeile(hist, LohncodePerson.UVGZ1);
            if (zeile != -1)
                pers.fk_uvgz1 = zeile - 1;

            zeile = GetZeile(hist, LohncodePerson.UVGZ2);
            if (zeile != -1)
                pers.fk_uvgz2 = zeile - 1;

            pers.Save();
        }

        /// <summary>
        /// Keys of all histories that have a row for the insurance; a history with several such
        /// rows appears once per row.
        /// </summary>
        public static List<int> GetLohnCodeHistoryFKByVersicherung(int versKey)
        {
            var lch = new XPCollection<sal_lohncodeMA> (XpoDefault.Session)
            {
                Criteria = new BinaryOperator("fk_versicherung", versKey, BinaryOperatorType.Equal)
            };

            return lch.Select(i => i.fk_lohncodeHist.key_lohncodeHist).ToList();
        }

        #region Copy

        /// <summary>
        /// Copies onto hist the old employee's history valid at Lohnlauf.Abrechnungsdatum: first
        /// the remark and every insurance reference, then one new row per old row, pointed at hist.
        /// Nothing changes when that history is missing or has no rows. hist is saved before the
        /// new rows are built.
        /// </summary>
        public void Copy(int oldPerskey, sal_mitarbeiter newPers, sal_lohncodeHist hist)
        {
            var oLH = LohncodeHistory.GetActualData(oldPerskey, Lohnlauf.Abrechnungsdatum);
            if (oLH == null || oLH.sal_lohncodeMA.IsNullOrEmpty()) return;

            hist.Bemerkung = oLH.Bemerkung;
            hist.fk_ahvVersich = oLH.fk_ahvVersich;
            hist.fk_uvgVersich = oLH.fk_uvgVersich;
            hist.fk_bvgVersich = oLH.fk_bvgVersich;
            hist.fk_pkVersich = oLH.fk_pkVersich;
            hist.fk_ktgVersich = oLH.fk_ktgVersich;
            hist.fk_kkVersich = oLH.fk_kkVersich;
            hist.fk_uvgzVersich = oLH.fk_uvgzVersich;
            hist.fk_bvg2Versich = oLH.fk_bvg2Versich;
            hist.fk_uvgz2Versich = oLH.fk_uvgz2Versich;
            hist.fk_ktg2Versich = oLH.fk_ktg2Versich;
            hist.fk_suvaVersich = oLH.fk_suvaVersich;
            hist.Save();

            List<sal_lohncodeMA> lohncodeMas = new List<sal_lohncodeMA>();
            var lohncodes = oLH.sal_lohncodeMA.ToList();
            foreach (sal_lohncodeMA lohncodeMa in lohncodes)
                lohncodeMas.Add(new sal_lohncodeMA()
                {
                    Code = lohncodeMa.Code,
                    Gruppe = lohncodeMa.Gruppe,
                    PG = lohncodeMa.PG,
                    VersichererCtrl = lohncodeMa.VersichererCtrl,
                    Zeile = lohncodeMa.Zeile,
                    fk_lohncodeHist = hist,
                    fk_versicherung = lohncodeMa.fk_versicherung
                });

            // The new rows are saved in one call through the default session, whatever session
            // hist belongs to.
            XpoDefault.Session.Save(lohncodeMas);
        }
        #endregion
    }
}
