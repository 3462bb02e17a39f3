/*
 * Copies the company master record from the older program into the current Firma record, then adds
 * its bank and postal accounts. Text fields of the company object are read, and postcode and town
 * are resolved through WLPersonal.PLZOrt before the Firma structure is saved. The existing company
 * accounts are then loaded as a list. Each of the four source account numbers that is not blank
 * and not already present is appended, and the full list is saved in one call. Bank accounts get a
 * clearing reference from WLPersonal.BankClearing, while postal accounts get none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Microsoft.CSharp.RuntimeBinder;
using NLog;
using MIVORIO.BIZ.Connection;
using WL32;

namespace MIVORIO.BIZ
{
    public class WLFirma
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void DoWork()
        {
            Logger.Debug("Extracting firma");
            IOleFirma firma = (IOleFirma) WinLohn.log.GetObject(mWinLohnLogin.OleFirma);
          
            // This instance is only used to load and save the account list after the company
            // record is saved.
            FirmaKonto f = new FirmaKonto();
            
            Firma fir = new Firma();
            Firma.FirmaStruct strct = fir.DataStruct();
            strct.email = firma.GetTFeld(39);
            strct.lohnverantname = firma.GetTFeld(8);
            strct.lohnverantvorname = firma.GetTFeld(9);
            strct.UID = firma.GetTFeld(37);
            strct.bezeichnung = firma.GetTFeld(1);
            strct.fk_plzortnr = WLPersonal.PLZOrt(firma.GetTFeld(4), firma.GetTFeld(5));
            strct.strasse = firma.GetTFeld(2);
            strct.telefon1 = firma.GetTFeld(3);

            Logger.Debug("Saving firma data " + strct.bezeichnung);
            // The new accounts below read strct.key_firma after this call, so they are built from
            // the structure as it stands once it has been saved.
            fir.Save(strct);
           
            Logger.Debug("Extracting Konten");
            string bankkont1 = firma.GetTFeld(16);
            string bankkonto2 = firma.GetTFeld(17);
            string pckonto1 = firma.GetTFeld(18);
            string pckonto2 = firma.GetTFeld(19);
            // The list starts with the accounts already stored, and the existence checks compare
            // trimmed numbers, so a stored " 123 " matches a source "123" and a second run adds
            // nothing new.
            List<FirmaKonto.FirmakontoStruct> list = f.DataList();
            // Each check runs against the list as it grows, so if both bank fields hold the same
            // number, only one entry is added.
            if (list.Find(it => it.kontonr.SecureTrim() == bankkont1.SecureTrim()) == null)
            {
                if (!string.IsNullOrEmpty(bankkont1))
                {
                    Logger.Debug("Konto " + bankkont1+" nicht gefunden, inserting it");
                    // The clearing lookup pairs field 20 with field 30 for the first bank account
                    // and field 21 with field 31 for the second.
                    FirmaKonto.FirmakontoStruct firmakontoStruct = new FirmaKonto.FirmakontoStruct
                    {
                        fk_firma = strct.key_firma,
                        kontonr = bankkont1,
                        fk_clearing =
                            WLPersonal.BankClearing(firma.GetTFeld(20),
                                firma.GetTFeld(30)),
                        auszahlungstyp = Convert.ToInt32(KontoArt.BANK)
                    };
                    list.Add(firmakontoStruct);
                }
            }
            if (list.Find(it => it.kontonr.SecureTrim() == bankkonto2.SecureTrim()) == null)
            {
                if (!string.IsNullOrEmpty(bankkonto2))
                {
                    Logger.Debug("Konto " + bankkonto2 + " nicht gefunden, inserting it");
                    FirmaKonto.FirmakontoStruct firmakontoStruct = new FirmaKonto.FirmakontoStruct
                    {
                        fk_firma = strct.key_firma,
                        kontonr = bankkonto2,
                        fk_clearing =
                            WLPersonal.BankClearing(firma.GetTFeld(21),
                                firma.GetTFeld(31)),
                        auszahlungstyp = Convert.ToInt32(KontoArt.BANK)
                    };
                    list.Add(firmakontoStruct);
                }
            }

            if (list.Find(it => it.kontonr.SecureTrim() == pckonto1.SecureTrim()) == null)
            {
                if (!string.IsNullOrEmpty(pckonto1))
                {
                    Logger.Debug("Konto " + pckonto1 + " nicht gefunden, inserting it");
                    // Postal accounts are stored with no clearing reference and with the POST
                    // payment type.
                    FirmaKonto.FirmakontoStruct firmakontoStruct = new FirmaKonto.FirmakontoStruct
                    {
                        fk_firma = strct.key_firma,
                        kontonr = pckonto1,
                        fk_clearing =
                            null,
                        auszahlungstyp = Convert.ToInt32(KontoArt.POST)
                    };
                    list.Add(firmakontoStruct);
                }
            }

            if (list.Find(it => it.kontonr.SecureTrim() == pckonto2.SecureTrim()) == null)
            {
                if (!string.IsNullOrEmpty(pckonto2))
                {
                    Logger.Debug("Konto " + pckonto2 + " nicht gefunden, inserting it");
                    FirmaKonto.FirmakontoStruct firmakontoStruct = new FirmaKonto.FirmakontoStruct
                    {
                        fk_firma = strct.key_firma,
                        kontonr = pckonto2,
                        fk_clearing =
                            null,
                        auszahlungstyp = Convert.ToInt32(KontoArt.POST)
                    };
                    list.Add(firmakontoStruct);
                }
            }

            // Logs id:number for every entry, existing and newly added alike, and new entries show
            // whatever kontoid the structure holds by default.
            Logger.Debug("Saving konten:"+string.Join(",", list.Select(x=>$"{x.kontoid}:{x.kontonr}")));
            // Save receives the whole list, including the entries that were already stored.
            f.Save(list);
            
        }

    }
}
