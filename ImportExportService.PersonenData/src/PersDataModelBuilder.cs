/*
 * Builds one export item per browser row, pairing a person with their job position. Build must run
 * first: it bulk-loads employee records, addresses and positions into the instance dictionaries
 * that CreatePerson, CreateAdressen and CreateStelle then read. Children, payouts and salary
 * entries are instead queried separately for each person. A row whose employee record is not among
 * the preloaded ones yields a null item and an error entry, and the remaining rows are still
 * converted.
 */
using Commons;
using DevExpress.Xpo;
using ImportExportService.API.Model;
using NLog;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Commons.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Stelle = ImportExportService.API.Model.Stelle;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TopalLohnDataExporter")]

namespace ImportExportService.PersonenData
{
  internal class PersDataModelBuilder
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Keyed by trimmed PersNr. ToDictionary throws if two loaded records trim to the same PersNr.
    /// </summary>
    private Dictionary<string, sal_mitarbeiter> _alleMitarbeiter;
    /// <summary>
    /// Address lists keyed by the employee key, which CreateAdressen matches against
    /// key_mitarbeiter.
    /// </summary>
    private Dictionary<int, List<sal_mitarbeiteradressen>> _alleAdressen;
    /// <summary>
    /// Keyed by the employee foreign key, not the position key, so it holds at most one position
    /// per employee. A second position for the same employee makes ToDictionary throw.
    /// </summary>
    private Dictionary<int, StelleStruct> _alleStellen;
    /// <summary>
    /// DAOs are resolved from the Bootstrapper container once, when the builder is constructed.
    /// </summary>
    private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
    private readonly MitarbeiterKinderDao _mitarbeiterKinderDao = Bootstrapper.GetInstance<MitarbeiterKinderDao>();
    private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
    private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
    private readonly MitarbeiterStelle _stelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
    private readonly Salaer _salaerDao = Bootstrapper.GetInstance<Salaer>();

    private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();

    internal PersDataModelBuilder()
    { }

    internal List<ImportExportDataItem> Build(List<PersBrowserStruct> data, out List<IErrorLog> errors)
    {
      errors = new List<IErrorLog>();
      // All three lookups are replaced on each call. The data loads run before the empty check
      // below, so an empty list still queries the DAOs.
      _alleMitarbeiter = _mitarbeiterDao.ByPKs(data.Select(x => x.key_mitarbeiter).ToList()).ToDictionary(x => x.PersNr.SecureTrim());
      _alleAdressen = _mitarbeiterAdressenDao.BulkLoadAddressen(null);
      // Rows without a position key add nothing here, so CreateStelle later finds no entry for
      // them and returns null.
      var stellenPks = data.Where(x => x.FK_Stelle_Key.HasValue).Select(x => x.FK_Stelle_Key.Value).ToList();
      _alleStellen = _stelleDao.ByPks(stellenPks).ToDictionary(x => x.fk_mitarbeiter);
      var retVal = new List<ImportExportDataItem>(data.Count);
      if (data.IsNullOrEmpty())
      {
        Logger.Debug("Keine Daten vorhanden");
        return retVal;
      }

      foreach (var pbs in data)
      {
        // ConvertModel can return null. It is added anyway, so the result keeps the input's count
        // and order, and callers must skip null entries.
        retVal.Add(ConvertModel(pbs, errors));
      }
      return retVal;
    }

    /// <summary>
    /// Combines the person and position models for one row. Failure is reported only when the
    /// person is missing; a missing position still produces an item.
    /// </summary>
    private ImportExportDataItem ConvertModel(PersBrowserStruct data, ICollection<IErrorLog> errors)
    {
      Logger.Debug($"Start building model for person {data.PersNr} {data.Name}, {data.Vorname}");
      var person = CreatePerson(data);
      // The error entry is the only record of the skipped row, apart from the warning logged in
      // CreatePerson.
      if (person == null)
      {
        errors.Add(new ErrorLog { Error = $"Person {data.PersNr} {data.Name}, {data.Vorname} wurde nicht exportiert" });
        return null;
      }
      // May be null when no position was preloaded for this employee.
      var stelle = CreateStelle(data);
      return new ImportExportDataItem
      {
        Person = person,
        Stelle = stelle,
      };
    }

