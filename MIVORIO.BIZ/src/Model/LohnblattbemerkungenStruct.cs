/*
 * Carries four numbered remark texts for I18nBemerkung, a nullable immeranzeigen value and an
 * optional vortragenbis date, with no logic of its own.
 */
using System;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    public class LohnblattbemerkungenStruct : I18nBemerkung
    {
        public Nullable<int> immeranzeigen { get; set; }
        public String Bemerkung0 { get; set; }
        public String Bemerkung1 { get; set; }
        public String Bemerkung2 { get; set; }
        public String Bemerkung3 { get; set; }
        public Nullable<DateTime> vortragenbis { get; set; }
    }
}
