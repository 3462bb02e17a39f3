/*
 * Turns one stored ledger-mapping row into a model whose Id is a composite Key of firm, config
 * structure, org code value and Lohnart. The model also carries the nullable FibuSoll and
 * FibuHaben account ids and the edit stamps.
 */
using System;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class FibuConfigOrganization : ModelBase<Key>
    {
        public FibuConfigOrganization()
        {
        }

        /// <summary>
        /// Expects source, source.key and its fk_config to be non-null, since the Key is read from
        /// them without checks.
        /// </summary>
        public FibuConfigOrganization(sal_fibuconfigorganisation source)
        {
            Id = new Key()
            {
                LoaFirmaId = source.key.fk_loafirma,
                FibuconfigbasisStructId = source.key.fk_config.key_config,
                LohncodeOrgValue = source.key.lohncode_org_value,
                Lohnart = source.key.fk_loa
            };
            EditedAt = source.mutiertam;
            EditedBy = source.mutiertvon;
            FibuHaben = source.fk_fibuhaben;
            FibuSoll = source.fk_fibusoll;
        }

        public override Key Id { get; set; }
        public int? FibuSoll { get; set; }
        public int? FibuHaben { get; set; }
        public int? EditedBy { get; set; }
        public DateTime? EditedAt { get; set; }
    }

    /// <summary>
    /// A plain class with no Equals override, so two Keys holding equal values compare unequal by
    /// reference.
    /// </summary>
    public class Key
    {
        public int LoaFirmaId { get; set; }
        public int LohncodeOrgValue { get; set; }
        public int Lohnart { get; set; }
        public int FibuconfigbasisStructId { get; set; }
    }
}
