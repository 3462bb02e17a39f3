/*
 * Pairs a personnel number and name with a document id, as plain data.
 */
namespace MIVORIO.BIZ.Model
{
    public class DocIdItem
    {
        public string PersNr { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string DocId { get; set; }
    }
}
