/*
 * Links a lohncode history key, a sal_lohncodes row and a sal_versicherungen to a control value
 * (VersCtrl), a type and a code, and resolves the matching sal_dynahv, sal_dynpk, sal_dynsuva and
 * sal_bvgtabellen rows on demand. The first three lookups read the insurance history valid at
 * Lohnlauf.GetAbrechnungsDatum() and pick the non-archived row whose code matches VersCode, while
 * FkBvgTabelle searches all BVG tables. Bezeichnung, Zeile, IsGrundLohn and IsUeberschuss derive
 * their answers from VersCtrl plus these lookups. Equality and the hash code depend on Id alone.
 */
using System;
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class LohncodeHistMappingModelEntry : ModelBase<int>, ILohnCodeVersicherungMapping
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy caches for the lookups below: a field is filled by the first access that finds a
        /// row, and a null result is looked up again on the next access.
        /// </summary>
        private sal_versicherungenHist _versicherungenHist;
        private sal_lohncodeHist       _lohncodeHist;
        private sal_dynahv             _salDynAhv;
        private sal_dynpk              _salDynPk;
        private sal_dynsuva            _salDynNbu;
        private sal_bvgtabellen        _bvgTabelle;

        public LohncodeHistMappingModelEntry()
        {
        }

        /// <summary>
        /// Mapping-Entry-Konstruktor
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="hist">sal_lohncodeHist</param>
        /// <param name="fkVersicherung">sal_versicherungen</param>
        /// <param name="lohncodes">sal_lohncodes</param>
        /// <param name="versCtrl">Versicherungssteuerung</param>
        /// <param name="versTyp">Versicherungstyp</param>
        /// <param name="versCode">Versicherungscode der Firmenversicherung</param>
        public LohncodeHistMappingModelEntry(int? id, sal_lohncodeHist hist,
                                         sal_versicherungen fkVersicherung, sal_lohncodes lohncodes,
                                         LohncodePerson versCtrl, int? versTyp, string versCode, sal_firmaversicherungen fkFirmaVers = null)
        {            
            // A missing id becomes -1, and Equals treats such an entry as equal to nothing, so it
            // is never found by Contains or Remove.
            Id = id ?? -1;
            FkVersicherung = fkVersicherung;
            // hist must not be null here, and only its key_lohncodeHist is kept, not the object
            // itself.
            FkLohncodeHist = hist.key_lohncodeHist;
            FkLohncodes = lohncodes;
            FkFirmaVers = fkFirmaVers;
            VersCtrl = versCtrl;
            VersCode = versCode;
            VersTyp = versTyp;
        }

        public sealed override int Id { get; set; }

        public int FkLohncodeHist { get; set; }

        public sal_lohncodes FkLohncodes { get; set; }

        public int? PersLohn { get; set; }

        public sal_versicherungen FkVersicherung { get; set; }

        public sal_dynahv FkDynAHV
        {
            get
            {
                if (_salDynAhv == null)
                {
                    sal_versicherungenHist versHist = GetVersHist();

                    // When no insurance history applies, versHist is null and the result stays
                    // null. Otherwise the first unarchived sal_dynahv whose Code equals VersCode
                    // exactly is taken.
                    _salDynAhv = versHist?.sal_dynahv.FirstOrDefault(x => x.Code == VersCode && !x.Archived);

                    // This line is written on every access that starts without a cached row, so
                    // repeated misses are logged repeatedly.
                    Logger.Debug($"---> FkDynAHV[" +
                                 $"Id:{Id}," +
                                 $"lcHist:{FkLohncodeHist}," +
                                 $"lohncode: {FkLohncodes?.key.fk_lohncode}," +
                                 $"lohncodenr:{FkLohncodes?.key.lohncodenr}," +
                                 $"VersCode:" + VersCode + "," +
                                 $"VersCtrl:{VersCtrl}, " +
                                 $"_salDynAhv:{_salDynAhv?.Id}, " +
                                 $"]");
                }

                return _salDynAhv;
            }
        }

        public sal_dynfak FkDynFAK { get; }

        public sal_dynpk FkDynPK
        {
            get
            {
                if (_salDynPk == null)
                {
                    sal_versicherungenHist versHist = GetVersHist();

                    // The match goes through the linked BVG table: its bezeichnung, trimmed with
                    // SecureTrim, must equal VersCode, the sal_dynpk row must be unarchived and
                    // the table must not be deleted.
                    _salDynPk = versHist?.sal_dynpk.FirstOrDefault(x => x.fk_bvgtabellen.bezeichnung.SecureTrim() == VersCode && x.Archived == false && x.fk_bvgtabellen.deleted == false);

                    Logger.Debug($"---> FkDynPK[" +
                                 $"Id:{Id}," +
                                 $"lcHist:{FkLohncodeHist}," +
                                 $"lohncode: {FkLohncodes?.key.fk_lohncode}," +
                                 $"lohncodenr:{FkLohncodes?.key.lohncodenr}," +
                                 $"VersCode:" + VersCode + "," +
                                 $"VersCtrl:{VersCtrl}, " +
                                 $"_salDynAhv:{_salDynPk?.Id}, " +
                                 $"]");
                }

                return _salDynPk;
            }
        }

        public sal_dynsuva FkDynSUVA
        {
            get
            {
                if (_salDynNbu == null)
                {
                    sal_versicherungenHist versHist = GetVersHist();

                    // Only the first character of VersCode is compared, so VersCode "N2" matches a
                    // row with Code "N". VersCode must be non-null and non-empty once any row is
                    // tested, because Substring(0, 1) throws otherwise.
                    _salDynNbu = versHist?.sal_dynsuva.FirstOrDefault(x => x.Code == VersCode.Substring(0, 1) && !x.Archived);
                    
                    Logger.Debug($"---> FkDynSUVA[" +
                                 $"Id:{Id}," +
                                 $"lcHist:{FkLohncodeHist}," +
                                 $"lohncode: {FkLohncodes?.key.fk_lohncode}," +
                                 $"lohncodenr:{FkLohncodes?.key.lohncodenr}," +
                                 $"VersCode:" + VersCode + "," +
                                 $"VersCtrl:{VersCtrl}, " +
                                 $"_salDynNbu:{_salDynNbu?.Id}, " +
                                 $"]");
                }

                return _salDynNbu;
            }
        }

        public sal_bvgtabellen FkBvgTabelle
        {
            get
            {
                if (_bvgTabelle == null)
                {
                    // Loads every sal_bvgtabellen from the default XPO session into memory and
                    // filters there. Unlike the lookups above, this ignores the insurance history
                    // and the billing date.
                    var bvgs =      new XPQuery<sal_bvgtabellen>(XpoDefault.Session).ToList();
                    
                    _bvgTabelle = bvgs.FirstOrDefault(x => x.bezeichnung.SecureTrim() == VersCode && !x.deleted);
                    
                    Logger.Debug($"---> FkBvgTabelle[" +
                                 $"Id:{Id}," +
                                 $"lcHist:{FkLohncodeHist}," +
                                 $"lohncode: {FkLohncodes?.key.fk_lohncode}," +
                                 $"lohncodenr:{FkLohncodes?.key.lohncodenr}," +
                                 $"VersCode:" + VersCode + "," +
                                 $"VersCtrl:{VersCtrl}, " +
                                 $"_bvgTabelle:{_bvgTabelle?.Id}, " +
                                 $"]");
                }

                return _bvgTabelle;
            }
        }

        public sal_firmaversicherungen FkFirmaVers { get; set; }

        public string VersCode { get; set; }
        
        public LohncodePerson VersCtrl { get; set; }

        public int? VersTyp { get; set; }

        /// <summary>
        /// These four values are recomputed on each read, but the lookups they depend on are cached
        /// once they find a row.
        /// </summary>
        public string Bezeichnung => GetBezeichnung();

        public int? Zeile => GetZeile();

        public bool IsUeberschuss => GetUberschuss();

        public bool IsGrundLohn => GetGrundLohn();

        /// <summary>
        /// Reading FkDynAHV, FkDynPK and FkDynSUVA here runs their lookups and debug logs, so
        /// printing an entry is not free of side effects.
        /// </summary>
        public override string ToString() {
            return
                $"LohncodeHistMappingModelEntry[Id:{Id}, Code:{VersCode}, FkLohncodeHist:{FkLohncodeHist}, FkLohncodes:{FkLohncodes}, FkVersicherung:{FkVersicherung},  FkDynAHV:{FkDynAHV}," +
                $"FkDynFAK:{FkDynFAK}, FkDynPK:{FkDynPK}, FkDynSUVA:{FkDynSUVA}]";
        }
        
        
        private sal_versicherungenHist GetVersHist()
        {
            // The history is resolved once, for FkVersicherung's Id at the billing date current on
            // the first call, and it is reused even if that date changes later. FkVersicherung
            // must be non-null by then.
            return _versicherungenHist ?? (_versicherungenHist = VersicherungsHistory.GetActualData(FkVersicherung.Id, Lohnlauf.GetAbrechnungsDatum()));
        }
        
        private sal_lohncodeHist GetLcHist()
        {
            return _lohncodeHist ?? (_lohncodeHist = LohncodeHistory.Get(FkLohncodeHist));
        }

        private bool GetGrundLohn()
        {
            switch (VersCtrl)
            {
                case LohncodePerson.HIT_GRUNDLOHN_NBU:
                case LohncodePerson.HIT_GRUNDLOHN_ZQ:
                case LohncodePerson.HIT_GRUNDLOHN_AHV:
                case LohncodePerson.HIT_GRUNDLOHN_FAK:
                    // Lifted comparisons on a null row give false, so without a matched sal_dynahv
                    // the result is false. For example, Lohn_ab 0 with Lohn_bis 1000 gives true,
                    // while Lohn_ab 1000 gives false here and true in GetUberschuss.
                    return FkDynAHV?.Lohn_ab == 0 && FkDynAHV?.Lohn_bis > 0;
            }

            return false;
        }

        private bool GetUberschuss()
        {
            switch (VersCtrl)
            {
                case LohncodePerson.HIT_GRUNDLOHN_NBU:
                case LohncodePerson.HIT_GRUNDLOHN_ZQ:
                case LohncodePerson.HIT_GRUNDLOHN_AHV:
                case LohncodePerson.HIT_GRUNDLOHN_FAK:
                    // Because GetGrundLohn requires Lohn_ab to be 0 and this check requires it to
                    // be above 0, IsGrundLohn and IsUeberschuss are never both true for one entry.
                    return FkDynAHV?.Lohn_ab > 0;
            }

            return false;
        }

        private string GetBezeichnung()
        {
            switch (VersCtrl)
            {
                case LohncodePerson.HIT_LOHNART_BASIS:
                case LohncodePerson.HIT_LOHNART_KVG:
                case LohncodePerson.HIT_LOHNART_KTG:
                case LohncodePerson.HIT_LOHNART_UVG:
                case LohncodePerson.HIT_LOHNART_UVG_ZQ:
                case LohncodePerson.HIT_LOHNART_HILFSTABELLE:
                    // Where the name comes from depends on VersCtrl: the sal_lohncodes row, the
                    // trimmed BVG table name or the matched sal_dynahv row. Any other control
                    // yields null.
                    return I18nUtils.GetBezeichnung(FkLohncodes);
                case LohncodePerson.HIT_LOHNART_BVG:
                    return FkBvgTabelle?.bezeichnung.SecureTrim();
                case LohncodePerson.HIT_GRUNDLOHN_AHV:
                case LohncodePerson.HIT_GRUNDLOHN_NBU:
                case LohncodePerson.HIT_GRUNDLOHN_ZQ:
                case LohncodePerson.HIT_GRUNDLOHN_FAK:
                    return I18nUtils.GetBezeichnung(FkDynAHV);
            }

            return null;
        }

        private int? GetZeile()
        {
            switch (VersCtrl)
            {
                case LohncodePerson.HIT_LOHNART_BASIS:
                case LohncodePerson.HIT_LOHNART_KVG:
                case LohncodePerson.HIT_LOHNART_KTG:
                case LohncodePerson.HIT_LOHNART_UVG:
                // Unlike GetBezeichnung, the BVG control here takes its number from sal_lohncodes
                // and not from the BVG table.
                case LohncodePerson.HIT_LOHNART_BVG:
                case LohncodePerson.HIT_LOHNART_UVG_ZQ:
                case LohncodePerson.HIT_LOHNART_HILFSTABELLE:
                    return FkLohncodes?.key.lohncodenr;
                case LohncodePerson.HIT_GRUNDLOHN_AHV:
                case LohncodePerson.HIT_GRUNDLOHN_NBU:
                case LohncodePerson.HIT_GRUNDLOHN_ZQ:
                case LohncodePerson.HIT_GRUNDLOHN_FAK:
                    return FkDynAHV?.Zeile;
            }

            return null;
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            // An entry with Id 0 or below equals nothing, not even itself. Positive ids compare by
            // value only, whatever the other fields hold.
            if (Id <= 0) return false;
            // The cast is unchecked, so obj must be a LohncodeHistMappingModelEntry or an
            // InvalidCastException is thrown.
            var other = (LohncodeHistMappingModelEntry)obj;
            return Id.Equals(other.Id);
        }

        public override int GetHashCode() {
            // Hashes Id alone, which is consistent with Equals for positive ids.
            return Id.GetHashCode();
        }
    }
}
