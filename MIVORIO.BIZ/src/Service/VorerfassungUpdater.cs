/*
 * Refreshes pre-entered wage items that still lack a rate. Each item is matched to its wage type
 * and copies the type's unit and rate flags, its short code and, if the item has no label, its
 * label. The item's rate comes from evaluating the type's rate expression for the item's employee
 * and position. All changes are saved together at the end, and wage types that cannot be found
 * produce error entries instead of stopping the run.
 */
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Parser;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MIVORIO.BIZ.Service;

[Singleton]
public class VorerfassungUpdater
{
   private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
   private readonly Vorerfassung _vorerfassungDao;
   private readonly Lohnart _lohnartDao;
   private readonly Loer _loer;
   private readonly IParser _parser;

   public VorerfassungUpdater(Vorerfassung vorerfassungDao, Lohnart lohnartDao, Loer loer, IParser parser)
   {
      _vorerfassungDao = vorerfassungDao;
      _lohnartDao = lohnartDao;
      _loer = loer;
      _parser = parser;
   }

   public List<IErrorLog> UpdateAnsatzVorerfassungen()
   {
      Logger.Debug("Getting Vorerfasssungen to be updated");

      var errors = new List<IErrorLog>();

      using var session = new Session();
      var vorerfassungen = _vorerfassungDao.CurrentDataWithoutAnsatz(session);

      if (vorerfassungen.IsNullOrEmpty())
      {
         Logger.Debug("Nothing found exit");
         return errors;
      }

      Logger.Info("Vorerfassungen werden aktualisiert");

      // Keyed by Key_Lohnart; ToDictionary throws if two wage types share a key.
      var lohnarten = _lohnartDao.GetAll(true).ToDictionary(x => x.Key_Lohnart);

      foreach (var vorerfassung in vorerfassungen)
      {
         if (!lohnarten.TryGetValue(vorerfassung.fk_lohnart, out var lohnart))
         {
            errors.Add(new ErrorLog($"Lohnart {vorerfassung.fk_lohnart} nicht gefunden (gelöscht oder inaktiv)"));
            // Skipped items keep their old values but are still part of the list saved below.
            continue;
         }

         vorerfassung.einheit_korr = lohnart.b_einheitenable is null ? null : Convert.ToChar(lohnart.b_einheitenable);
         vorerfassung.ansatz_korr = lohnart.b_ansatzenable is null ? null : Convert.ToChar(lohnart.b_ansatzenable);
         vorerfassung.kuerzel = lohnart.Loa_Nr.SecureTrim();
         if (vorerfassung.Bezeichnung.IsNullOrEmpty())
         {
            vorerfassung.Bezeichnung = I18nUtils.GetBezeichnung(lohnart);
         }

         // _loer is shared across iterations, so its keys must be set for this item before the
         // parser reads it.
         _loer.SetPersStellenKey(vorerfassung.fk_mastelle.fk_mitarbeiter.key_mitarbeiter, vorerfassung.fk_mastelle.Key_MaStelle);
         // Parser errors are recorded as error entries, and a text result is read with the invariant
         // culture.
         var ansatzWert = _parser.TryGetValue(lohnart.ansatz, _loer, out var parserError);
         if (parserError != null)
         {
            errors.Add(new ErrorLog($"Ansatz der Lohnart {vorerfassung.fk_lohnart} konnte nicht berechnet werden: {parserError.Message}"));
            continue;
         }
         try
         {
            vorerfassung.ansatz = Convert.ToDouble(ansatzWert, CultureInfo.InvariantCulture);
         }
         catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
         {
            errors.Add(new ErrorLog($"Ansatz der Lohnart {vorerfassung.fk_lohnart} ist keine Zahl: {ex.Message}"));
         }
      }

      session.Save(vorerfassungen);

      Logger.Info("Vorerfassungen wurden aktualisiert");

      return errors;
   }
}
