namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Enthält die Informationen zu einer sekundären Aktivität (Model)
    /// </summary>
    public class QstNebenbeschäftigungsItem
    {
        /// <summary>
        /// Flat view of one secondary activity. FKQstNebenBeschäftigungId refers to the Id of a
        /// QstNebenbeschäftigung.
        /// </summary>
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public double? Pensum { get; set; }

        public double? QstLohn { get; set; }

        public int MitarbeiterId { get; set; }

        public int FKQstNebenBeschäftigungId { get; set; }
    }
}
