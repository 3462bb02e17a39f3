using MIVORIO.BIZ.Mdo;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Model that represents the following tables:
    /// - sal_qstnebenbesch
    /// </summary>
    public class QstNebenbeschäftigung
    {
        public QstNebenbeschäftigung()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz mit benötigten Attributen
        /// </summary>
        /// <param name="source">Eine Quelleninstanz mit einigen benötigten</param>
        /// <param name="ll">Eine Lohnlauf-Instanz</param>
        public QstNebenbeschäftigung(sal_qstnebenbesch source, sal_firmaLohnlaeufe ll)
        {
            Id = source.Id;
            Typ = (NebenbeschType) source.Typ;
            MitarbeiterId = source.FKMitarbeiterId;
            FKLohnlauf = ll;
            Pensum = source.Pensum;
            QstLohn = source.Qstlohn;
        }

        /// <summary>
        /// Id of the 'QstNebenbeschäftigung' object
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Typ of the 'QstNebenbeschäftigung' object
        /// </summary>
        public NebenbeschType Typ { get; set; }

        /// <summary>
        /// Pensum of the secondary activity
        /// </summary>
        public double? Pensum { get; set; }

        /// <summary>
        /// QstLohn of the secondary activity
        /// </summary>
        public double? QstLohn { get; set; }

        /// <summary>
        /// The employee's id
        /// </summary>
        public int MitarbeiterId { get; set; }

        /// <summary>
        /// The FK reference to sal_firmalohnläufe
        /// </summary>
        public sal_firmaLohnlaeufe FKLohnlauf { get; set; }

        /// <summary>
        /// Dereferences FKLohnlauf, so this throws when the instance was built with the
        /// parameterless constructor and no payroll run was assigned.
        /// </summary>
        public override string ToString()
        {
            return
                $"QstNebenbeschäftigung[Id:{Id}, LL:{FKLohnlauf.abrechnungsdatum:dd.MM.yyyy}, Pensum:{Pensum}, QstLohn:{QstLohn}, NebenbeschType:{Typ}]";
        }
    }
}
