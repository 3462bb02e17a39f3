/*
 * Static mappers turn data-layer rows into model objects, with one mapper class per row type and
 * no shared state, so each call builds a fresh model. Mapping a BUR position passes the separately
 * supplied place row down the chain: BurStelleModelMapper hands it to BurModelMapper, which hands
 * it to OrtModelMapper for the nested place. The BUR and place mappers trim text through
 * SecureTrim, while the position-statistics and language mappers copy text unchanged. Only the
 * place mapper accepts a null row; the others read the row's fields directly.
 */
using System;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Mdo;
using AusbildungType = Commons.Ausbildung;

namespace MIVORIO.BIZ.Model.Mappers
{
    /// <summary>
    /// Maps a position-statistics row to its model without trimming the text fields.
    /// </summary>
    public static class StelleStatisticModelMapper
    {
        /// <summary>
        /// A null source throws on the first field read, unlike OrtModelMapper.Map, which turns
        /// null into an empty model. The numeric, flag and profiling columns are copied as they
        /// stand, and the P_13Monatslohn and P_14Monatslohn columns land in _13Monatslohn and
        /// _14Monatslohn.
        /// </summary>
        public static StelleStatisticModel Map(sal_stellestat source)
        {
            // Each code column maps to its enum only if the stored number is a defined member;
            // null or an unknown number becomes null instead of an invalid enum value.
            return new StelleStatisticModel
                   {
                       Id = source.Id,
                       EmploymentId = source.FkStelleKey,
                       Lohnvereinbarung = source.Lohnvereinbarung == null
                                              ? null
                                              : Enum.IsDefined(typeof(Lohnvereinbarung), source.Lohnvereinbarung.Value)
                                                    ? (Lohnvereinbarung?)source.Lohnvereinbarung
                                                    : null,
                       Lohnart = source.Lohnart == null
                                     ? null
                                     : Enum.IsDefined(typeof(LohnzahlungStatisticType), source.Lohnart.Value)
                                           ? (LohnzahlungStatisticType?)source.Lohnart
                                           : null,
                       Ausbildung = source.Ausbildung == null
                                        ? null
                                        : Enum.IsDefined(typeof(AusbildungType), source.Ausbildung.Value)
                                              ? (AusbildungType?)source.Ausbildung
                                              : null,
                       BeruflicheStellung = source.Beruflichestellung == null
                                                ? null
                                                : Enum.IsDefined(typeof(BeruflicheStellungType), source.Beruflichestellung.Value)
                                                      ? (BeruflicheStellungType?)source.Beruflichestellung
                                                      : null,
                       Vertragsart = source.Vertragsart,
                       Monatslohn = source.Monatslohn,
                       _13Monatslohn = source.P_13Monatslohn,
                       _14Monatslohn = source.P_14Monatslohn,
                       Stdlohn = source.Stdlohn,
                       FeiertagsEntsch = source.Feiertagsentsch,
                       FerienVergütung = source.Ferienvergütung,
                       WeitereLohnbestandsteile = source.Weiterelohnbestandsteile,
                       VerliehenesPersonal = source.Verliehenespersonal,
                       StammPersonal = source.Stammpersonal,
                       Bezeichnung0 = source.Bezeichnung0,
                       Bezeichnung1 = source.Bezeichnung1,
                       Bezeichnung2 = source.Bezeichnung2,
                       Bezeichnung3 = source.Bezeichnung3,
                       Profiling0 = source.Profiling0,
                       Profiling1 = source.Profiling1,
                       Profiling2 = source.Profiling2,
                       Profiling3 = source.Profiling3
                    };
        }
    }

