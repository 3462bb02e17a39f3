/*
 * A corrected salary certificate's document id per employee and year (sal_rectificate), as RectificateDao reads
 * and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class Rectificate : ModelBase<int>
    {
        public override int Id { get; set; }
        public int FkEmployeeId { get; set; }
        public int Year { get; set; }
        public DateTime Inserted { get; set; }
        public Guid DocId { get; set; }
    }
}
