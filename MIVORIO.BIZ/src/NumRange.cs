/*
 * Plain data holder for one number range within a fiscal year; ToString joins code and name for
 * display.
 */
namespace MIVORIO.BIZ
{
    public class NumRange : MIVORIO.BIZ.Fibu.API.INumRange
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public int CurrNum { get; set; }
        public int FiscalYearFID { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public int StartNum { get; set; }
        /// <summary>
        /// For example, code "A" and name "Sales" give "A - Sales".
        /// </summary>
        public override string ToString()
        {
            return Code + " - " + Name;
        }
    }
}
