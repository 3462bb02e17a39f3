/*
 * Connects to the older payroll system through its COM component and copies its wage types and
 * employees into local XPO tables. The static log object is shared by every instance. WLLogin or
 * TestWLkomponente must create it first, otherwise the three read methods return null. Each read
 * method deletes all current local rows of its table and then refills the table from the
 * component.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Properties;
using WL32;

namespace MIVORIO.BIZ
{
    public class WinLohn
    {
        /// <summary>
        /// Set by TestWLkomponente and replaced by every WLLogin call; all instances share this one
        /// object.
        /// </summary>
        public static Login log;

        /// <summary>
        /// Never returns false: any failure to create the component is rethrown as an exception
        /// with a resource message. It creates the object without logging in.
        /// </summary>
        public bool TestWLkomponente() //Test ob die WL-Komponente installiert ist
        {
            try
            {
                log = (Login)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("26F48316-3F1F-11D1-AB8F-0040051994AD")));
                return true;
            }
            catch (Exception)
            {
                throw new Exception(Resources.WinLohn_TestWLkomponente_WinLohn_Komponente_konnte_nicht_erstellt_werden____OLE2_korrekt_installiert__);
            }
        }

        public string MandKuerz { get; set; }

        public string MandName { get; set; }

        public DateTime Abrechnungsdatum { get; set; }

        public XPCollection WLLoaData()
        {
            if (log == null)
                return null;
            // The number passed to GetObject selects which component object is returned; the other
            // methods use the same numbering.
            IOleLohnart LoaObj = (log.GetObject(4));
            XPCollection xlc = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinLohnLoa)));
            // The collection has no criteria and so holds every stored WinLohnLoa row, which means
            // all of them are deleted before the new import.
            XpoDefault.Session.Delete(xlc);
            // Saves only when the component returns at least one wage type. With none, the local
            // table stays emptied and an empty collection is returned.
            if (LoaObj.ReadFirstRec(1))
            {
                do
                {
                    WinLohnLoa Loax = new WinLohnLoa()
                    {
                        Bezeichnung0 = LoaObj.GetTFeld(2),
                        Key_Lohnart = LoaObj.GetNFeld(1),
                        Loa_Nr = LoaObj.GetTFeld(1)
                    };
                    xlc.Add(Loax);
                }
                while (LoaObj.ReadNextRec(1));
                XpoDefault.Session.Save(xlc);
            }
            return xlc;
        }

        /// <summary>
        /// Rebuilds the year table only for employees marked with Check in the local WinlohnPers
        /// table, so that table must be filled and marked first. An employee is added only when
        /// both its employee record and its year record are found.
        /// </summary>
        public XPCollection WLPersDataJahr(bool nurNeuerfasste)
        {
            if (log == null)
                return null;
            IOlePers PersObj = (log.GetObject(1));
            IOleJahr JahrObj = (log.GetObject(3));

            XPCollection xlc = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPersJahr)));
            XPCollection xlc1 = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPers)));
            xlc1.Criteria = new BinaryOperator("Check", true);
            XpoDefault.Session.Delete(xlc);
            foreach (WinlohnPers pa1 in xlc1)
            {
                var persnr = pa1.PersNr;
                if (PersObj.FindRecord(persnr, 0))
                {
                    if (JahrObj.FindRecord(PersObj, 80000))
                    {
                        WinlohnPersJahr Persx = new WinlohnPersJahr()
                        {
                            PersNr = PersObj.GetTFeld(1),
                            MitarbeiterVorname = PersObj.GetTFeld(3),
                            MitarbeiterName = PersObj.GetTFeld(2),
                            MitarbeiterStrasse = PersObj.GetTFeld(5),
                            MitarbeiterPlz = PersObj.GetTFeld(9),
                            MitarbeiterOrt = PersObj.GetTFeld(11),
                        };
                        xlc.Add(Persx);
                    }
                }
            }
            XpoDefault.Session.Save(xlc);
            return xlc;
        }

        public XPCollection WLPersData()
        {
            if (log == null)
                return null;

            IOlePers PersObj = (log.GetObject(1));
            XPCollection xlc = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(WinlohnPers)));
            XpoDefault.Session.Delete(xlc);
            // Unlike WLLoaData, this returns null when the component has no employees, after the
            // local rows have already been deleted.
            if (PersObj.ReadFirstRec(1))
            {
                do
                {
                    WinlohnPers Persx = new WinlohnPers()
                    {
                        PersNr = PersObj.GetTFeld(1),
                        MitarbeiterVorname = PersObj.GetTFeld(3),
                        MitarbeiterName = PersObj.GetTFeld(2),
                        MitarbeiterStrasse = PersObj.GetTFeld(5),
                        MitarbeiterPlz = PersObj.GetTFeld(9),
                        MitarbeiterOrt = PersObj.GetTFeld(11),
                    };
                    xlc.Add(Persx);
                }
                while (PersObj.ReadNextRec(1));

                XpoDefault.Session.Save(xlc);
                return xlc;
            }
            return null;
        }

        public bool WLLogin(string sPfad, string sUser, string sPW)
        {
            // Creates a new component object on each call and replaces the shared one, even if the
            // login then fails.
            log = (Login)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("26F48316-3F1F-11D1-AB8F-0040051994AD")));
            log.SetSilentMode(1);
            // A failed login throws instead of returning false, so a returned value is always
            // true.
            if (log.Login(sPfad, sUser, sPW))
            {
                MandKuerz = log.MandantKuerzel;
                MandName = log.MandantName;

                // After a successful login, stores the Mandant short name and name and reads
                // Abrechnungsdatum from the Mandant object.
                OleMandant OleMandantx = log.GetObject(24);
                Abrechnungsdatum = OleMandantx.GetDatum(1);
                return true;
            }
            throw new Exception(Resources.WinLohn_WLLogin_Fehler__Anmeldung_fehlgeschlagen_);
        }
    }
}
