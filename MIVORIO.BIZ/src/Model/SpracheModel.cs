/*
 * Describes one language entry with four labels and a Kürzel. Both filling constructors pass each
 * string through Helper.SecureTrim, one reading a sal_Sprachen row and one taking the values
 * directly. Id has only a getter, so it is fixed once construction ends.
 */
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    public class SpracheModel : I18nBezeichnung
    {
        /// <summary>
        /// Leaves Id at 0 and every string null, and Id cannot be set afterwards.
        /// </summary>
        public SpracheModel()
        {
        }

        /// <summary>
        /// The source is read without a null check, so it must not be null.
        /// </summary>
        public SpracheModel(sal_Sprachen source)
        {
            Id = source.Key_Sprache;
            Bezeichnung0 = Helper.SecureTrim(source.Bezeichnung0);
            Bezeichnung1 = Helper.SecureTrim(source.Bezeichnung1);
            Bezeichnung2 = Helper.SecureTrim(source.Bezeichnung2);
            Bezeichnung3 = Helper.SecureTrim(source.Bezeichnung3);
            Kürzel = Helper.SecureTrim(source.kuerzel);
        }

        public SpracheModel(int id, string bezeichnung0, string bezeichnung1, string bezeichnung2, string bezeichnung3, string kuerzel)
        {
            Id = id;
            Bezeichnung0 = Helper.SecureTrim(bezeichnung0);
            Bezeichnung1 = Helper.SecureTrim(bezeichnung1);
            Bezeichnung2 = Helper.SecureTrim(bezeichnung2);
            Bezeichnung3 = Helper.SecureTrim(bezeichnung3);
            Kürzel = Helper.SecureTrim(kuerzel);
        }

        public int Id { get; }

        public string Bezeichnung0 { get; set; }

        public string Bezeichnung1 { get; set; }

        public string Bezeichnung2 { get; set; }

        public string Bezeichnung3 { get; set; }

        public string Kürzel { get; set; }

        public override string ToString()
        {
            // Only Bezeichnung0 of the four labels is printed.
            return $"SpracheModel[ Id:{Id}, Bezeichnung:{Bezeichnung0}, Kürzel:{Kürzel}]";
        }
    }
}
