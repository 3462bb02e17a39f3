/*
 * Holds the wage statistics of one employment as plain settable properties, with no logic of its
 * own. ModelConverter copies all of these properties one to one into an IEmployeeStatistic, so a
 * property added here does not reach that result until the converter maps it.
 */
using Commons;
using MIVORIO.BIZ.Dao;
using AusbildungType = Commons.Ausbildung;

namespace Payroll.Model
{
    /// <summary>
    /// The wage statistics of one position (sal_stellestat).
    /// </summary>
    public class StelleStatisticModel : ModelBase<int>
    {
        public override int Id { get; set; }
        public int EmploymentId { get; set; }
        public Lohnvereinbarung? Lohnvereinbarung { get; set; }
        public LohnzahlungStatisticType? Lohnart { get; set; }
        public AusbildungType? Ausbildung { get; set; }
        public BeruflicheStellungType? BeruflicheStellung { get; set; }
        public int? Vertragsart { get; set; }
        public bool Monatslohn { get; set; }
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit; the
        /// converter maps this property to _13MonthlySalary.
        /// </summary>
        public bool _13Monatslohn { get; set; }
        public bool _14Monatslohn { get; set; }
        public bool Stdlohn { get; set; }
        public bool FeiertagsEntsch { get; set; }
        public bool FerienVergütung { get; set; }
        public bool WeitereLohnbestandsteile { get; set; }
        public bool VerliehenesPersonal { get; set; }
        public bool StammPersonal { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        public string Profiling0 { get; set; }
        public string Profiling1 { get; set; }
        public string Profiling2 { get; set; }
        public string Profiling3 { get; set; }
    }
}
