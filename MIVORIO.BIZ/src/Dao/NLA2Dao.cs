/*
 * Loads, copies and translates the sal_NLA2 record kept per FK_Stelle value, with the record under
 * LohnausweisModel.FIRMA_STD holding the company defaults. Lookups filter an XPO collection by
 * FK_Stelle, and GetByStelleOrDefault falls back to the defaults record when a key has none.
 * MdoToModel and ModelToMdo map between the flat persisted columns and the model. The model groups
 * each canton approval's key and date into one KantonGenehmigung and holds
 * MitBeteiligungOhneStEinkommen as an enum list, which is stored as a comma-separated string. Keys
 * are never generated here; a record is always addressed by the model's MitarbeiterStelleKey.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using Commons;
using DevExpress.Xpo;
using DevExpress.Utils;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{

    /// <summary>
    /// Has no instance fields, so one shared instance keeps no per-call state.
    /// </summary>
    [Singleton]
    public class NLA2Dao : BaseModelDao<sal_NLA2, LohnausweisModel, int>
    {
        /// <summary>
        /// Converts the company defaults record, and throws whenever GetFirmaDefaults throws.
        /// </summary>
        public LohnausweisModel GetFirmaDefaultsAsModel()
        {
            return ToModel(GetFirmaDefaults());
        }

        public sal_NLA2 GetFirmaDefaults()
        {
            // Reads through XpoDefault.Session, the same default session that the parameterless
            // XPCollection constructor in ByKey uses.
            var collection = new DevExpress.Xpo.XPCollection<sal_NLA2>(XpoDefault.Session);

            // Single throws InvalidOperationException when there is no defaults row or more than
            // one, so exactly one row with FK_Stelle equal to FIRMA_STD must exist.
            return collection.Single(x => x.FK_Stelle == LohnausweisModel.FIRMA_STD);
        }

        public LohnausweisModel GetByStelleOrDefault(int stelleKey)
        {
            // The model built from the defaults record carries MitarbeiterStelleKey = FIRMA_STD,
            // because MdoToModel copies FK_Stelle. Saving that model unchanged would therefore
            // address the defaults record through GetMDO.
            var mdo = ByPk(stelleKey) ?? GetFirmaDefaults();
            return ToModel(mdo);
        }

        protected override sal_NLA2 GetMDO(LohnausweisModel model)
        {
            // Finds the record to update by the model's key and yields null when none exists yet.
            return ByKey(model.MitarbeiterStelleKey);
        }

        public sal_NLA2 ByKey(int stelleKey)
        {
            // FirstOrDefault returns null for an unknown key; if several rows share the key, the
            // first one enumerated is returned.
            return new XPCollection<sal_NLA2>().FirstOrDefault(c => c.FK_Stelle == stelleKey);
        }

        public void Copy(int oldStelleKey, int newStelleKey)
        {
            var oldMdo = this.ByKey(oldStelleKey);
            // With no source record nothing is written, and GetByStelleOrDefault then falls back
            // to the company defaults for the new key.
            if(oldMdo == null)
            {
                return;
            }
            // All listed fields are taken over from the source, and only FK_Stelle is replaced
            // with the new key. A property not listed here keeps its default value on the copy.
            sal_NLA2 mdo = new sal_NLA2
            {
                AnteilAussenDienstTyp = oldMdo.AnteilAussenDienstTyp,
                AnteilAussendienst = oldMdo.AnteilAussendienst,
                AnteilPauschalDate = oldMdo.AnteilPauschalDate,
                Bemerkungen = oldMdo.Bemerkungen,
                BemerkungenEN = oldMdo.BemerkungenEN,
                BemerkungenFR = oldMdo.BemerkungenFR,
                BemerkungenIT = oldMdo.BemerkungenIT,
                ExpatriateGenehmigungDate = oldMdo.ExpatriateGenehmigungDate,
                FK_AnteilPauschalKanton = oldMdo.FK_AnteilPauschalKanton,
                FK_ExpatriateGenehmigungKanton = oldMdo.FK_ExpatriateGenehmigungKanton,
                FK_MitarbBeteilugungGenehmigungKanton = oldMdo.FK_MitarbBeteilugungGenehmigungKanton,
                FK_SpesenReglementGenehmigungKanton = oldMdo.FK_SpesenReglementGenehmigungKanton,
                FK_Stelle = newStelleKey,
                F_UnentBefoerderung = oldMdo.F_UnentBefoerderung,
                G_Kantinenverpflegung = oldMdo.G_Kantinenverpflegung,
                GehaltNebenleistungen = oldMdo.GehaltNebenleistungen,
                GehaltNebenleistungenEN = oldMdo.GehaltNebenleistungenEN,
                GehaltNebenleistungenFR = oldMdo.GehaltNebenleistungenFR,
                GehaltNebenleistungenIT = oldMdo.GehaltNebenleistungenIT,
                KiZuKostenDurchAusgleichkasse = oldMdo.KiZuKostenDurchAusgleichkasse,
                LohnausweisType = oldMdo.LohnausweisType,
                MitBeteiligungOhneStEinkommen = oldMdo.MitBeteiligungOhneStEinkommen,
                MitarbBeteilugungGenehmigungDate = oldMdo.MitarbBeteilugungGenehmigungDate,
                PrivatAnteilGeschAutoAbzuklären = oldMdo.PrivatAnteilGeschAutoAbzuklären,
                PrivatAnteilGeschAutoBezahlt = oldMdo.PrivatAnteilGeschAutoBezahlt,
                Rz52eingehalten = oldMdo.Rz52eingehalten,
                SpesenReglementGenehmigungDate = oldMdo.SpesenReglementGenehmigungDate,
                UmzugsKostenDurchAG = oldMdo.UmzugsKostenDurchAG,
                ContinuedProvisionOfSalary = oldMdo.ContinuedProvisionOfSalary,
                cpslastname = oldMdo.cpslastname,
                cpsfirstname = oldMdo.cpsfirstname,
                cpsstreet = oldMdo.cpsstreet,
                cpspostalcode = oldMdo.cpspostalcode,
                cpscity = oldMdo.cpscity,
                cpscountry = oldMdo.cpscountry
            };
            // The source record is left untouched, and the copy is a separate row under the new
            // key.
            this.Save(mdo);
        }

        /// <summary>
        /// Reports that no key has to be fetched before saving, because records are identified by
        /// the FK_Stelle value taken from the model.
        /// </summary>
        public override bool HasToGetKey()
        {
            return false;
        }

        public override int GetNextKey(object arg = null)
        {
            // Key generation is refused outright, so callers must always supply the key
            // themselves.
            throw new Exception("NextID() not supported for sal_NLA2");
        }

        #region Translation
        /// <summary>
        /// Fills an existing model in place. The approvals, the participation list and the
        /// Aussendienst share are only assigned when the record holds them. On a reused model, an
        /// absent part therefore keeps its earlier value rather than becoming null.
        /// </summary>
        public override void MdoToModel(sal_NLA2 mdo, LohnausweisModel model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.MitarbeiterStelleKey = mdo.FK_Stelle;
            // The value is stored as a plain int; the cast does not check that the number is a
            // defined LohnausweisTyp member.
            model.LohnausweisTyp = (Commons.LohnausweisTyp)mdo.LohnausweisType;
            model.F_UnentBefoerderung = mdo.F_UnentBefoerderung;
            model.G_Kantinenverpflegung = mdo.G_Kantinenverpflegung;
            model.Rz52eingehalten = mdo.Rz52eingehalten;

            model.GehaltNebenleistungen = mdo.GehaltNebenleistungen;
            model.GehaltNebenleistungenFR = mdo.GehaltNebenleistungenFR;
            model.GehaltNebenleistungenIT = mdo.GehaltNebenleistungenIT;
            model.GehaltNebenleistungenEN = mdo.GehaltNebenleistungenEN;

            // An approval needs both its canton and its date; if either column is null, the
            // model's approval is not assigned. The two approvals below follow the same rule.
            if (mdo.FK_SpesenReglementGenehmigungKanton.HasValue && mdo.SpesenReglementGenehmigungDate.HasValue)
            {
                model.SpesenReglementGenehmigung = new KantonGenehmigung
                {
                    Date = mdo.SpesenReglementGenehmigungDate.Value,
                    KantonKey = mdo.FK_SpesenReglementGenehmigungKanton.Value
                };
            }

            if (mdo.ExpatriateGenehmigungDate.HasValue && mdo.FK_ExpatriateGenehmigungKanton.HasValue)
            {
                model.ExpatriateGenehmigung = new KantonGenehmigung
                {
                    Date = mdo.ExpatriateGenehmigungDate.Value,
                    KantonKey = mdo.FK_ExpatriateGenehmigungKanton.Value
                };
            }

            if (mdo.FK_MitarbBeteilugungGenehmigungKanton.HasValue && mdo.MitarbBeteilugungGenehmigungDate.HasValue)
            {
                model.MitarbBeteilugungGenehmigung = new KantonGenehmigung
                {
                    Date = mdo.MitarbBeteilugungGenehmigungDate.Value,
                    KantonKey = mdo.FK_MitarbBeteilugungGenehmigungKanton.Value
                };
            }

            if (!String.IsNullOrEmpty(mdo.MitBeteiligungOhneStEinkommen))
            {
                // Example: "2,5" becomes the enum values 2 and 5, in that order. Every part must
                // parse as an integer; an empty part, as in "2,,5", makes Int32.Parse throw
                // FormatException.
                var values = mdo.MitBeteiligungOhneStEinkommen.Split(',').ToList().ConvertAll(x => (MitBeteiligungOhneStEinkommen)Int32.Parse(x));

                model.MitBeteiligungOhneStEinkommen = values;
            }

            model.UmzugsKostenDurchAG = mdo.UmzugsKostenDurchAG;
            model.KiZuKostenDurchAusgleichkasse = mdo.KiZuKostenDurchAusgleichkasse;
            model.PrivatAnteilGeschAutoAbzuklären = mdo.PrivatAnteilGeschAutoAbzuklären;
            model.PrivatAnteilGeschAutoBezahlt = mdo.PrivatAnteilGeschAutoBezahlt;

            // When the share is set, its type must be set too. For Pauschal, AnteilPauschalDate
            // and FK_AnteilPauschalKanton must also be set, because .Value on an empty nullable
            // throws InvalidOperationException.
            if (mdo.AnteilAussendienst.HasValue)
            {
                var anteilAussendienstTyp = (Commons.AnteilAussenDienstTyp)mdo.AnteilAussenDienstTyp.Value;

                KantonGenehmigung kantonGenehmigung = null;
                // Only the Pauschal type carries a canton approval; other types leave
                // KantonGenehmigung null, and ModelToMdo clears the two columns for them.
                if (anteilAussendienstTyp == AnteilAussenDienstTyp.Pauschal)
                {
                    kantonGenehmigung = new KantonGenehmigung
                    {
                        Date = mdo.AnteilPauschalDate.Value,
                        KantonKey = mdo.FK_AnteilPauschalKanton.Value
                    };
                }

                model.AnteilAussendienst = new MIVORIO.BIZ.Model.AnteilAussendienst
                {
                    Anteil = mdo.AnteilAussendienst.Value,
                    AnteilAussenDienstTyp = anteilAussendienstTyp,
                    KantonGenehmigung = kantonGenehmigung
                };
            }

            model.Bemerkungen = mdo.Bemerkungen;
            model.BemerkungenFR = mdo.BemerkungenFR;
            model.BemerkungenIT = mdo.BemerkungenIT;
            model.BemerkungenEN = mdo.BemerkungenEN;
            model.ContinuedProvisionOfSalary = mdo.ContinuedProvisionOfSalary;
            model.cpslastname = mdo.cpslastname;
            model.cpsfirstname = mdo.cpsfirstname;
            model.cpsstreet = mdo.cpsstreet;
            model.cpspostalcode = mdo.cpspostalcode;
            model.cpscity = mdo.cpscity;
            model.cpscountry = mdo.cpscountry;
        }

        /// <summary>
        /// Writes the model's fields into the record. Unlike MdoToModel, it writes nulls for absent
        /// optional parts, so removing a part from the model also clears its stored columns.
        /// </summary>
        public override void ModelToMdo(Session session, LohnausweisModel model, sal_NLA2 mdo)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            mdo.FK_Stelle = model.MitarbeiterStelleKey;
            mdo.LohnausweisType = (int)model.LohnausweisTyp;
            mdo.F_UnentBefoerderung = model.F_UnentBefoerderung;
            mdo.G_Kantinenverpflegung = model.G_Kantinenverpflegung;
            mdo.Rz52eingehalten = model.Rz52eingehalten;

            mdo.GehaltNebenleistungen = model.GehaltNebenleistungen;
            mdo.GehaltNebenleistungenFR = model.GehaltNebenleistungenFR;
            mdo.GehaltNebenleistungenIT = model.GehaltNebenleistungenIT;
            mdo.GehaltNebenleistungenEN = model.GehaltNebenleistungenEN;

            // Key and date are written or cleared as a pair, which keeps the both-or-neither rule
            // that MdoToModel relies on when reading back.
            if (model.SpesenReglementGenehmigung != null)
            {
                mdo.FK_SpesenReglementGenehmigungKanton =  model.SpesenReglementGenehmigung.KantonKey;
                mdo.SpesenReglementGenehmigungDate = model.SpesenReglementGenehmigung.Date;
            }
            else
            {
                mdo.FK_SpesenReglementGenehmigungKanton = null;
                mdo.SpesenReglementGenehmigungDate = null;
            }

            if (model.ExpatriateGenehmigung != null)
            {
                mdo.FK_ExpatriateGenehmigungKanton = model.ExpatriateGenehmigung.KantonKey;
                mdo.ExpatriateGenehmigungDate = model.ExpatriateGenehmigung.Date;
            }
            else
            {
                mdo.FK_ExpatriateGenehmigungKanton = null;
                mdo.ExpatriateGenehmigungDate = null;
            }

            if (model.MitarbBeteilugungGenehmigung != null)
            {
                mdo.FK_MitarbBeteilugungGenehmigungKanton = model.MitarbBeteilugungGenehmigung.KantonKey;
                mdo.MitarbBeteilugungGenehmigungDate = model.MitarbBeteilugungGenehmigung.Date;
            }
            else
            {
                mdo.FK_MitarbBeteilugungGenehmigungKanton = null;
                mdo.MitarbBeteilugungGenehmigungDate = null;
            }

            // The list must not be null, since ConvertAll is called on it. Example: values 2 and 5
            // give "2,5", and an empty list gives "", which MdoToModel skips when reading back.
            mdo.MitBeteiligungOhneStEinkommen = String.Join(",", model.MitBeteiligungOhneStEinkommen.ConvertAll(x => (int)x));

            mdo.UmzugsKostenDurchAG = model.UmzugsKostenDurchAG;
            mdo.KiZuKostenDurchAusgleichkasse = model.KiZuKostenDurchAusgleichkasse;
            mdo.PrivatAnteilGeschAutoAbzuklären = model.PrivatAnteilGeschAutoAbzuklären;
            mdo.PrivatAnteilGeschAutoBezahlt = model.PrivatAnteilGeschAutoBezahlt;

            if (model.AnteilAussendienst != null)
            {
                mdo.AnteilAussendienst = model.AnteilAussendienst.Anteil;
                mdo.AnteilAussenDienstTyp = (int)model.AnteilAussendienst.AnteilAussenDienstTyp;

                // For Pauschal, the model's KantonGenehmigung must be non-null, because its Date
                // and KantonKey are read directly.
                if (model.AnteilAussendienst.AnteilAussenDienstTyp == AnteilAussenDienstTyp.Pauschal)
                {
                    mdo.AnteilPauschalDate = model.AnteilAussendienst.KantonGenehmigung.Date;
                    mdo.FK_AnteilPauschalKanton = model.AnteilAussendienst.KantonGenehmigung.KantonKey;
                }
                else
                {
                    mdo.AnteilPauschalDate = null;
                    mdo.FK_AnteilPauschalKanton = null;
                }
            }
            else
            {
                // The type is cleared together with the share, so no stale type remains beside a
                // null share.
                mdo.AnteilAussendienst = null;
                mdo.AnteilAussenDienstTyp = null;
                mdo.AnteilPauschalDate = null;
                mdo.FK_AnteilPauschalKanton = null;
            }

            mdo.Bemerkungen = model.Bemerkungen;
            mdo.BemerkungenEN = model.BemerkungenEN;
            mdo.BemerkungenFR = model.BemerkungenFR;
            mdo.BemerkungenIT = model.BemerkungenIT;


            mdo.ContinuedProvisionOfSalary = model.ContinuedProvisionOfSalary;
            mdo.cpslastname = model.cpslastname;
            mdo.cpsfirstname = model.cpsfirstname;
            mdo.cpsstreet = model.cpsstreet;
            mdo.cpspostalcode = model.cpspostalcode;
            mdo.cpscity = model.cpscity;
            mdo.cpscountry = model.cpscountry;
        }
        #endregion
    }
}
