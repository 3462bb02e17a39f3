/*
 * A named template record that keeps its Content bytes alongside an MD5 byte array, plus the
 * shared Id and audit fields.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class DBTemplate : IDbTemplate
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public string Name { get; set; }
        public byte[] MD5 { get; set; }
        public byte[] Content { get; set; }
    }
}
