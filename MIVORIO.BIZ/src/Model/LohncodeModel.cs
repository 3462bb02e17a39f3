/*
 * Builds a numbered entry with four Bezeichnung variants, either from several source types or from
 * explicit values. The sources are code rows, SpracheModel, sal_Sprachen and sal_familienak. The
 * entry is keyed by a LohncodesKey through ModelBase. Constructors from a single-text source copy
 * that one bezeichnung into all four slots, so every variant reads the same. The language and
 * explicit-value constructors keep four distinct texts. ToString returns whichever variant
 * I18nUtils.GetBezeichnung selects.
 */
using System;
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class LohncodeModel : ModelBase<LohncodesKey>, I18nBezeichnung
    {
        public LohncodeModel()
        {
        }

        public LohncodeModel(FirmareslohncodeCodes s)
        {
            // Only lohncodenr and the texts are set; Id keeps its default here, as in every
            // constructor except the LohncodesKey one.
            lohncodenr = s.ResLohncodeWert;
            Bezeichnung0 = s.bezeichnung;
            Bezeichnung1 = s.bezeichnung;
            Bezeichnung2 = s.bezeichnung;
            Bezeichnung3 = s.bezeichnung;
        }

		public LohncodeModel(FirmareslohncodepersCodes s)
		{
			lohncodenr = s.ResLohncodeWert;
			Bezeichnung0 = s.bezeichnung;
			Bezeichnung1 = s.bezeichnung;
			Bezeichnung2 = s.bezeichnung;
			Bezeichnung3 = s.bezeichnung;
		}

        public LohncodeModel(SpracheModel s)
		{
			lohncodenr = s.Id;
			Bezeichnung0 = s.Bezeichnung0;
			Bezeichnung1 = s.Bezeichnung1;
			Bezeichnung2 = s.Bezeichnung2;
			Bezeichnung3 = s.Bezeichnung3;
		}

        public LohncodeModel(sal_Sprachen s)
        {
            lohncodenr = s.Key_Sprache;
            // Only the sal_Sprachen and sal_familienak constructors trim with SecureTrim; the two
            // code-row constructors and the SpracheModel one copy text untrimmed.
            Bezeichnung0 = s.Bezeichnung0.SecureTrim();
            Bezeichnung1 = s.Bezeichnung1.SecureTrim();
            Bezeichnung2 = s.Bezeichnung2.SecureTrim();
            Bezeichnung3 = s.Bezeichnung3.SecureTrim();
        }

        public LohncodeModel(sal_familienak fak)
        {
            lohncodenr = fak.key_familienak;
            Bezeichnung0 = fak.bezeichnung.SecureTrim();
            Bezeichnung1 = fak.bezeichnung.SecureTrim();
            Bezeichnung2 = fak.bezeichnung.SecureTrim();
            Bezeichnung3 = fak.bezeichnung.SecureTrim();
        }

        public LohncodeModel(Int32 nr,
                             String bez0,
                             String bez1,
                             String bez2,
                             String bez3)
        {
            lohncodenr = nr;
            Bezeichnung0 = bez0;
            Bezeichnung1 = bez1;
            Bezeichnung2 = bez2;
            Bezeichnung3 = bez3;
        }

        public LohncodeModel(LohncodesKey key,
                             String bez0,
                             String bez1,
                             String bez2,
                             String bez3)
        {
            // The only constructor that sets Id; lohncodenr is read from the key, so the two agree
            // here but are separate properties and can drift if either is set later.
            this.Id = key;
            lohncodenr = key.lohncodenr;
            Bezeichnung0 = bez0;
            Bezeichnung1 = bez1;
            Bezeichnung2 = bez2;
            Bezeichnung3 = bez3;
        }

        public Int32 lohncodenr { get; set; }
        public String Bezeichnung0 { get; set; }
        public String Bezeichnung1 { get; set; }
        public String Bezeichnung2 { get; set; }
        public String Bezeichnung3 { get; set; }

        public override LohncodesKey Id { get; set; }

        public override string ToString()
        {
            return I18nUtils.GetBezeichnung(this);
        }
    }
}
