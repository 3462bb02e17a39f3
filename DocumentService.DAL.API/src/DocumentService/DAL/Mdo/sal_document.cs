/*
 * Maps one row of document metadata through XPO. Every persistent setter goes through
 * SetPropertyValue, so the owning session sees the change and writes it on save. Id is an unmapped
 * alias for the key and serves the IMdo side. The two FK columns are plain nullable ints rather
 * than object references, so loading a row loads no related objects.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using System;

namespace DocumentService.DAL.Mdo
{
    /// <summary>
    /// Metadata row of a stored document; Id forwards to the key column.
    /// </summary>
    public class sal_document : XPLiteObject, IMdo
    {
        /// <summary>
        /// XPO needs this session constructor both to load existing rows and to create new ones.
        /// </summary>
        public sal_document(Session session) : base(session) { }

        private int fSalDocumentId;
        [Key(true)]
        [Persistent(@"sal_document_id")]
        public int SalDocumentId
        {
            get { return fSalDocumentId; }
            set { SetPropertyValue<int>(nameof(SalDocumentId), ref fSalDocumentId, value); }
        }

        /// <summary>
        /// NonPersistent keeps Id out of the mapping; writing Id writes the key column through
        /// SalDocumentId.
        /// </summary>
        [NonPersistent]
        public int Id
        {
            get { return SalDocumentId; }
            set { SalDocumentId = value; }
        }

        private DateTime fCreatedOn;
        [Persistent(@"created_on")]
        public DateTime CreatedOn
        {
            get { return fCreatedOn; }
            set { SetPropertyValue<DateTime>(nameof(CreatedOn), ref fCreatedOn, value); }
        }

        private DateTime? fUpdatedOn;
        [Persistent(@"updated_on")]
        public DateTime? UpdatedOn
        {
            get { return fUpdatedOn; }
            set { SetPropertyValue<DateTime?>(nameof(UpdatedOn), ref fUpdatedOn, value); }
        }

        private int? fFkCreatedBy;
        [Persistent(@"FK_created_by")]
        public int? FKCreatedBy
        {
            get { return fFkCreatedBy; }
            set { SetPropertyValue<int?>(nameof(FKCreatedBy), ref fFkCreatedBy, value); }
        }

        private int? fFkUpdatedBy;
        [Persistent(@"FK_updated_by")]
        public int? FKUpdatedBy
        {
            get { return fFkUpdatedBy; }
            set { SetPropertyValue<int?>(nameof(FKUpdatedBy), ref fFkUpdatedBy, value); }
        }
    }
}
