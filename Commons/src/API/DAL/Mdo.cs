/*
 * Two persistence contracts: records with an integer Id plus creation and update audit fields, and
 * records carrying a Deleted flag.
 */
using DevExpress.Xpo;
using System;

namespace Commons.API.DAL
{
    public interface IMdo
    {
        int Id { get; set; }
        System.DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }
        int? FKCreatedBy { get; set; }
        int? FKUpdatedBy { get; set; }
    }

    public interface ISoftDeleteable
    {
        bool Deleted { get; set; }
    }
}
