/*
 * Maps one row of sal_template_lohnart_mappings to an XPO persistent object. Each row pairs an
 * FK_lohnlauf_template integer, meant for a sal_lohnlauf_template key, with an FK_lohnart integer,
 * and adds modification and insert audit columns. The audit columns match the ones on
 * sal_lohnlauf_template. Id forwards to KeySalTemplateLohnartMappings, and every setter reports
 * its change to the owning Session.
 */
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using System;

namespace MIVORIO.BIZ.Mdo
{

    public class sal_template_lohnart_mappings : BaseMDO<int>
    {
        /// <summary>
        /// XPO needs this constructor to create and load instances within a session.
        /// </summary>
        public sal_template_lohnart_mappings(Session session) : base(session) { }
        /// <summary>
        /// Runs only for new objects; both link columns start at 0 until set.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards to KeySalTemplateLohnartMappings, so there is one key column.
        /// </summary>
        public override int Id
        {
             get { return KeySalTemplateLohnartMappings; }
             set { KeySalTemplateLohnartMappings = value; }
        }

        private int fKeySalTemplateLohnartMappings;
        [Key(true)]
        [Persistent(@"key_sal_template_lohnart_mappings")]
        public int KeySalTemplateLohnartMappings
        {
            get { return fKeySalTemplateLohnartMappings; }
            set { SetPropertyValue<int>(nameof(KeySalTemplateLohnartMappings), ref fKeySalTemplateLohnartMappings, value); }
        }
        /// <summary>
        /// Both link columns are plain ints, not XPO associations. The class declares no unique
        /// index, so the same template and lohnart pair can be stored more than once.
        /// </summary>
        private int fFKLohnlaufTemplate;
        [Persistent(@"FK_lohnlauf_template")]
        public int FKLohnlaufTemplate
        {
            get { return fFKLohnlaufTemplate; }
            set { SetPropertyValue<int>(nameof(FKLohnlaufTemplate), ref fFKLohnlaufTemplate, value); }
        }
        private int fFKLohnart;
        [Persistent(@"FK_lohnart")]
        public int FKLohnart
        {
            get { return fFKLohnart; }
            set { SetPropertyValue<int>(nameof(FKLohnart), ref fFKLohnart, value); }
        }
        /// <summary>
        /// Nullable, so a mapping that was never modified keeps null here; only the column's casing
        /// differs from the property.
        /// </summary>
        private DateTime? fModifiziertam;
        [Persistent(@"ModifiziertAm")]
        public DateTime? Modifiziertam
        {
            get { return fModifiziertam; }
            set { SetPropertyValue<DateTime?>(nameof(Modifiziertam), ref fModifiziertam, value); }
        }
        private string fModifiziertvon;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"ModifiziertVon")]
        public string Modifiziertvon
        {
            get { return fModifiziertvon; }
            set { SetPropertyValue<string>(nameof(Modifiziertvon), ref fModifiziertvon, value); }
        }
        /// <summary>
        /// Like the modification pair, both insert columns are nullable and stay null unless the
        /// caller fills them.
        /// </summary>
        private DateTime? fInsertdate;
        [Persistent(@"insertdate")]
        public DateTime? Insertdate
        {
            get { return fInsertdate; }
            set { SetPropertyValue<DateTime?>(nameof(Insertdate), ref fInsertdate, value); }
        }
        private string fInsertuser;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"insertuser")]
        public string Insertuser
        {
            get { return fInsertuser; }
            set { SetPropertyValue<string>(nameof(Insertuser), ref fInsertuser, value); }
        }
    }

}