    /// <summary>
    /// Used directly and also by BurStelleModelMapper for the BUR nested in a position link.
    /// </summary>
    public static class BurModelMapper
    {
        /// <summary>
        /// The place row is passed in separately; BurModel keeps only the PLZOrt_ID key from the
        /// source itself.
        /// </summary>
        public static BurModel Map(sal_bur source, sal_ortschaften burOrtschaft)
        {
            // Nothing here checks that burOrtschaft is the place named by PLZOrt_ID, so the caller
            // must pass the matching row. If it passes null, Ortschaft becomes an empty OrtModel
            // while PLZOrtKey still holds the row's key.
            return new BurModel
                   {
                       Id = source.BUR_ID,
                       Nr = source.Nr.SecureTrim(),
                       Name = source.Name.SecureTrim(),
                       Strasse = source.Strasse.SecureTrim(),
                       PLZOrtKey = source.PLZOrt_ID,
                       Stunden = source.Stunden,
                       Lektionen = source.Lektionen,
                       LohnverantEmail = source.lohnverantemail.SecureTrim(),
                       LohnverantName = source.lohnverantname.SecureTrim(),
                       LohnverantVorname = source.lohnverantvorname.SecureTrim(),
                       FkLohnverantAnrede = source.fk_lohnverantanrede,
                       LohnverantTelefon = source.lohnveranttelefon.SecureTrim(),
                       Ortschaft = OrtModelMapper.Map(burOrtschaft)
                    };
        }

    }

    /// <summary>
    /// Shared by BurModelMapper, so the place nested in a BUR follows the same trimming and null
    /// rules as a place mapped directly.
    /// </summary>
    public static class OrtModelMapper
    {
        /// <summary>
        /// Returns a new model on every call, including the empty one for null, so callers never
        /// share an instance.
        /// </summary>
        public static OrtModel Map(sal_ortschaften source)
        {
            // A missing place gives an empty OrtModel rather than null, so callers can read its
            // fields directly.
            if (source == null)
                return new OrtModel();

            // Manuell and deleted go through Convert.ToBoolean rather than a direct assignment, so
            // the row's stored types for these columns need not be bool.
            return new OrtModel
                   {
                       Id = source.key_plzortnr,
                       Plz = source.plz.SecureTrim(),
                       Ort = source.ort.SecureTrim(),
                       GDENr = source.GDENr,
                       Gemeinde = source.gemeinde.SecureTrim(),
                       Kt = source.kt.SecureTrim(),
                       Land = source.land.SecureTrim(),
                       Zusatzziffer = source.zusatzZiffer,
                       FK_Kanton = source.fk_kanton,
                       Manuell = Convert.ToBoolean(source.Manuell),
                       Deleted = Convert.ToBoolean(source.deleted)
                    };
        }
    }

    /// <summary>
    /// Builds the language model through its constructor rather than through property setters, so
    /// the argument order must match the constructor's.
    /// </summary>
    public static class SpracheModelMapper
    {
        /// <summary>
        /// A null source throws here, because the row's Id is read without a check.
        /// </summary>
        public static SpracheModel Map(sal_Sprachen source)
        {
            // Labels and the short code are passed through untrimmed.
            return new SpracheModel(source.Id, source.Bezeichnung0, source.Bezeichnung1, source.Bezeichnung2, source.Bezeichnung3, source.kuerzel);
        }
    }

    /// <summary>
    /// Internal, so only code inside this assembly can map position-to-BUR links.
    /// </summary>
    internal static class BurStelleModelMapper
    {
        /// <summary>
        /// Reads the position and BUR keys through the linked records, so a row missing either one
        /// throws here.
        /// </summary>
        public static BurStelleModel Map(sal_burstelle source, sal_ortschaften burOrtschaft)
        {
            // The linked BUR record feeds both BurKey and the nested Bur, whose Id comes from the
            // same BUR_ID, so BurKey always equals Bur.Id. The burOrtschaft row passes through
            // unchanged to BurModelMapper.
            return new BurStelleModel
                   {
                       Id = source.BURStell_ID,
                       Von = source.Von,
                       FkStelleKey = source.fk_Stelle_Key.Key_MaStelle,
                       BurKey = source.fk_bur.BUR_ID,
                       Bur = BurModelMapper.Map(source.fk_bur, burOrtschaft)
                   };
        }
    }

}
