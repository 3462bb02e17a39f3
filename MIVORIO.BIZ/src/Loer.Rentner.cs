/*
 * Checks whether one employee position can be calculated and computes the old-age insurance (AHV)
 * allowance for a pensioner, writing the results into the in-memory wage-type entries that MemLoa
 * reads from _memLoa. IsBerechenbar must run first because it fills the entry, exit, birth-date
 * and net fields that IsPensioned and later steps read. BerechneRentner then picks the monthly or
 * the yearly model, and the yearly model hands back payments after an exit to a previous-year
 * variant. Every model follows the same pattern: clip a period, prorate a yearly base value by
 * months, cap it by gross, subtract what key 92800 already holds, and write the remainder and the
 * adjusted net. Helper methods count existing or later payroll records with SQL and resolve
 * insurance records by code, caching them in LoerCache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ;

public partial class Loer
{
    /// <summary>
    /// Returns the entry date to use in the billing year: the latest position entry that starts by
    /// the end of the billing month and whose exit is not before its entry, clipped to 1 January.
    /// Example: billing 15.03.2024, entries 01.06.2024 and 01.02.2019 with no exit; the first is
    /// after 31.03.2024 and is skipped, the second is taken and clipped to 01.01.2024. If no entry
    /// qualifies, 1 January of the billing year is returned.
    /// </summary>
    private DateTime BerechneEintritt()
    {
        var         jahr       = Lohnlauf.Abrechnungsdatum.Year;
        var         dEintritt = new DateTime(jahr, 1, 1);
        var sv_stellen = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session)
          {
              Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {PersKey} ")
          };

        // Descending order makes the first qualifying record the most recent entry, so the loop
        // can stop at it.
        sv_stellen.Sorting.Add(new SortProperty("FK_EinAustritt.eintritt", DevExpress.Xpo.DB.SortingDirection.Descending));
        foreach(var sv_stelle in sv_stellen)
        {
            if(sv_stelle.FK_EinAustritt.eintritt.HasValue)
            {
                var dStelleEintritt = sv_stelle.FK_EinAustritt.eintritt.Value;                              //Person seit...
                // Last day of the billing month, for example 29.02.2024 for a billing date in
                // February 2024.
                var dArbeitsbereichMax = new DateTime(Lohnlauf.Abrechnungsdatum.Year, Lohnlauf.Abrechnungsdatum.Month, DateTime.DaysInMonth(Lohnlauf.Abrechnungsdatum.Year, Lohnlauf.Abrechnungsdatum.Month));
                if((dStelleEintritt <= dArbeitsbereichMax))
                {
                    if(sv_stelle.FK_EinAustritt.austritt.HasValue)
                    {
                        // When an exit exists, it replaces the month end, and a record whose exit
                        // lies before its own entry is skipped.
                        dArbeitsbereichMax = sv_stelle.FK_EinAustritt.austritt.Value;
                        if(dArbeitsbereichMax < dStelleEintritt)
                        {
                            continue;
                        }
                    }

                    dEintritt = dStelleEintritt;
                    break;
                }
            }
        }

       
        // An entry from an earlier year is moved to 1 January of the billing year, so the result
        // is never before the start of that year.
        if(dEintritt.Year < Lohnlauf.Abrechnungsdatum.Year)
        {
            dEintritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);
        }

        return dEintritt;
    }

    /// <summary>
    /// Returns the in-memory entry for a wage-type key, or null when _memLoa is not set or has no
    /// such key; callers skip the write on null.
    /// </summary>
    private LoaStruct MemLoa(double s)
    {
        if (_memLoa != null)
        {
            LoaStruct loaStruct;
            if (_memLoa.TryGetValue(s, out loaStruct))
            {
                return loaStruct;
            }
        }
        return null;

    }

    /// <summary>
    /// Same lookup as the double overload, called with integer keys.
    /// </summary>
    private LoaStruct MemLoa(int s)
    {
        if (_memLoa != null)
        {
            LoaStruct loaStruct;
            if (_memLoa.TryGetValue(s, out loaStruct))
            {
                return loaStruct;
            }
        }
        return null;

    }

    /// <summary>
    /// Only positions for which IstStdOderTagLöhner is true use the employee's configured
    /// free-limit type; every other position always gets W, the yearly model. A missing type throws
    /// MA_AHV_FREE, and any value other than M or W throws ArgumentOutOfRangeException.
    /// </summary>
    private void BerechneRentner()
    {
        var emplAhvFreeType = IstStdOderTagLöhner() ? LoerCache.MitarbeiterStruct(PersKey).AHVFreiGrenzeTyp : (int?)AHVFreiGrenzeTyp.W;

        if (!emplAhvFreeType.HasValue)
        {
            throw new BerechnungErrorException(BerechnungErrors.MA_AHV_FREE, null);
        }

        switch ((AHVFreiGrenzeTyp)emplAhvFreeType.Value)
        {
            case AHVFreiGrenzeTyp.M:
                CalculateRentnerMonatlichModel();
                break;
            case AHVFreiGrenzeTyp.W:
                CalculateJährlichModel();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Recalculates the allowance for the year before the billing year, used when the exit lies in
    /// an earlier year and the exit is lifted. The period is the intersection of that whole year,
    /// pension start to year end, and the position's entry to exit, with open ends set to the year
    /// bounds. Example: billing in 2024, pension 01.05.2023, position 01.01.2020–30.09.2023 gives
    /// 01.05.2023–30.09.2023.
    /// </summary>
    private void CalculateJährlichModelNachzahlungFollowingYear(DateTime renteAb)
    {
        Logger.Debug($"Rentner-> Jährliche Modell Nachzahlung");


        var abrDate = Lohnlauf.GetAbrechnungsDatum();
        var year = abrDate.Year - 1;

        var stelle = LoerCache.StelleStruct(StellenKey);

        var arbeitsbereich = new List<IRange<DateTime>>
        {
            new Commons.Range<DateTime>
            {
                Start = new DateTime(year, 1, 1),
                End = new DateTime(year, 12, 31)
            },
            new Commons.Range<DateTime>
            {
                Start = renteAb,
                End = new DateTime(year, 12, 31)
            },
            new Commons.Range<DateTime>
            {
                Start = stelle.Stelle_Eintritt ?? new DateTime(year, 1, 1),
                End = stelle.Stelle_Austritt ?? new DateTime(year, 12, 31)
            }
        };

        // Intersect yields null when the ranges do not overlap; the month count then falls back to
        // 0, so the allowance stays 0.
        var relevanterArbeitsbereich = arbeitsbereich.Intersect();

        Logger.Debug($"Relevante Arbeitsbereich  {relevanterArbeitsbereich?.Start:dd.MM.yyyy} -> {relevanterArbeitsbereich?.End:dd.MM.yyyy}");

        var nMonate = relevanterArbeitsbereich != null ? relevanterArbeitsbereich.GetNrMonthInRangeWithinYear() : 0;

        double maxAHVfrei = 0;
        if (nMonate > 0)
        {
            // Prorates the yearly base value by month count; with a base of 16800 and 5 months:
            // 16800 / 12 × 5 = 7000.
            maxAHVfrei = MandBasisSozialVersich("AHV", 104) / 12.0 * nMonate;
        }

        var ahvzarsal= Betrag(VersLColsCalcContext.LcColBrutto, true);
        // Gross over the months of the period from earlier runs plus the gross of the current run.
        var brutto = (relevanterArbeitsbereich != null ? JahresGesLohn(VersLColsCalcContext.LcColBrutto, relevanterArbeitsbereich.Start.Month, relevanterArbeitsbereich.End.Month, true, 1, true, false, -1, false, false, -1, false) : 0) + ahvzarsal;
        //relevant maxahvfrei muss um brutto verkleinert werden
        if (brutto >= 0)
        {
            // The allowance can never exceed the gross; with an allowance of 7000 and a gross of
            // 4000 it becomes 4000. A negative gross leaves the allowance uncapped and is handled
            // below.
            maxAHVfrei = Math.Min(brutto, maxAHVfrei);
        }
        Logger.Debug($"Relevant maxahvfrei-> {maxAHVfrei}");
        var ahvPreviousYear = (relevanterArbeitsbereich != null ? JahresGesLohn(92800, relevanterArbeitsbereich.Start.Month, relevanterArbeitsbereich.End.Month, true, 1, true, false, -1, false, false, -1, false) : 0) +  Betrag(92800, true, true); //AHV bisher

            var ahvZahlungFolgejahrEmpl = Betrag(93000,false);
            var ahvZahlungFolgejahrCompany = Betrag(91100, false);

        // The remainder still to be granted: with a cap of 4000 and 2500 already booked under
        // 92800, the value is 1500. A negative gross instead reverses everything already booked.
        var value = maxAHVfrei - ahvPreviousYear;
        if (brutto < 0)
        {
            value = -1.0 * ahvPreviousYear;
        }
        // The net is reduced by the value before the check below, so zeroing the value afterwards
        // changes only what is written to key 92800, not the net.
        var netto = Betrag(VersLColsCalcContext.LcColNetto) - value;
        // Wenn Bruttolohn = 0, dann auch Restlohn = 0 (bei AHVAuszahlung erlaubt)
        if (!CheckBruttoLohn())
        {
            value = 0;
        }

        // The amounts for 93000 and 91100 were read from the current run before any write. Entry
        // 93100 receives the 91100 amount, and each write sets both unit and amount.
        var sal=MemLoa(93000);
            if (sal!= null)
            {
                sal.deinheit = sal.dbetrag = ahvZahlungFolgejahrEmpl;
            }
        

        var com=MemLoa(93100);
        if (com != null)
        {
            com.deinheit = com.dbetrag = ahvZahlungFolgejahrCompany;
        }

       
        var zAb = MemLoa(91100);
        if (zAb != null)
        {
            zAb.deinheit = zAb.dbetrag = ahvZahlungFolgejahrCompany;
        }
        var zbe = MemLoa(93000);
        if (zbe!=null) 
        {
            zbe.deinheit=zbe.dbetrag = ahvZahlungFolgejahrEmpl;
        }

        var nett = MemLoa(VersLColsCalcContext.LcColNetto);
        if (nett != null)
        {
            nett.deinheit = nett.dbetrag = netto;
        }
        var ahvbi = MemLoa(92800);
        if (ahvbi != null)
        {
            ahvbi.deinheit = ahvbi.dbetrag = value;
        }
    }

    /// <summary>
    /// Reads the male and female pension ages from the AHV basis settings, takes the gender from
    /// the employee data, and derives the date with CalculatePensionDate. The birth date is
    /// dereferenced directly, so an employee without one throws.
    /// </summary>
    private DateTime GetPensionDate(int emplId)
    {
        var maenner = Convert.ToInt32(MandBasisSozialVersich("AHV", (int)VersCodes.MannRentAlter));
        var frauen = Convert.ToInt32(MandBasisSozialVersich("AHV", (int)VersCodes.FrauRentAlter));

        var empl = LoerCache.MitarbeiterData(emplId);

        var gender = Mitarbeiter.GetGeschlecht(empl);

        return empl.GebDatum!.Value.CalculatePensionDate(gender, maenner, frauen);
    }

    /// <summary>
    /// Calculates the allowance for the billing year up to the billing date. The calculation starts
    /// at the later of entry and pension start (the pension start is moved to the first of its
    /// month) and is clipped to 1 January.
    /// </summary>
    private void CalculateJährlichModel()
    {
        Logger.Debug("Rentner-> Jährliche Modell");

        var renteAbOriginal = GetPensionDate(PersKey);

        var abrDate = Lohnlauf.GetAbrechnungsDatum();

        var renteAb = renteAbOriginal.FirstDayOfMonth();

        var eintritt = BerechneEintritt();
        var austritt = LoerCache.StelleStruct(StellenKey).Stelle_Austritt;

        var berechenbareAusbereichStart = eintritt > renteAb ? eintritt : renteAb;
        if (berechenbareAusbereichStart.Year < Lohnlauf.Abrechnungsdatum.Year)
        {
            berechenbareAusbereichStart = Lohnlauf.Abrechnungsdatum.FirstDayOfYear();
        }

        // A lifted exit only leads to the previous-year path when the exit year lies before the
        // billing year; an exit in the billing year stays on this path.
        var isNachZahlungNachAustrit = Convert.ToBoolean(LoerCache.StelleStruct(StellenKey).austrittaufheben) && austritt.HasValue && (austritt.Value.Year < abrDate.Year);


        if (isNachZahlungNachAustrit)
        {
            CalculateJährlichModelNachzahlungFollowingYear(renteAb);

            return;
        }

        var ahvzArjahr = Betrag(VersLColsCalcContext.LcColBrutto, true);
        // The period is the intersection of year start to billing date, pension start to billing
        // date, and entry to exit (or billing date). Example: billing 31.08.2024, pension
        // 01.03.2024, entry 01.01.2024 gives 01.03.2024–31.08.2024.
        var relevanterArbeitsbereich = new List<IRange<DateTime>>
        {
            new Commons.Range<DateTime>
            {
                Start = abrDate.FirstDayOfYear(),
                End = abrDate
            },
            new Commons.Range<DateTime>
            {
                Start = renteAb,
                End = abrDate
            },
            new Commons.Range<DateTime>
            {
                Start = eintritt,
                End = austritt ?? abrDate
            }
        }.Intersect();

        Logger.Debug($"Relevante Arbeitsbereich  {relevanterArbeitsbereich?.Start:dd.MM.yyyy} -> {relevanterArbeitsbereich?.End:dd.MM.yyyy}");

        var nMonate = relevanterArbeitsbereich != null ? relevanterArbeitsbereich.GetNrMonthInRangeWithinYear() : 0;

        double maxAHVfrei = 0;
        if (nMonate > 0)
        {
            maxAHVfrei = MandBasisSozialVersich("AHV", 104) / 12.0 * nMonate;
        }

        Logger.Debug($"berechnete maxahvfrei-> {maxAHVfrei}");

        // The month range for gross and already-booked amounts runs from the clipped calculable
        // start to the billing month, not from the intersected period used for the month count.
        var brutto = JahresGesLohn(VersLColsCalcContext.LcColBrutto, berechenbareAusbereichStart.Month, Lohnlauf.Abrechnungsdatum.Month, true, 0, true, false, -1, false, false, -1, false) + ahvzArjahr;
        if (brutto >= 0)
        {
            maxAHVfrei = Math.Min(brutto, maxAHVfrei);
        }
      
         
        Logger.Debug($"Relevant maxahvfrei-> {maxAHVfrei}");
        // Amount already booked under 92800 from the start month up to the billing month, plus the
        // current run.
        var ahvPreviousYear = JahresGesLohn(92800, berechenbareAusbereichStart.Month, Lohnlauf.Abrechnungsdatum.Month, true, 0, true, false, -1, false, false, -1, false) + Betrag(92800, true, true); //AHV bisher
        var ben = Betrag(93000, false);
        var zar = Betrag(91100, false);

       // Same derivation as in the previous-year path: the remaining allowance, or a full reversal
       // of the booked amount when gross is negative.
       var value = maxAHVfrei - ahvPreviousYear;
        if (brutto < 0)
        {
            value = -1.0 * ahvPreviousYear;
        }

        var netto =Betrag(VersLColsCalcContext.LcColNetto  ) - value ;
        // Wenn Bruttolohn = 0, dann auch Restlohn = 0 (bei AHVAuszahlung erlaubt)
        if (!CheckBruttoLohn())
        {
            value = 0;
        }

        // Writes the current-run amounts back, with the 91100 amount also going to 93100, then the
        // adjusted net and finally the value for 92800.
        var bene = MemLoa(93000);
        if (bene != null) 
        {
            bene.deinheit = bene.dbetrag = ben;
        }

        var cZar = MemLoa(93100);
        if (cZar != null)
        {
            cZar.deinheit = cZar.dbetrag = zar;
        }

        cZar = MemLoa(91100);
        if (cZar != null)
        {
            cZar.deinheit = cZar.dbetrag = zar;
        }

        bene = MemLoa(93000);
        if (bene != null)
        {
            bene.deinheit = bene.dbetrag = ben;
        }

        var nett = MemLoa(VersLColsCalcContext.LcColNetto);
        if (nett != null)
        {
            nett.deinheit = nett.dbetrag = netto;
        }

        cZar = MemLoa(92800);
        if (cZar != null) 
        {
            cZar.deinheit = cZar.dbetrag = value;
        }
    }


    /// <summary>
    /// The monthly model counts months that actually carried AHV contributions instead of calendar
    /// months. Earlier default runs from the start month to the billing date are checked against
    /// the wage types whose yearly evaluation type is AHV, and one month is added when the current
    /// gross is positive. Example: 3 earlier months plus a current gross gives 4 months, so the
    /// allowance is base / 12 × 4.
    /// </summary>
    private void CalculateRentnerMonatlichModel()
    {
        Logger.Debug("Rentner-> Monatliche Modell");

        var abrDate = Lohnlauf.GetAbrechnungsDatum();
        var renteAb = GetPensionDate(PersKey).FirstDayOfMonth();
        var eintritt = BerechneEintritt();
        var berechnenbarAb = (eintritt > renteAb ? eintritt : renteAb);
        if (berechnenbarAb.Year < abrDate.Year)
        {
            berechnenbarAb = abrDate.FirstDayOfYear();
        }

        var laufIdList = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.AHV);
        // Only the month of berechnenbarAb is used; the year is always the billing year.
        var arbLaufList = _lohnlaufDao.GeLLBetweenDates(new DateTime(abrDate.Year, berechnenbarAb.Month, 1), abrDate, Lohnlauf.LohnlaufTyp.DEFAULT);
        var nMonateGesamt = _jahrDao.GetNumberOfAHVContibutionMonths(PersKey, laufIdList, arbLaufList.Select( c=> c.key_Lohnlauf).ToList());

        var brutto = Betrag(VersLColsCalcContext.LcColBrutto, true);

        var monthsAcAhVContribution = brutto > 0 ? 1 : 0;
        var maxAHVfrei = MandBasisSozialVersich("AHV", 104) / 12.0 * (nMonateGesamt + monthsAcAhVContribution);
        Logger.Debug($"berechnete maxahvfrei-> {maxAHVfrei}");

        // Gross from the calculable start month up to the billing month plus the current run, used
        // both as the cap and for the negative-gross case.
        var valueBrutto = JahresGesLohn(VersLColsCalcContext.LcColBrutto, berechnenbarAb.Month, abrDate.Month, true, 0, true, false, -1, false, false, -1, false) + brutto;
        //relevant maxahvfrei muss um brutto verkleinert werden
        if (valueBrutto >= 0)
        {
            maxAHVfrei = Math.Min(valueBrutto, maxAHVfrei);
        }
        Logger.Debug($"Relevant maxahvfrei-> {maxAHVfrei}");
        var valueAhv = JahresGesLohn(92800, berechnenbarAb.Month, abrDate.Month, true, 0, true, false, -1, false, false, -1, false) + Betrag(92800, true, true); //AHV bisher
        var ben = Betrag(93000, false);
        var zar = Betrag(91100, false);

        // Remainder after what 92800 already holds; with a cap of 1200 and 900 booked, 300 is
        // written.
        var value = maxAHVfrei  - valueAhv;
        if (valueBrutto < 0)
        {
            value = -1.0 * valueAhv;
        }
        var netto = Betrag(VersLColsCalcContext.LcColNetto) - value;
        // Wenn Bruttolohn = 0, dann auch Restlohn = 0 (bei AHVAuszahlung erlaubt)
        if (!CheckBruttoLohn())
        {
            value = 0;
        }

        // Same write-back order as in the yearly model.
        var cBen = MemLoa(93000);
        if (cBen != null)
        {
            cBen.deinheit = cBen.dbetrag = ben;
        }

        var cZar = MemLoa(93100);
        if (cZar != null)
        {
            cZar.deinheit = cZar.dbetrag = zar;
        }

        cZar = MemLoa(91100);
        if (cZar != null)
        {
            cZar.deinheit = cZar.dbetrag = zar;
        }

        cBen = MemLoa(93000);
        if (cBen != null)
        {
            cBen.deinheit = cBen.dbetrag = ben;
        }

        cBen = MemLoa(VersLColsCalcContext.LcColNetto);
        if (cBen != null)
        {
            cBen.deinheit = cBen.dbetrag = netto;
        }

        cBen= MemLoa(92800);
        if (cBen != null)
        {
            cBen.deinheit = cBen.dbetrag = value;
        }
    }

    /// <summary>
    /// True only for pay status 1 or 2; only these positions use the employee's own free-limit type
    /// in BerechneRentner.
    /// </summary>
    private bool IstStdOderTagLöhner()
    {
        var stelle = LoerCache.StelleStruct(StellenKey);
        return stelle.FK_Lohnstatus == (int) Lohnstatus.STD || stelle.FK_Lohnstatus == (int) Lohnstatus.TAG;
    }

    /// <summary>
    /// True when the current amount of the gross wage type is non-zero, or when the
    /// ahv_suva_rechnen option is set; the models zero their value when this is false.
    /// </summary>
    private bool CheckBruttoLohn()
    {
        return Convert.ToBoolean(Betrag(GetBruttoLohn(), true)) || Convert.ToBoolean(_optionen.ahv_suva_rechnen);
    }
    /// <summary>
    /// Returns false when the pension age for the employee's sex is 0, negative or not set, because
    /// GetValueOrDefault turns a missing value into 0. For a back payment after exit, the age is
    /// checked at the exit date instead of the billing date, so a person who reached pension age
    /// only after leaving is not treated as pensioned.
    /// </summary>
    private bool IsPensioned()
    {

        int mMaenner = Math.Truncate(MandBasisSozialVersich(VersicherungenCodes.AHV, (int)VersCodes.MannRentAlter)).ToInt32().GetValueOrDefault(); //102
        int mFrauen = Math.Truncate(MandBasisSozialVersich(VersicherungenCodes.AHV, (int)VersCodes.FrauRentAlter)).ToInt32().GetValueOrDefault(); //103


        if ((_mBThisIsAMansWorld ? mMaenner : mFrauen) <= 0)
        {
            return false;
        }

        var abrechnungsDatum = IsNachzahlungNachAustritt() ? LoerCache.StellenData(StellenKey).Stelle_Austritt.Value : Lohnlauf.Abrechnungsdatum;  

        if (!_mBThisIsAMansWorld)
        {
            return Utils.IsPensionAgeAccordingAHV21(_mDtGeburtsDatum, abrechnungsDatum, Geschlecht.weiblich, mMaenner, mFrauen);
        }
        return Utils.IsPensionAgeAccordingAHV21(_mDtGeburtsDatum, abrechnungsDatum, Geschlecht.mannlich, mMaenner, mFrauen);

    }

    /// <summary>
    /// Adds dEinheit to every individual basis entry configured for wage type lLoa. The basis list
    /// is loaded on first use, and again whenever it is empty. Example: a basis unit of 1000 and
    /// dEinheit 250 give unit and amount 1250 with rate 1, and the entry is marked valid. A missing
    /// basis key or a missing in-memory entry throws LA_BASIS_IND_IND_ERR.
    /// </summary>
    private void BildeBasen(int lLoa, double dEinheit)
    {

        if (Commons.Extensions.IsNullOrEmpty(_cacheBaseLaohnarten))
        {
            _cacheBaseLaohnarten = _lohnartIndivBasenDao.GetList();
        }

        if (!_cacheBaseLaohnarten.TryGetValue(lLoa, out var list))
        {
            return;
        }

        foreach (var listItem in list)
        {
            LoaStruct loa;
            if (listItem.LohnartBasisKey == null || !_memLoa.TryGetValue(listItem.LohnartBasisKey.Value, out loa) || loa == null)
            {
                throw new BerechnungErrorException(BerechnungErrors.LA_BASIS_IND_IND_ERR, string.Format(Resources.Loer_BildeBasen_Lohnart__0___Basis__1_, listItem?.LohnartKey, listItem?.LohnartBasisKey));
            }

            var dNeueBasis = loa.deinheit;
            loa.dLoblaEinheit = loa.deinheit = dNeueBasis + dEinheit;
            loa.dbetrag = dNeueBasis + dEinheit;
            loa.dLoblaAnsatz = loa.dansatz = 1.0;
            loa.IsValid = true;
        }
    }

    /// <summary>
    /// Cached per employee under a key built from PersKey. Only the difference of calendar years is
    /// compared, not the birthday: with a threshold of 18, a person born 10.12.2006 counts as adult
    /// for the whole of 2024.
    /// </summary>
    private bool Erwachsen()
    {
        var key = $"Erwachsen{PersKey}";

        if (LoerCache.TryGetValue(key, out bool erWachsen))
        {
            return erWachsen;
        }

        var dAHVErwachsen = (int)MandBasisSozialVersich("AHV", Convert.ToInt32(VersCodes.Volljaerhrig));
        var value = Lohnlauf.Abrechnungsdatum.Year - _mDtGeburtsDatum.Year >= dAHVErwachsen;
        LoerCache.SetCache(key, value, 180);

        return value;
    }

    /// <summary>
    /// Returns 0 when no AHV model exists for the billing date or the code has no data.
    /// </summary>
    private double GetCurrentDynAhvDataValue(int codenr)
    {
        var dynsuvaValue = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)?.GetVersDataByCode(codenr);
        return dynsuvaValue?.Value ?? 0;
    }

    /// <summary>
    /// Returns NONE or the first failing reason, and also fills the instance fields that later
    /// calculation steps read. A missing position or entry/exit record returns IS_BERECHENBAR
    /// before any field is set. Example: entry 15.07.2024 with billing 30.06.2024 gives
    /// BERECHENBAR_AB; an exit 31.05.2024 without exit lifting gives BERECHENBAR_BIS, while an exit
    /// in June still passes.
    /// </summary>
    private BerechnungErrors IsBerechenbar(int lStellenKey)
    {
        var mitarbeiterStelle = MitarbeiterStelle.ByPK(lStellenKey);
        if (mitarbeiterStelle?.FK_EinAustritt == null)
        {
            return BerechnungErrors.IS_BERECHENBAR;
        }

        if (mitarbeiterStelle.Stelle_Eintritt.HasValue)
        {
            _mDtEintritt = mitarbeiterStelle.Stelle_Eintritt.Value;
        }
        else
        {
            // DateTime.MinValue marks a missing date, and the checks at the end rely on it.
            _mDtEintritt = DateTime.MinValue;
        }

        if (mitarbeiterStelle.Stelle_Austritt.HasValue)
        {
            _mDtAustritt = mitarbeiterStelle.Stelle_Austritt.Value;
        }
        else
        {
            _mDtAustritt = DateTime.MinValue;
        }

        if (mitarbeiterStelle.fk_mitarbeiter.GebDatum.HasValue)
        {
            _mDtGeburtsDatum = mitarbeiterStelle.fk_mitarbeiter.GebDatum.Value;
        }
        else
        {
            _mDtGeburtsDatum = DateTime.MinValue;
        }

        _bStelleAktiv = mitarbeiterStelle.Stelle_Aktiv != null && Convert.ToBoolean(mitarbeiterStelle.Stelle_Aktiv);
        if (mitarbeiterStelle.FK_EinAustritt.eintritt.HasValue)
        {
            _mDtTechEintritt = mitarbeiterStelle.FK_EinAustritt.eintritt.Value;
        }
        else
        {
            _mDtTechEintritt = DateTime.MinValue;
        }
        if (mitarbeiterStelle.FK_EinAustritt.austritt.HasValue)
        {
            _mDtTechAustritt = mitarbeiterStelle.FK_EinAustritt.austritt.Value;
        }
        else
        {
            _mDtTechAustritt = DateTime.MinValue;
        }

        _mBAustrittaufheben = false;
        if (mitarbeiterStelle.austrittaufheben.HasValue)
        {
            _mBAustrittaufheben = Convert.ToBoolean(mitarbeiterStelle.austrittaufheben);
        }
        _isNachzahlungInFolgeJahr = IsNachzahlungNachAustrittInFolgeJahr();

        if (mitarbeiterStelle.fk_mitarbeiter.TechEintritt.HasValue)
        {
            _mDtConstTechEintritt = mitarbeiterStelle.fk_mitarbeiter.TechEintritt.Value;
        }
        else
        {
            _mDtConstTechEintritt = DateTime.MinValue;
        }
        _mBBerechnungGesperrt = mitarbeiterStelle.gesperrt != null && Convert.ToBoolean(mitarbeiterStelle.gesperrt);
        // The net fields are reset on every call, so values from a previously checked position do
        // not remain; the key and target amount are only taken when net calculation is switched
        // on.
        _bPersNetto = false;
        _dNettoZielbetrag = 0;
        if (mitarbeiterStelle.nettoberechnung.HasValue)
        {
            _bPersNetto = Convert.ToBoolean(mitarbeiterStelle.nettoberechnung);
        }

        _mSkNettoLoa = 0;
        _dNettoZielbetrag = 0;
        if (_bPersNetto)
        {
            if (mitarbeiterStelle.nettoschluessel.HasValue)
            {
                _mSkNettoLoa = Convert.ToInt32(mitarbeiterStelle.nettoschluessel);
            }
            if (mitarbeiterStelle.nettobetrag.HasValue)
            {
                _dNettoZielbetrag = Convert.ToDouble(mitarbeiterStelle.nettobetrag, CultureInfo.InvariantCulture);
            }
        }
        // Checks run in a fixed order: missing dates, entry after the billing month, missing birth
        // date, exit before the billing month, inactive position, then locked.
        if ((_mDtEintritt == DateTime.MinValue) || (Lohnlauf.Abrechnungsdatum == DateTime.MinValue))
        {
            return BerechnungErrors.IS_BERECHENBAR;
        }
        if (_mDtEintritt.Year > Lohnlauf.Abrechnungsdatum.Year)
        {
            return BerechnungErrors.BERECHENBAR_AB;
        }
        if (_mDtEintritt.Year == Lohnlauf.Abrechnungsdatum.Year)
        {
            if (_mDtEintritt.Month > Lohnlauf.Abrechnungsdatum.Month)
            {
                return BerechnungErrors.BERECHENBAR_AB;
            }
        }
        if (_mDtGeburtsDatum == DateTime.MinValue)
        {
            return BerechnungErrors.BERECHENBAR_GEBDAT;
        }
        // A lifted exit bypasses this check, which lets back payments after leaving be calculated.
        if (((_mDtAustritt != DateTime.MinValue) && !_mBAustrittaufheben) && ((_mDtAustritt.Year < Lohnlauf.Abrechnungsdatum.Year) || ((_mDtAustritt.Month < Lohnlauf.Abrechnungsdatum.Month) && (_mDtAustritt.Year == Lohnlauf.Abrechnungsdatum.Year))))
        {
            return BerechnungErrors.BERECHENBAR_BIS;
        }
        if (!_bStelleAktiv)
        {
            return BerechnungErrors.BERECHENBAR_AKTIV;
        }
        if (_mBBerechnungGesperrt)
        {
            return BerechnungErrors.BERECHENBAR_GESPERRT;
        }
        return BerechnungErrors.NONE;
    }

    /// <summary>
    /// Counts payroll records in default-type runs for the person, or for the position when
    /// lPersKey is -1. lFixiert 2 counts only unfixed records, 3 only fixed ones, and any other
    /// value counts both. lohnlauf -1 means all runs. Each call opens and disposes its own session.
    /// </summary>
    public bool HatPersonBerechnung(int lPersKey, int lStellenKey, int lFixiert, int lohnlauf = -1)
    {

        string str = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe " +
                                             "   on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " +
                                             $"WHERE sal_firmaLohnlaeufe.lohnlauftyp = {(int) Lohnlauf.LohnlaufTyp.DEFAULT} ";
        

        str += lPersKey == -1 ? $"AND sal_jahr.FK_PersStelle = {lStellenKey} " : $"AND sal_jahr.FK_Pers = {lPersKey} ";

        switch (lFixiert)
        {
            case 2:
                str += " AND Fixiert = 0";
                break;
            case 3:
                str += " AND Fixiert = 1";
                break;
        }

        if (lohnlauf != -1)
        {
            str += $" AND sal_jahr.FK_LohnLauf = {lohnlauf}";
        }

        using var session = new Session();

        return Convert.ToInt32(session.ExecuteScalar(str)) > 0;
    }

    /// <summary>
    /// First looks for a record dated after datum, then for a fixed record in
    /// the current run. A later run therefore takes precedence over a fixed one, and null means
    /// neither was found.
    /// </summary>
    public BerechnungErrors? HatPersonNachfolgendeBerechnung(int lPersKey, DateTime datum)
    {
        using var session = new Session();

        var query = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe " +
                    "   on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " +
                    $"WHERE sal_firmaLohnlaeufe.lohnlauftyp = {(int) Lohnlauf.LohnlaufTyp.DEFAULT} " +
                    $" AND FK_Pers = {lPersKey} " +
                    $" AND datum > '{datum.ToString("s", CultureInfo.InvariantCulture)}' ";

        if (Convert.ToInt32(session.ExecuteScalar(query)) > 0)
        {
            return BerechnungErrors.FOLGD_BERECHNUNG;
        }

        query = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe " +
                "   on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " +
                $"WHERE sal_firmaLohnlaeufe.lohnlauftyp = {(int) Lohnlauf.LohnlaufTyp.DEFAULT} " +
                $" AND FK_Pers = {lPersKey} " +
                $" AND FK_LohnLauf = {Lohnlauf.AktuellerKey} AND Fixiert = 1";

        if (Convert.ToInt32(session.ExecuteScalar(query)) > 0)
        {
            return BerechnungErrors.FOLGE_FIXIERT;
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when the position has no yearly salary.
    /// </summary>
    private double StellenJahreslohn()
    {
        return LoerCache.StellenData(StellenKey).Jahreslohn ?? 0;
    }

    /// <summary>
    /// Resolves an insurance code to its record and caches it under the history id plus the code.
    /// Fixed codes go through the wage-code mappings, and codes starting with FAK or QST use their
    /// last two characters as the canton. An unresolved code starting with AHV throws AHV_DYN_SUVA,
    /// and any other unresolved code throws VERS_NOT_FOUND, so null is never returned.
    /// </summary>
    private sal_versicherungen GetVersFromString(string vers)
    {

        var versKey = $"{_histLc.Id}{vers}";

        if (LoerCache.TryGetValue(versKey, out sal_versicherungen foundVers))
        {
            return foundVers;
        }

        sal_versicherungen dbVers = null;

        switch (vers)
        {
            case VersicherungenCodes.AHV:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrAHV)?.FkVersicherung;
                break;
            case VersicherungenCodes.UVG:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrUVG)?.FkVersicherung;
                break;
            case VersicherungenCodes.KTG:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrKTG)?.FkVersicherung;
                break;
            case VersicherungenCodes.KTG2:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrKTG2)?.FkVersicherung;
                break;
            case VersicherungenCodes.UVGZ:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrUZ)?.FkVersicherung;
                break;
            case VersicherungenCodes.UVGZ2:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrUZ2)?.FkVersicherung;
                break;
            case VersicherungenCodes.PK:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrPK)?.FkVersicherung;
                break;
            case VersicherungenCodes.BVG:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrBVG)?.FkVersicherung;
                break;
            case VersicherungenCodes.BVG2:
                dbVers = LoerCache.GetLcMappings(LohncodePerson.VersNrBVG2)?.FkVersicherung;
                break;
        }

        if ((dbVers == null) && vers.StartsWith(VersicherungenCodes.FAK))
        {
            dbVers = _versicherungDao.GetFakVersicherungByKanton(vers.Right(2));
        }

        if ((dbVers == null) && vers.StartsWith(VersicherungenCodes.QST))
        {
            dbVers = _versicherungDao.GetQstVersicherungByKanton(vers.Right(2));
        }

        if ((dbVers == null) && vers.StartsWith(VersicherungenCodes.AHV))
        {
            throw new BerechnungErrorException(BerechnungErrors.AHV_DYN_SUVA, vers);
        }

        if (dbVers != null)
        {
            LoerCache.SetCache(versKey, dbVers, 180);
        }
        else
        {
            throw new BerechnungErrorException(BerechnungErrors.VERS_NOT_FOUND, vers);
        }

        return dbVers;
    }

    /// <summary>
    /// Resolves the code and delegates to the overload that takes the insurance record.
    /// </summary>
    private double DynAHVValue(string vers, int zeile, int spalte)
    {
        var foundVers = GetVersFromString(vers);

        if (foundVers == null)
        {
            throw new BerechnungErrorException(BerechnungErrors.AHV_DYN_SUVA, vers);
        }

        return DynAHVValue(foundVers, zeile, spalte);
    }

    /// <summary>
    /// Returns 0 for a missing insurance or an empty code. Otherwise the first character selects
    /// the group, so "A1" gives "A". The first dynamic entry of that group in the insurance history
    /// is passed to DynSUVA with the column, and 0 is returned when no group matches.
    /// </summary>
    private double DynNBUValue(sal_versicherungen vers, int? zeile, int spalte, string versCode)
    {
        if (vers == null)
        {
            Logger.Debug("NBU: no insurance found");

            return 0;
        }

        string codeGroup = versCode.IsNotNullOrEmpty() ? versCode.Substring(0, 1) : null;
        if (codeGroup.IsNullOrEmpty())
        {
            Logger.Debug("Unexpected NBU Code: " + versCode + ", format should be like 'A1'");
            return 0;
        }


        var vhist = LoerCache.GetVersHist(vers.key_versicherung);
        var suva = vhist?.sal_dynsuva.FirstOrDefault(dyn => dyn.codeGruppe == codeGroup);
        if (suva != null)
        {
            return DynSUVA(suva, spalte);
        }

        return 0;
    }

    /// <summary>
    /// Returns the PK Lohn of a Month
    /// </summary>
    public double PkLohnMonat()
    {
      Logger.Debug($"PkLohnMonat for Mitarbeiter {PersKey}");
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var pk = lcMap?.FkVersicherung?.Id;
      if (!pk.HasValue)
      {
        Logger.Debug($"=>No  pk defined");
        return 0;
      }
      var vers = LoerCache.GetVersHist(lcMap);
      if (vers == null)
      {
        Logger.Debug($"=>No  VersicherungsHistory for PK {pk} and {Lohnlauf.Abrechnungsdatum:dd.MM.yyyy} defined");
        return 0;
      }
      var pkData = new PkEckDaten(_firmaVersicherungDao.GridData(vers).ToList());
      Logger.Debug($"=>PkEckDaten: {pkData}");
      var pkBasisBetrag = Betrag(91400, bPers: false, false);
      Logger.Debug($"=>PkBasisBetrag : {pkBasisBetrag}");
      // The monthly amount is projected to a year (times 12), run through the BVG rules and
      // divided by 12 again. All four threshold values must exist in the insurance history, or
      // .Value throws.
      var pkLohnMonat = CalculateBvgLohnJahr(pkBasisBetrag * 12, pkData.EintrittSchwelleJahr.Value, pkData.MinKoordLohnJahr.Value, pkData.KoordAbzugJahr.Value, pkData.ObereLimiteJLohn.Value, pkData.PensumBerücksichtigen, LoerCache.StelleStruct(
        StellenKey).Stelle_Pensum.GetValueOrDefault(100)) / 12;
      Logger.Debug($"=>PkLohnMonat : {pkLohnMonat}");
      return pkLohnMonat;
    }

    /// <summary>
    /// Calculates the PK Lohn
    /// </summary>
    public double PkLohnJahr()
    {
      Logger.Debug($"PkLohnJahr for Mitarbeiter {PersKey}");
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var pk = lcMap?.FkVersicherung?.Id;
      if (!pk.HasValue)
      {
        Logger.Debug($"=>No  pk defined");
        return 0;
      }
      var vers = LoerCache.GetVersHist(lcMap);
      if (vers == null)
      {
        Logger.Debug($"=>No  VersicherungsHistory for PK {pk} and {Lohnlauf.Abrechnungsdatum:dd.MM.yyyy} defined");
        return 0;
      }
      var pkData = new PkEckDaten(_firmaVersicherungDao.GridData(vers).ToList());
      Logger.Debug($"=>PkEckDaten: {pkData}");
      var persStelle = _mitarbeiterStelleDao.ByPk(StellenKey);
      List<IRange<DateTime>> pkRanges = null;
      // When the exit has been lifted, the ranges are read up to the exit date instead of the
      // accounting date, so a payment after exit still falls into the last insured period.
      // Stelle_Austritt must then hold a value, or .Value throws.
      if (Convert.ToBoolean(persStelle.austrittaufheben))
      {
        Logger.Debug($"Person hat Nachzahlung nach austritt");
        pkRanges = PkDataExtractor.GetPkRanges(PersKey, persStelle.Stelle_Austritt.Value);
      }
      else
      {
        pkRanges = PkDataExtractor.GetPkRangesBisAbrechnungsdatum(PersKey);
      }
      if (pkRanges.IsNullOrEmpty())
      {
        Logger.Debug($"No periods found for Person {PersKey}");
        return 0;
      }
      // Only the most recent range counts; with several ranges the one with the latest start is
      // taken.
      var pkMonth = pkRanges.Count == 1 ? pkRanges.First() : pkRanges.OrderByDescending(x => x.Start).First();

      // Clips the range to the current calendar year, so earlier years add neither days nor wage.
      // This changes the start of the range object that was returned.
      if (pkMonth.Start < Lohnlauf.Abrechnungsdatum.FirstDayOfYear())
      {
        pkMonth.Start = Lohnlauf.Abrechnungsdatum.FirstDayOfYear();
      }
      var svTage = Commons.Utils.AnzahlSVTage(pkMonth);
      Logger.Debug($"Relevant period for empl {PersKey}: {pkMonth}, SV days: {svTage}");
      var pkBasisBetrag = PkDataExtractor.CalculateLohnInPeriod(91400, PersKey, pkMonth);
      pkBasisBetrag += Betrag(91400, true, true);
      pkBasisBetrag += Betrag(91400, bPers: false, false);
      Logger.Debug($"=>PkBasisBetrag : {pkBasisBetrag}");
      // Scales the amount paid in the period to a 360-day year: e.g. 15000 over 90 SV days gives
      // 15000 / 90 * 360 = 60000. A period of zero SV days divides by zero and yields infinity or
      // NaN, not an exception.
      var pkJahresLohn = pkBasisBetrag / svTage * 360;
      Logger.Debug($"=>pkJahresLohn : {pkJahresLohn}");
      var pkBasisLohn = CalculateBvgLohnJahr(pkJahresLohn, pkData.EintrittSchwelleJahr.Value, pkData.MinKoordLohnJahr.Value, pkData.KoordAbzugJahr.Value, pkData.ObereLimiteJLohn.Value, pkData.PensumBerücksichtigen, LoerCache.StelleStruct(StellenKey).Stelle_Pensum.GetValueOrDefault(100));
      Logger.Debug($"=>pkBasisLohn : {pkBasisLohn}");
      // Turns the yearly insured salary back into the share for the SV days of the period, so
      // 60000 over 90 days gives 15000; the amounts already booked under 93850 are then
      // subtracted, leaving only the part still due in this run.
      var summeKoord = pkBasisLohn / 360 * svTage;
      Logger.Debug($"=>summeKoord : {summeKoord}");
      var koordJahreslohn = PkDataExtractor.CalculateLohnInPeriod(93850, PersKey, pkMonth);
      Logger.Debug($"=>pkKoordJahresLohn : {koordJahreslohn}");
      var koordJahreslohnAlle = Betrag(93850, true, true);
      Logger.Debug($"=>alleStellen93850 : {koordJahreslohnAlle}");
      var pkLohnJahr = (summeKoord - (koordJahreslohn + koordJahreslohnAlle));
      Logger.Debug($"=>PkLohnJahr : {pkLohnJahr}");
      return pkLohnJahr;
    }

    public double DurchschnittlicheLohn(int lohnart)
    {
      var toDate = Lohnlauf.Abrechnungsdatum;
      // Covers the twelve full months before the accounting month. A later entry date moves the
      // start forward so that time before entry does not thin the average.
      var start = toDate.AddMonths(-12).FirstDayOfMonth();
      var end = toDate.AddMonths(-1).LastDayOfMonth();
      var stelle = _mitarbeiterStelleDao.GetAktuelleStelleModel(PersKey);
      if (stelle.Stelle_Eintritt.HasValue)
      {
        if (stelle.Stelle_Eintritt.Value > start)
        {
          start = stelle.Stelle_Eintritt.Value;
        }
      }
      Logger.Debug($"[DurchschnittlicheLohn] Von: {start:dd.MM.yyyy}, Bis:{end:dd.MM.yyyy}");
      var fromDates = _lohnlaufDao.GeLLBetweenDates(start, end);
      var items = _jahrDao.Data(stelle.Key_MaStelle, PersKey, fromDates, lohnart);
      // Divides by the number of distinct month/year values that have bookings, not by twelve, so
      // months without entries do not lower the average. With no bookings the result is 0 instead
      // of a division by zero.
      var itemcount = items.GroupBy(x => x.datum.ToString("MMyyyy")).Distinct().Count();
      Logger.Debug($"[DurchschnittlicheLohn] #Monate: {itemcount}");
      var itemSum = items.Sum(x => x.Betrag);
      Logger.Debug($"[DurchschnittlicheLohn] #Sum: {itemSum}");
      if (itemcount == 0)
      {
        return 0;
      }
      return itemSum / itemcount;
    }

    public double DynPK(DynPKDef def)
    {
      Logger.Debug($"Getting values from DynPK with type {def}");
      var histLcKey = _histLc?.Id;
      if (!histLcKey.HasValue)
      {
        Logger.Warn($"No histLCPk  set");
        return 0;
      }
      var key = $"DynPK_{histLcKey}_{def}";
      double cachedValue;
      // Cached per lohncode history and definition for 180 (unit as set by SetCache), so later
      // calls in that time skip the database query.
      if (LoerCache.TryGetValue(key, out cachedValue))
      {
        return cachedValue;
      }
      var sqlWithParameter = GetDynPKByAlter(def, _histLc);
      var result = Convert.ToDouble(XpoDefault.Session.ExecuteScalar(sqlWithParameter), CultureInfo.InvariantCulture);
      LoerCache.SetCache(key, result, 180);
      return result;
    }

    public int GetSVTage()
    {
      var key = $"SVTage_{StellenKey}";
      int svTage;
      if (LoerCache.TryGetValue(key, out svTage))
      {
        return svTage;
      }
      var stelle = LoerCache.StelleStruct(StellenKey);
      var toReturn = Commons.Utils.GetSVTage(stelle.Stelle_Eintritt, stelle.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);
      LoerCache.SetCache(key, toReturn, 180);
      return toReturn;
    }

    public double GFLohn()
    {
      Logger.Debug($"Calculating geringfügiger Lohn");
      var cumulated = JahresGesLohn(49990, 1, Lohnlauf.Abrechnungsdatum.Month);
      var eintritt = Einheit(91000, false, false);
      var sumPaid =JahresGesLohn(50100, 1, Lohnlauf.Abrechnungsdatum.Month);
      var threshold = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)?.GetVersDataByCode(105).Value ?? 0d;
      // Once AHV contributions have been paid this year, the marginal-wage rule no longer applies.
      if (sumPaid != 0)
      {
        Logger.Debug($"Employee has already paid off AHV Beitrag:returning 0");
        return 0;
      }
      Logger.Debug($"Employee has no paid off AHV contributions, checking if under/above threshold level");
      // While the new amount minus the amount already cumulated stays below the AHV threshold
      // (code 105, or 0 if no model exists), only this entry amount is reversed; otherwise the
      // whole cumulated amount is reversed.
      if ( eintritt-cumulated < threshold)
      {
        Logger.Debug($"Cumulated value till {Lohnlauf.Abrechnungsdatum:MM.yyyy} is below : {eintritt:0:00}-{cumulated:0:00} < {threshold:0:00}");
        return -eintritt;
      }
      Logger.Debug($"Cumulated value till {Lohnlauf.Abrechnungsdatum:MM.yyyy} is above : {eintritt:0:00}-{cumulated:0:00} >= {threshold:0:00}");
      return -cumulated;
    }

    public double GetQstStornoKorrektur() 
    {
      // The reversal applies only when a correction is flagged for this run and the employee no
      // longer has a withholding-tax link. The previous month's 50740 and 50730 values are then
      // taken back with the sign changed.
      if (MitarbQSTKorrektur.HasQstStornoCorrection(PersKey, LoerCache.LohnlaufKey) &&
          Convert.ToInt32(LoerCache.MitarbeiterStruct(PersKey).Fk_qst) == 0 )
      {
        var date = Lohnlauf.Abrechnungsdatum.LastDayOfPrevMonth();
        return _jahrDao.GetValue(PersKey, date, new List<int>() { 50740, 50730 }).ChangeSign();
      }
      return 0d;
    }

    public double IsAktuelleStelle()
    {
      return StellenKey == _mitarbeiterStelleDao.GetAktuelleStelleModel(PersKey).Key_MaStelle ? 1 : 0;
    }
}
