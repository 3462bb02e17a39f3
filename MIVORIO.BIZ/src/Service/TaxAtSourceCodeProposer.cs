/*
 * Builds a tax-at-source code for an employee on a given date: a letter for the tariff group,
 * followed by the number of children. The nested EmployeeInfo reads civil status, child count,
 * partner income, tax place and residence/permit data from the model in that order, and stops at
 * the first problem it records. GetTaxAtSourceCode returns null with those errors if there are
 * any. Otherwise it first splits single people from those married or in a registered partnership,
 * then splits German cross-border commuters, Italian cross-border commuters and everyone else,
 * each with its own pair of letters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Utils = Commons.Utils;

namespace MIVORIO.BIZ.Service
{
    public class TaxAtSourceCodeProposer
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The errors list is always assigned. It is empty when a code is returned and holds at
        /// least one message when null is returned.
        /// </summary>
        public string GetTaxAtSourceCode(PersonStelleModel model, DateTime date, out List<string> errors)
        {
            errors = [];

            var info = new EmployeeInfo(model, date);
            errors.AddRange(info.Errors);
            // EmployeeInfo returns early on its first error and leaves its later properties at
            // their defaults, so none of them may be read once an error exists.
            if (info.Errors.Any())
                return null;

                if (info.Alleinstehend)
                {
                    // True when no child counts toward the other tariff: either there are no
                    // children, or the person lives in concubinage (or that is unknown) and has
                    // neither sole custody nor an adult child in training. Example: single, 2
                    // children, KonkubinatsArt Kein → false → "H2"; the same person with a
                    // concubinage and no custody → true → "A0".
                    var nochWeitereUnterhaltsberechtigteKinder =
                        info.AnzKinder == 0
                        ||
                        info.AnzKinder > 0 && info.IsKonkubinatOrUnbekannt && !info.IsSorgeRechtOderVolljKind;

                    // alleinstehend - Grenzgänger DE
                    if (info.IsGrenzgängerDE)
                    {
                        // The letters depend on the checks before them: DE cross-border commuters
                        // get L/P, IT commuters R/U, and everyone else A/H.
                        return nochWeitereUnterhaltsberechtigteKinder
                            ? "L0"
                            : $"P{info.AnzKinder}";
                    }

                    // alleinstehend - Grenzgänger oder Tagesaufenthalter - IT
                    if (info.IsGrenzgängerUndTagesaufenthalterIT)
                    {
                        return nochWeitereUnterhaltsberechtigteKinder
                            ? "R0"
                            : $"U{info.AnzKinder}";
                    }

                    // alleinstehend - übrige

                    return nochWeitereUnterhaltsberechtigteKinder ? "A0" : $"H{info.AnzKinder}";
                }

                // in Ehe oder in eingetragener Partnerschaft - Grenzgänger DE 
                if (info.IsGrenzgängerDE)
                {
                    // For married people or partners, the letter pair only changes with partner
                    // income, and the child count is always appended. Example: 3 children and a
                    // working partner, not a commuter → "C3".
                    return !info.HasEhePartnerEinkünfte ? $"M{info.AnzKinder}" : $"N{info.AnzKinder}";
                }

                // in Ehe oder in eingetragener Partnerschaft - Grenzgänger oder Tagesaufenthalter - IT
                if (info.IsGrenzgängerUndTagesaufenthalterIT)
                {
                    return !info.HasEhePartnerEinkünfte ? $"S{info.AnzKinder}" : $"T{info.AnzKinder}";
                }

                // in Ehe oder in eingetragener Partnerschaft - übrige
                return !info.HasEhePartnerEinkünfte ? $"B{info.AnzKinder}" : $"C{info.AnzKinder}";
            }


        /// <summary>
        /// Reads the facts that decide the tariff from the model for one date. Its Errors list
        /// tells the caller whether the other properties are filled in.
        /// </summary>
        private class EmployeeInfo
        {
            /// <summary>
            /// Resolved from the container once for each EmployeeInfo, and used only to look up the
            /// tax place.
            /// </summary>
            private readonly PLZOrt _plzOrtDao =
                Bootstrapper.GetInstance<PLZOrt>();

            public List<string> Errors { get; private set; } = [];

            public EmployeeInfo(PersonStelleModel model, DateTime date)
            {
                Logger.Debug("Extracting data from employee");

                {
                    var zivilStand = model.Person.FK_Zivilstand;
                    var ab = model.Person.ZivilStandGueltigAb;
                    // Civil status counts only if it is set and already valid on the requested
                    // date. Otherwise the "not set or valid in future" error is recorded.
                    if (zivilStand != null && ab <= date)
                    {

                        // Numbers that are not defined in Zivilstand get the same "unknown" error
                        // as Zivilstand.Unbekannt, so both end the analysis.
                        if (Enum.IsDefined(typeof(Zivilstand), zivilStand.Value))
                        {
                            var zst = (Zivilstand)zivilStand.Value;
                            Logger.Debug("Zivilstand: " + zst.GetDescription());
                            switch (zst)
                            {
                        case Zivilstand.Ledig:
                        case Zivilstand.Geschieden:
                        case Zivilstand.Verwitwet:
                        case Zivilstand.Partnerschaft_Aufgeloest:
                        case Zivilstand.Partnerschaft_Aufgehoben:
                        case Zivilstand.Verstorben:
                        case Zivilstand.Union_Civile_Separee:
                        {
                            Logger.Debug("->Alleinstehend");
                            Alleinstehend = true;
                            break;
                        }
                        case Zivilstand.Verheiratet:
                        case Zivilstand.Eingetragene_Partnerschaft:
                        {
                            Logger.Debug("->In Partnerschaft");
                            Alleinstehend = false;
                            break;
                        }
                        case Zivilstand.Unbekannt:
                        {
                            Errors.Add(string.Format(Properties.Resources.TaxAtSourceCodeProposer_GetTaxAtSourceCode_Zivilstand_unbekannt__0_, zivilStand.Value));
                            return;
                        }
                    }
                    }
                    else
                    {
                        Errors.Add(string.Format(Properties.Resources.TaxAtSourceCodeProposer_GetTaxAtSourceCode_Zivilstand_unbekannt__0_, zivilStand.Value));
                            return;
                        }
                    }
                    else
                    {
                        Errors.Add(string.Format(Properties.Resources.TaxAtSourceCodeProposer_GetTaxAtSourceCode_Zivilstand_nicht_gesetzt_oder_gültig_ab_ist_im_Zukunft__0_dd_MM_yyyy_, ab));
                        return;
                    }
                }

                // The count is capped at 9, so the code always ends in one digit. Example: 12
                // qualifying children → "B9".
                AnzKinder = Math.Min(Dao.MitarbeiterKinderDao.AnzahlQstKinder(model.Person.Key_mitarbeiter, date), 9);
                Logger.Debug($"->Anzahl Kinder:{AnzKinder}");
                // Partner income counts when the partner works or receives a pension.
                HasEhePartnerEinkünfte = Convert.ToBoolean(model.Person.Partner_arbeitet) || model.Person.Partner_RentenBezueger;
                Logger.Debug($"->Partner Einkünfte:{HasEhePartnerEinkünfte}");

                // Without a tax place, or with an unknown key, the country can't be found, so no
                // code can be built.
                sal_ortschaften ort = model.QstCodeHistory.FkQstort == null ? null : _plzOrtDao.ByPk(model.QstCodeHistory.FkQstort.Value, false);
                if (ort == null)
                {
                    Errors.Add(Properties.Resources.TaxAtSourceCodeProposer_HandleAlleinstehend_Kein_ortschaft_gesetzt);
                    return;
                }
                if (ort.land.IsNullOrEmpty())
                {
                    Errors.Add(
                        string.Format(
                            Properties.Resources.TaxAtSourceCodeProposer_HandleAlleinstehend_Kein_Land_auf_Ortschaft__0__gesetzt,
                            ort.ort.SecureTrim()));
                    return;
                }
                Logger.Debug("->Ortschaft:" + ort.plz.SecureTrim() + "-" + ort.ort.SecureTrim());

                var at = model.Person.QSTAufenthaltsTyp == null ? null : (Aufenthaltstyp?) model.Person.QSTAufenthaltsTyp;
                var ausweis = model.Person.FK_Ausweis == null ? null : (Certificate?)model.Person.FK_Ausweis;

                // A DE commuter needs a German tax place and a cross-border commuter permit. The
                // residence type is not checked here.
                IsGrenzgängerDE = ort.land.SecureTrim() == @"DE" && Certificate.Cross_border_commuter_permit == ausweis;
                Logger.Debug($"->Grenzgänger DE:{IsGrenzgängerDE}");
                // An IT commuter also needs the residence type Grenzgaenger. Since the two country
                // checks exclude each other, at most one of these flags is true.
                IsGrenzgängerUndTagesaufenthalterIT = ort.land.SecureTrim() == @"IT" && Aufenthaltstyp.Grenzgaenger == at
                                                      && Certificate.Cross_border_commuter_permit == ausweis;
                Logger.Debug($"->Grenzgänger/Tagesaufenthalter IT:{IsGrenzgängerUndTagesaufenthalterIT}");

                var konkubinatsArt = model.Person.KonkubinatsArt == null ? null : (KonkubinatsArt?) model.Person.KonkubinatsArt;
                // A null KonkubinatsArt is treated as unknown.
                IsKonkubinatOrUnbekannt = KonkubinatsArt.Kein != konkubinatsArt || model.Person.KonkubinatsArt == null;
                Logger.Debug($"->Konkubinat oder unbekannt:{IsKonkubinatOrUnbekannt}");

                // Only sole parental authority, or an adult child in training with a higher
                // income, counts here. A null custody value gives false.
                IsSorgeRechtOderVolljKind = ConcubinageCustody.Has_alone_parental_authority == model.Person.KonkubinatsCustody
                                            || ConcubinageCustody.Is_adult_child_studies_higher_income == model.Person.KonkubinatsCustody;
                Logger.Debug($"->Alleinige Sorgerecht / Vollj. Kind in Ausbildung und Höheres Einkommen:{IsSorgeRechtOderVolljKind}");
            }


            public int AnzKinder { get; private set; }
            public bool Alleinstehend { get; private set; }
            public bool HasEhePartnerEinkünfte { get; private set; }
            public bool IsGrenzgängerDE { get; private set; }
            public bool IsGrenzgängerUndTagesaufenthalterIT { get; private set; }
            public bool IsKonkubinatOrUnbekannt { get; private set; }
            public bool IsSorgeRechtOderVolljKind { get; private set; }
        }
    }
}
