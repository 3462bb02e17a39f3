/*
 * Model objects for import log entries and for per-payroll-run tax code history, both keyed by an
 * int Id through ModelBase<int>. ImportLog is built either empty or copied from a sal_importlog
 * record. MitQstCodeHistoryModel has no constructor of its own and is filled only through its
 * setters.
 */
using System;
using MIVORIO.BIZ.Mdo;

namespace MIVORIO.BIZ.Model
{
    public class ImportLog : MIVORIO.BIZ.Dao.ModelBase<int>
    {
        public ImportLog() { }

        /// <summary>
        /// Copies the record field by field. The record's Insert and Update user and date fields
        /// map onto the Created and Updated audit properties. Data is not copied and stays null.
        /// </summary>
        public ImportLog(sal_importlog source)
        {
            this.Id = source.Id;
            this.CreatedBy = source.Insertuser;
            this.CreatedOn = source.Insertdate;
            this.UpdatedBy = source.Updateuser;
            this.UpdatedOn = source.Updatedate;
            this.Source = source.Source;
            this.Typ = source.Typ;
            this.Errors = source.Errors;
            this.Filename = source.Filename;
        }

        public override int Id { get; set; }

        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        /// <summary>
        /// Left unset by the copying constructor, so it is null unless assigned separately.
        /// </summary>
        public byte[] Data { get; set; }

        public string Source { get; set; }
        public string Typ { get; set; }
        public string Errors { get; set; }
        public string Filename { get; set; }
    }

    /// <summary>
    /// One row of tax code history, tied to an employee by FkMitarbeiter and to a payroll run by
    /// Fklohnlauf.
    /// </summary>
    public class MitQstCodeHistoryModel : MIVORIO.BIZ.Dao.ModelBase<int>
    {
        public override int Id { get; set; }

        public bool Nebenerwerb { get; set; }

        public bool NachzahlungAlsKorr { get; set; }

        public int FK_qst { get; set; }

        public int? CHTage { get; set; }

        public int Fklohnlauf { get; set; }

        public int FkMitarbeiter { get; set; }

        public int? FkQstort { get; set; }

        public string QstCode { get; set; }

        public int Kinder { get; set; }

        public int Sonderfall { get; set; }

        public int? Canton { get; set; }

        public int? FkFiliale { get; set; }

        public string PlaceOfBirth { get; set; }

        public string TaxID { get; set; }

        public DateTime? CrossborderValidAsOf { get; set; }
        /// <summary>
        /// Shows only the id, employee key and payroll-run key, which is enough to pick out a row
        /// in log output.
        /// </summary>
        public override string ToString()
        {
            return $"MitQstCodeHistoryModel[Id:{Id},FK_Mitarbeiter:{FkMitarbeiter},Fklohnlauf:{Fklohnlauf}]";
        }
    }
}
