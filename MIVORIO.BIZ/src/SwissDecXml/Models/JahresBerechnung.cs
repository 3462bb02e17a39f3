/*
 * Plain record of a Betrag with Ansatz, an optional Einheit, a Fixiert flag and a VorerfassungKey;
 * ToString shows only Id and Betrag.
 */
namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class JahresBerechnung
    {
        public int Id { get; set; }
        public double Betrag { get; set; }
        public bool Fixiert { get; set; }
        public int VorerfassungKey { get; set; }
        public double Ansatz { get; set; }
        public double? Einheit { get; set; }

        public override string ToString()
        {
            return $"JahresBerechnung[Id:{this.Id}, Betrag:{this.Betrag}]";
        }
    }
}
