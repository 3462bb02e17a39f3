/*
 * Imports the wage types marked in the WinLohnLoa staging table from the older program's wage-type
 * object into the current wage-type store. The marking methods set or compute the Check flag on
 * every staging row and save them through the default XPO session. ErfasseWLLohnarten reads only
 * the checked rows. For each one it fills a structure from the injected wage-type DAO with the
 * source record's fields, saves it and raises ProgressVal. The expected order is to mark (all
 * rows, or only missing ones), optionally count, and then import.
 */
using System;
using System.Collections.Generic;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.CSharp.RuntimeBinder;
using MIVORIO.BIZ.Connection;
using StructureMap;
using WL32;

namespace MIVORIO.BIZ
{
    [AlwaysUnique]
    public class WLLohnarten
    {
        /// <summary>
        /// Handlers receive the number of rows being processed and the 1-based position of the
        /// current row.
        /// </summary>
        public delegate void ProgressValue(int iMax, int iAkt);

        public event ProgressValue ProgressVal;


        private readonly Lohnlauf _lohnlaufDao;
        private readonly Lohnart _lohnartDao;

        public WLLohnarten(Lohnlauf lohnlaufDao, Lohnart lohnartDao)
        {
            _lohnlaufDao = lohnlaufDao;
            _lohnartDao = lohnartDao;
        }