    private Person CreatePerson(PersBrowserStruct data)
    {
      Logger.Debug($"Start building person model for person {data.PersNr} {data.Name}, {data.Vorname}");
      sal_mitarbeiter tmp;
      // The lookup trims PersNr from the browser row, matching the dictionary keys trimmed in Build.
      if (!_alleMitarbeiter.TryGetValue(data.PersNr.SecureTrim(), out tmp))
      {
        Logger.Warn($"Keine person gefunden mit PersNr {data.PersNr} {data.Name},{data.Vorname}");
        return null;
      }
      // Name, first name and birth date come from the browser row; the other fields come from the
      // loaded employee record.
      var retVal = new Person
      {
        PersNr = data.PersNr,
        Vorname = data.Vorname,
        Name = data.Name,
        Geburtsdatum = data.GebDatum,
        AHVNr = tmp.Militaereinteilung.SecureTrim(),
        Alleinerziehend = tmp.Alleinerziehend,
      };
      retVal.Anrede = tmp.FK_Anrede?.key_anrede;
      // With no FAK, insurance or canton reference, null is passed to the canton service.
      retVal.FakKanton = _cantonService.GetCantonShortName(tmp.FK_FAK?.fk_versicherung?.fk_kanton);
      retVal.EmailBetrieb = tmp.persinfo2.SecureTrim();
      retVal.EmailPrivat = tmp.persinfo5.SecureTrim();
      // The null-conditional stops the chain at a missing Heimatort, so the field becomes null and
      // SecureTrim is not called.
      retVal.Heimatort = tmp.FK_Heimatort?.ort.SecureTrim();
      retVal.HeimatortPlz = tmp.FK_Heimatort?.plz.SecureTrim();
      retVal.HeimatLand = tmp.FK_Heimatort?.land.SecureTrim();
      retVal.Konfession = tmp.FK_Konfession;
      retVal.Konkubinat = tmp.KonkubinatsArt;
      retVal.KorrespondenzSprache = tmp.FK_Sprache?.Key_Sprache;
      retVal.Muttersprache = tmp.fk_muttersprache?.Key_Sprache;
      retVal.Kürzel = data.Kuerzel;
      retVal.Mobile = tmp.Natel.SecureTrim();
      retVal.Nationalität = tmp.FK_Nationalitaet?.isocode;
      retVal.Tel = tmp.persinfo4.SecureTrim();
      retVal.Titel = tmp.FK_Titel?.Key_Titel;
      retVal.Zivilstand = tmp.FK_Zivilstand;
      retVal.ZivstandGültigAb = tmp.ZivilStandGueltigAb;

      // Unlike addresses, these are queried per person, one DAO call each.
      retVal.Kinder = CreateKinder(data);

      retVal.Auszahlungen = CreateAuszahlungen(data);

      retVal.Adressen = CreateAdressen(data);

      return retVal;
    }

    private List<Adresse> CreateAdressen(PersBrowserStruct data)
    {
      Logger.Debug($"Start building Adressen for person {data.PersNr} {data.Name}, {data.Vorname}");
      List<sal_mitarbeiteradressen> tmp;
      if (!_alleAdressen.TryGetValue(data.key_mitarbeiter, out tmp))
      {
        Logger.Warn($"Keine Adressen für Person {data.PersNr} {data.Name},{data.Vorname} gefunden");
        // Returns an empty list rather than null, so the exported person always has an address
        // collection.
        return new List<Adresse>();
      }
      return tmp.ConvertAll(x => new Adresse
      {
        IsLohnblattadresse = Convert.ToBoolean(x.lohnblattadresse),
        Plz = x.fk_plzort?.plz.SecureTrim(),
        Ortschaft = x.fk_plzort?.ort.SecureTrim(),
        Strasse = x.strasse.SecureTrim(),
        Zusatzbezeichnung = x.zusatzbezeichnung.SecureTrim()
      });
    }

