/*
 * Declares data access for sal_document records, adding an owner-scoped query on top of IDao.
 */
using System.Collections.Generic;
using Commons.API.DAL;
using DevExpress.Xpo;
using DocumentService.API.Model;
using DocumentService.DAL.Mdo;

namespace DocumentService.DAL.API {
    internal interface IDocumentMetadataDao : IDao<sal_document> {
        /// <summary>
        /// The caller supplies the XPO Session the lookup runs in.
        /// </summary>
        List<sal_document> GetAllDocuments(Session session, IDocOwner owner);
    }
}
