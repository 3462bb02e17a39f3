/*
 * Plain record of one organisation code entry with its key, run and firm references, a kuerzel and
 * the four Bezeichnung variants of I18nBezeichnung.
 */
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    public class OrganisationscodesStruct : I18nBezeichnung
    {
        public int key_orgcode { get; set; }
        public int fk_lohnlauf { get; set; }
        public int fk_firma { get; set; }
        public string kuerzel { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
    }
}
