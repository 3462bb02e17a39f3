/*
 * Copies one sal_fibuconfigorganisation record into a model whose Id is a four-part Key built from
 * the record's nested key. The record's Soll and Haben references and its edit stamps are copied
 * alongside.
 */
using System;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ.Model
{
    public class FibuConfigOrganization : ModelBase<Key>
    {
        public FibuConfigOrganization()
        {
        }

        /// <summary>
        /// The source, source.key and source.key.fk_config are all dereferenced unguarded, so each
        /// must be non-null.
        /// </summary>
        public FibuConfigOrganization(sal_fibuconfigorganisation source)
        {
            this.Id = new Key
            {
                LoaFirmaId = source.key.fk_loafirma,
                FibuconfigbasisStructId = source.key.fk_config.key_config,
                LohncodeOrgValue = source.key.lohncode_org_value,
                Lohnart = source.key.fk_loa
            };
            this.EditedAt = source.mutiertam;
            this.EditedBy = source.mutiertvon;
            this.FibuHaben = source.fk_fibuhaben;
            this.FibuSoll = source.fk_fibusoll;
        }

        public override Key Id { get; set; }
        public int? FibuSoll { get; set; }
        public int? FibuHaben { get; set; }
        public int? EditedBy { get; set; }
        public DateTime? EditedAt { get; set; }
    }

    /// <summary>
    /// Key overrides neither Equals nor GetHashCode, so two Key instances with equal fields still
    /// compare by reference.
    /// </summary>
    public class Key
    {
        public int LoaFirmaId { get; set; }
        public int LohncodeOrgValue { get; set; }
        public int Lohnart { get; set; }
        public int FibuconfigbasisStructId { get; set; }
    }
}