    private List<Auszahlung> CreateAuszahlungen(PersBrowserStruct data)
    {
      Logger.Debug($"Start building Auszahlungen for person {data.PersNr} {data.Name}, {data.Vorname}");
      // One query per person. Each payout with a clearing key then triggers a further Clearing
      // lookup below.
      var auszahlungen = _mitarbeiterAuszahlungDao.Data(data.key_mitarbeiter, null);
      if (auszahlungen.IsNullOrEmpty())
      {
        Logger.Warn($"Keine Auszahlungen für Person {data.PersNr} {data.Name},{data.Vorname} gefunden");
        return new List<Auszahlung>();
      }
      return auszahlungen.ConvertAll(x =>
      {
        // With no clearing key, the bank fields of the Konto stay null while KontoNr is still
        // filled from the payout.
        var clearingnr = x.fk_clearingnr.HasValue ? Clearing.Data(x.fk_clearingnr.Value, null) : null;
        return new Auszahlung
        {
          Auszahlungsart = x.auszahlungsart,
          Betrag = x.betrag,
          DtaArt = x.dta_art,
          Gutschrift = x.Gutschriftsanzeige,
          KontoArt = x.auszahlungstyp,
          Priorität = x.prioritaet,
          Konto = new Konto
          {
            Ortschaft = clearingnr?.ort.SecureTrim(),
            BcNummer = clearingnr?.bcnummer.SecureTrim(),
            KontoNr = x.kontonr.SecureTrim(),
            Clearing = clearingnr?.Swift.SecureTrim(),
          }
        };
      });
    }

    private List<Kind> CreateKinder(PersBrowserStruct data)
    {
      Logger.Debug($"Start building Kinder for person {data.PersNr} {data.Name}, {data.Vorname}");
      // Loaded per person. No children yields an empty list and a warning, not an error.
      var kinder = _mitarbeiterKinderDao.DataModel(data.key_mitarbeiter);
      if (kinder.IsNullOrEmpty())
      {
        Logger.Warn($"Keine Kinder für Person {data.PersNr} {data.Name},{data.Vorname} gefunden");
        return new List<Kind>();
      }
      return kinder.ConvertAll(x =>
      {
        return new Kind
        {
          AusbildungszulagenBis = x.az_bis,
          AusbildungszulagenVon = x.az_von,
          Geburtsdatum = x.gebdatum,
          HasAusbildungszulagen = Convert.ToBoolean(x.az),
          HasKinderzulagen = Convert.ToBoolean(x.kz),
          IsQstRelevant = Convert.ToBoolean(x.qst),
          KinderzulagenBis = x.kz_bis,
          Name = x.name.SecureTrim(),
          Vorname = x.vorname.SecureTrim(),
          AhvNr = x.SozVersNr.SecureTrim(),
          QstRelevantBis = x.qst_bis,
          SortKey = x.kindnr,
          Maennlich = Convert.ToBoolean(x.Maennlich),
        };
      });
    }

    /// <summary>
    /// Builds the position only from the preloaded dictionary, so only positions whose key appeared
    /// in Build's rows can be found.
    /// </summary>
    private Stelle CreateStelle(PersBrowserStruct data)
    {
      Logger.Debug($"Start building Stelle model for person {data.PersNr} {data.Name}, {data.Vorname}");
      StelleStruct tmp;
      if (!_alleStellen.TryGetValue(data.key_mitarbeiter, out tmp))
      {
        Logger.Warn($"Keine Stelle für Person {data.PersNr} {data.Name},{data.Vorname} gefunden");
        return null;
      }
      return new Stelle
      {
        Aktiv = Convert.ToBoolean(tmp.Stelle_Aktiv),
        AnzahlLektionen = tmp.AnzahlLektionen,
        Austritt = tmp.Stelle_Austritt,
        Eintritt = tmp.Stelle_Eintritt,
        Lohnstatus = tmp.FK_Lohnstatus,
        Gesperrt = Convert.ToBoolean(tmp.gesperrt),
        Pensum = tmp.Stelle_Pensum,
        Wochenstunden = tmp.Wochenstunden,
        SalärData = CreateSalärData(data, tmp),
      };
    }

    private List<SalärDataItem> CreateSalärData(PersBrowserStruct data, StelleStruct stelle)
    {
      Logger.Debug($"Start building Salärdata for person {data.PersNr} {data.Name}, {data.Vorname}");
      // Unlike the other DAO calls, this passes XpoDefault.Session. ToList materializes the result
      // so that List.ConvertAll can be used below.
      var salärData = _salaerDao.Data(stelle.Key_MaStelle, XpoDefault.Session).ToList();
      if (salärData.IsNullOrEmpty())
      {
        Logger.Warn($"Keine Salärdata für Person {data.PersNr} {data.Name},{data.Vorname} gefunden");
        return new List<SalärDataItem>();
      }
      return salärData.ConvertAll(x => new SalärDataItem
      {
        Value = x.Wert,
        SortKey = x.key.Sortkey,
        Stelle = stelle.Key_MaStelle
      });
    }
  }
}
