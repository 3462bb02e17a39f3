using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Payroll.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Maps each row of the given query into a MitarbeiterMitLc record. The query must supply
        /// every column this method looks up, named as its select expressions. Returns an empty
        /// list when the query reports nothing to read.
        /// </summary>
        private List<MitarbeiterMitLc> GetBvgMitarbeiter(string query)
        {
            Logger.Debug("Getting BVG Mitarbeiter");

            // The unit of work is disposed when this block ends, so every row is read into memory
            // with ToList before returning.
            using (var unitOfWork = new UnitOfWork())
            {
                // Column headers come from the first result set, but data rows are read from the
                // second, so the query must return at least two result sets.
                var queryResult = unitOfWork.ExecuteQueryWithMetadata(query);
                var columns = queryResult.ResultSet[0].ColumnNames();
                // Each column index is looked up by its exact header text, so these strings must
                // match the query's select expressions word for word. Examples are
                // "Wochenstunden*52.1428" and "Concat(Sitze.PLZ, ' ', Sitze.Ort)". FindIndex
                // returns -1 when no header matches, and reading Values[-1] in the row projection
                // then throws.
                var columnNames = new
                {
                    Personalnr = columns.ToList().FindIndex(o => o == nameof(Mitarbeiter.Personalnummer)),
                    PersonId = columns.ToList().FindIndex(o => o == nameof(Person.Id)),
                    Name = columns.ToList().FindIndex(o => o == nameof(Person.Nachname)),
                    Vorname = columns.ToList().FindIndex(o => o == nameof(Person.Vorname)),
                    Geburtsdatum
                        = columns.ToList().FindIndex(o => o == nameof(Person.Geburtsdatum)),
                    Geschlecht = columns.ToList().FindIndex(o => o == nameof(Person.Geschlecht)),
                    AZInPersonOderMaInfo
                        = columns.ToList().FindIndex(o => o == $"{nameof(Mitarbeiter)}.Austrittsdatum"),
                    Jahresarbeitszeit =
                        columns.ToList().FindIndex(o =>
                            o == $"{nameof(Zeitverwendung.Wochenstunden)}*52.1428"),
                    Arbeitszeit = columns.ToList()
                                      .FindIndex(o => o == nameof(Zeitverwendung.Wochenstunden)),
                    BruttolohnLetzteMutation =
                        columns.ToList().FindIndex(o => o == $"{nameof(Lohndetail.Betrag)}/{nameof(Lohndetail.Bezugsmonate)}"),
                    PersonNr = columns.ToList().FindIndex(o => o == $"{nameof(Person)}.{nameof(Person.Personalnummer)}"),
                    LetzterTatBeginn =
                        columns.ToList().FindIndex(o => o == $"Max({nameof(Mitarbeiter.Taetigkeitsbeginn)})"),
                    LetzterTatEnde = columns.ToList().FindIndex(o => o == $"Max({nameof(Mitarbeiter.Taetigkeitsende)})"),
                    MaInfoIstGültig = columns.ToList().FindIndex(o => o == $"{nameof(MaInfoBasis.IstGueltig)}"),
                    MaInfoGültigVon = columns.ToList().FindIndex(o => o == $"CAST(gueltigVon.Value AS Date)"),
                    MaInfoGültigBis = columns.ToList().FindIndex(o => o == $"CAST(gueltigBis.Value AS Date)"),
                    GAV = columns.ToList().FindIndex(o => o == nameof(Gav.Lohnklasse)),
                    AVStrasse = columns.ToList().FindIndex(o => o == $"{nameof(Adresse.Strasse)}"),
                    AVNr = columns.ToList().FindIndex(o => o == $"{nameof(Adresse.Nr)}"),
                    AVPLZ = columns.ToList().FindIndex(o => o == $"{nameof(Adresse.PLZ)}"),
                    Ort = columns.ToList().FindIndex(o => o == $"{nameof(Adresse.Ort)}"),
                    LGBerechnung = columns.ToList().FindIndex(o => o == $"{nameof(Lohndetail.IstLohngrundlage)}"),
                    ParitaetAuszahlung = columns.ToList().FindIndex(o => o == $"{nameof(Lohndetail.ParitaetKlasse)}"),
                    SVOT = columns.ToList().FindIndex(o => o == nameof(ProfitCenter.SVNummer)),
                    SVSitz =
                        columns.ToList().FindIndex(o =>
                            o == "Concat(Sitze.PLZ, ' ', Sitze.Ort)"),
                    SVFax = columns.ToList().FindIndex(o =>
                        o == $"Concat({nameof(Telefonnummer.Vorwahl)},{nameof(Telefonnummer.Nummer)})"),
                    SVEmail = columns.ToList().FindIndex(o =>
                        o == $"{nameof(AnstellungsbedingungBVG.BVG2EMail)}"),
                    SVTag = columns.ToList().FindIndex(o => o == $"{nameof(AnstellungsbedingungBVG.BVG2EMail)}"),
                };

                // Treat the query as empty only when every row of the second result set has the
                // string "0" in its first column. Because `All` is true for no rows at all, an
                // empty second result set also returns an empty list.
                if (queryResult.ResultSet[1].Rows.All(o => o.Values[0] as string == "0"))
                {
                    return new List<MitarbeiterMitLc>();
                }

                // Values are copied out of the rows by index before any cast. The `as` casts below
                // turn a value of an unexpected type into null without an error, while the direct
                // (Guid) cast on PersonId throws for a null or non-Guid value.
                var data = queryResult.ResultSet[1].Rows.Select(o => new
                {
                    Personalnr = o.Values[columnNames.Personalnr],
                    PersonId = o.Values[columnNames.PersonId],
                    Vorname = o.Values[columnNames.Vorname],
                    Name = o.Values[columnNames.Name],
                    SVNummer = o.Values[columnNames.SVOT],
                    Strasse = o.Values[columnNames.AVStrasse],
                    Nr = o.Values[columnNames.AVNr],
                    PLZ = o.Values[columnNames.AVPLZ],
                    Ort = o.Values[columnNames.Ort],
                    Geburtsdatum = o.Values[columnNames.Geburtsdatum],
                    Geschlecht = o.Values[columnNames.Geschlecht],
                    AZInPersonOderMaInfo = o.Values[columnNames.AZInPersonOderMaInfo],
                    Jahresarbeitszeit = o.Values[columnNames.Jahresarbeitszeit],
                    Arbeitszeit = o.Values[columnNames.Arbeitszeit],
                    LetzterTatBeginn = o.Values[columnNames.LetzterTatBeginn],
                    LetzterTatEnde = o.Values[columnNames.LetzterTatEnde],
                    IstGültig = o.Values[columnNames.MaInfoIstGültig].ToString() == "1",
                    MAInfoGültigVon = o.Values[columnNames.MaInfoGültigVon],
                    MaInfoGültigBis = o.Values[columnNames.MaInfoGültigBis],
                    GAV = o.Values[columnNames.GAV],
                    BruttolohnLetzteMutation = o.Values[columnNames.BruttolohnLetzteMutation],
                    BruttolohnLGBerechnung = o.Values[columnNames.LGBerechnung],
                    ParitaetAuszahlung = o.Values[columnNames.ParitaetAuszahlung],
                    PersonNr = o.Values[columnNames.PersonNr],
                    SVTag = o.Values[columnNames.SVTag],
                    SVSitz = o.Values[columnNames.SVSitz],
                    SVFax = o.Values[columnNames.SVFax],
                    SVEmail = o.Values[columnNames.SVEmail],
                }).ToList().Select(o => new MitarbeiterMitLc
                {
                    Personalnummer = o.Personalnr as string,
                    PersonId = (Guid)o.PersonId,
                    Vorname = o.Vorname as string,
                    Nachname = o.Name as string,
                    AHVNr = o.SVNummer as string,
                    Strasse = o.Strasse as string,
                    Nr = o.Nr as string,
                    PLZ = o.PLZ as string,
                    Ort = o.Ort as string,
                    Geburtsdatum =  o.Geburtsdatum as DateTime?,
                    Geschlecht = o.Geschlecht as string,
                    AZInPersonOderMaInfo = o.AZInPersonOderMaInfo as DateTime?,
                    Jahresarbeitszeit = o.Jahresarbeitszeit as decimal?,
                    Arbeitszeit = o.Arbeitszeit as decimal?,
                    LetzterTaetigkeitsBeginn = o.LetzterTatBeginn as DateTime?,
                    LetzterTaetigkeitsEnde = o.LetzterTatEnde as DateTime?,
                    MAInfoBasisIstGültig = o.IstGültig,
                    MAInfoBasisGueltigVon = o.MAInfoGültigVon as DateTime?,
                    MAInfoBasisGueltigBis = o.MaInfoGültigBis as DateTime?,
                    GAV = o.GAV as string,
                    BruttolohnLetzteMutation = o.BruttolohnLetzteMutation as decimal?,
                    BruttolohnLG = o.BruttolohnLGBerechnung as decimal?,
                    ParitaetKlasse = o.ParitaetAuszahlung as string,
                    PersonNr = o.PersonNr as string,
                    SVNummer = o.SVTag as string,
                    BVGStandort = o.SVSitz as string,
                    BVGFax = o.SVFax as string,
                    BVGEmail = o.SVEmail as string,
                }).ToList();
                // Data.Count is the number of rows mapped from the second result set.
                Logger.Debug($"Found {data.Count} BVG Mitarbeiter");

                return data;
            }
        }
    }
}
