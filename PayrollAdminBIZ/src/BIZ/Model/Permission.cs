/*
 * Plain data class for a permission. It has the common audit fields, an optional parent id for
 * nesting, a name, descriptions in four languages and the OldId.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class Permission : IPermission
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public int? ParentId { get; set; }
        public string Name { get; set; }
        public string DescriptionDE { get; set; }
        public string DescriptionEN { get; set; }
        public string DescriptionFR { get; set; }
        public string DescriptionIT { get; set; }
        /// <summary>
        /// Nullable; PermissionDefinition carries a field of the same name and type.
        /// </summary>
        public int? OldId { get; set; }
    }
}
