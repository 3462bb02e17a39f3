/*
 * Model audit contract; unlike IMdo, Id is nullable and user fields are CreatedBy/UpdatedBy.
 */
using System;

namespace Commons.API.Model
{
    public interface IModel
    {
        int? Id { get; set; }
        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }
        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }
    }
}