        /// <summary>
        /// Every staging row gets the same Check value, and the whole collection is saved in one
        /// call on the default session.
        /// </summary>
        public void MarkiereAlle(bool wert)
        {
            var collect = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (WinLohnLoa)));
            foreach (WinLohnLoa it in collect)
            {
                it.Check = wert;
                collect.Add(it);
            }
            XpoDefault.Session.Save(collect);
        }

        /// <summary>
        /// A row ends up checked only when no sal_lohnarten row has the same Key_Lohnart, so a
        /// rerun marks just the wage types that have not yet been imported.
        /// </summary>
        public void CheckNoExists()
        {
            var collect = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (WinLohnLoa)));
            foreach (WinLohnLoa it in collect)
            {
                // One query per staging row, filtered on the Key_Lohnart property of the related
                // key object.
                var collection = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (sal_lohnarten))) {Criteria = new BinaryOperator("key.Key_Lohnart", it.Key_Lohnart)};
                it.Check = collection.Count <= 0;
                collect.Add(it);
            }
            XpoDefault.Session.Save(collect);
        }

        /// <summary>
        /// Counts the rows with Check set, which is exactly the set that ErfasseWLLohnarten will
        /// process.
        /// </summary>
        public int AnzahlMarkierte()
        {
            XPBaseCollection collection = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (WinLohnLoa))) {Criteria = new BinaryOperator("Check", true)};
            return collection.Count;
        }

        public void ErfasseWLLohnarten()
        {
            var collect = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (WinLohnLoa))) {Criteria = new BinaryOperator("Check", true)};
            // The source object is fetched once and repositioned for each row by FindRecord.
            IOleLohnart loloa = (IOleLohnart) WinLohn.log.GetObject(mWinLohnLogin.ItOleLohnart);
            int iCount = 0;
            bool isNew = false;
            var fehler = new List<Exception>();
           
            foreach (WinLohnLoa it in collect)
            {
                try
                {
                    // Progress is raised before the row is handled, so with three checked rows the
                    // handler sees (3,1), (3,2), (3,3), whether or not a row later fails.
                    ProgressVal?.Invoke(collect.Count, ++iCount);

                    // The new/existing decision is taken before the structure is built and is
                    // passed to Save, which receives it together with the data.
                    isNew = !Lohnart.FindLoaNr(it.Key_Lohnart);

                    Lohnart.LoaStruct loa = _lohnartDao.DataStru(it.Key_Lohnart);

                    // If the source has no record for this key, the structure is saved exactly as
                    // DataStru returned it.
                    if (loloa.FindRecord(it.Key_Lohnart))
                    {
                        // Text fields (GetTFeld) and properties (GetEigenschaft) are copied by
                        // index, and each boolean property is stored as 1 or 0.
                        loa.ansatz = loloa.GetTFeld(8);
                        // The rounding delta, precision and base-wage-type flag are fixed values
                        // here and are not read from the source.
                        loa.aufabrundungsdelta = 0.05;
                        loa.b_abzug = loloa.GetEigenschaft(2) ? 1 : 0;
                        loa.b_ansatzenable = loloa.GetEigenschaft(31) ? 1 : 0;
                        loa.b_basislohnart = 0;
                        loa.b_betrag = loloa.GetEigenschaft(1) ? 1 : 0;
                        loa.b_einheitenable = loloa.GetEigenschaft(32) ? 1 : 0;
                        loa.b_hilfslohnart = loloa.GetEigenschaft(10) ? 1 : 0;
                        loa.b_immersichtbar = loloa.GetEigenschaft(6) ? 1 : 0;
                        loa.b_kumulativ = loloa.GetEigenschaft(4) ? 1 : 0;
                        loa.b_leistdritter = loloa.GetEigenschaft(28) ? 1 : 0;
                        loa.b_netto = loloa.GetEigenschaft(29) ? 1 : 0;
                        loa.b_nichtrechnen = loloa.GetEigenschaft(5) ? 1 : 0;
                        loa.b_pflichtahv = loloa.GetEigenschaft(20) ? 1 : 0;
                        loa.b_pflichtalv = loloa.GetEigenschaft(22) ? 1 : 0;
                        loa.b_pflichtbvg = loloa.GetEigenschaft(25) ? 1 : 0;
                        loa.b_pflichtkk = loloa.GetEigenschaft(23) ? 1 : 0;
                        loa.b_pflichtktg = loloa.GetEigenschaft(21) ? 1 : 0;
                        loa.b_pflichtpk = loloa.GetEigenschaft(27) ? 1 : 0;
                        loa.b_pflichtsteuer = loloa.GetEigenschaft(26) ? 1 : 0;
                        loa.b_pflichtsuva = loloa.GetEigenschaft(24) ? 1 : 0;
                        loa.b_unsichtbar = loloa.GetEigenschaft(7) ? 1 : 0;
                        loa.b_vorgabe = loloa.GetEigenschaft(9) ? 1 : 0;
                        loa.bezeichnung0 = loloa.GetTFeld(2);
                        loa.bezeichnung1 = loloa.GetTFeld(3);
                        loa.bezeichnung2 = loloa.GetTFeld(4);
                        loa.bezeichnung3 = loloa.GetTFeld(5);
                        loa.einheit = loloa.GetTFeld(7);
                        loa.d_genauigkeit = 0;
                        loa.Key_Lohnart = it.Key_Lohnart;
                        loa.Loa_Nr = loloa.GetTFeld(1);
                        // The three checks run in order and do not exclude each other, so the last
                        // positive field wins: if fields 3 and 5 are both positive the status is
                        // 2, and if none is positive the status from DataStru remains.
                        if (loloa.GetNFeld(3) > 0)
                            loa.loastatus = 0;																													  
                        if (loloa.GetNFeld(4) > 0)											
                            loa.loastatus = 1;																													
                        if (loloa.GetNFeld(5) > 0)						
                            loa.loastatus = 2;
                        loa.loblaansatzbezeichnung0 = loloa.GetTFeld(16);
                        loa.loblaeinheitbezeichnung0 = loloa.GetTFeld(15);
                        loa.b_mehrfacheingabe = loloa.GetEigenschaft(11) ? 1 : 0;
                        loa.memo = loloa.GetTFeld(17);
                        loa.verbuchungsformel = loloa.GetTFeld(9);
                    }

                    _lohnartDao.Save(loa, isNew);
                }
                catch (Exception ex)
                {
                    fehler.Add(ex);
                }
            }
            if (fehler.Count > 0)
                throw new AggregateException(fehler);
        }
    }
}
