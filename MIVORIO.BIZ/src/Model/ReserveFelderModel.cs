/*
 * Combines the sixteen ...Bez strings of one sal_zusatzfelderbezeichnungen definition with the
 * four values stored for it, either for Typ.Person or Typ.Stelle. Both mapping constructors copy
 * the same strings and take the values from an optional value row. They differ only in the value
 * row's type and in what Fk refers to, which Typ records. A missing value row leaves all four
 * values null.
 */
using System;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ.Model
{
    public class ReserveFelderModel
    {
        /// <summary>
        /// Leaves FeldNr and Fk at 0, Typ at its enum default, and every string and value null.
        /// </summary>
        public ReserveFelderModel()
        {
        }

        /// <summary>
        /// Fk receives the employee key passed in, not a key read from the value row. zusatzfeld
        /// and its key are dereferenced without ?., so both must be non-null. Example: for field 5
        /// of employee 120, FeldNr is 5, Fk is 120 and Typ is Person.
        /// </summary>
        public ReserveFelderModel(sal_zusatzfelderbezeichnungen zusatzfeld, sal_mitarbeiterzusatzfelderPers personZusatzFeld, int mitarbeiterKey)
        {
            FeldNr = zusatzfeld.key.key_zusatzfeld;
            Fk = mitarbeiterKey;
            // Typ names both this property and its enum type. C# resolves Typ.Person to the enum
            // member, so this sets the property to Person.
            Typ = Typ.Person;

            NumBez0 = zusatzfeld.num_bez0.SecureTrim();
            NumBez1 = zusatzfeld.num_bez1.SecureTrim();
            NumBez2 = zusatzfeld.num_bez2.SecureTrim();
            NumBez3 = zusatzfeld.num_bez3.SecureTrim();
            DatumBez0 = zusatzfeld.datum_bez0.SecureTrim();
            DatumBez1 = zusatzfeld.datum_bez1.SecureTrim();
            DatumBez2 = zusatzfeld.datum_bez2.SecureTrim();
            DatumBez3 = zusatzfeld.datum_bez3.SecureTrim();
            HiddenBez0 = zusatzfeld.hidden_bez0.SecureTrim();
            HiddenBez1 = zusatzfeld.hidden_bez1.SecureTrim();
            HiddenBez2 = zusatzfeld.hidden_bez2.SecureTrim();
            HiddenBez3 = zusatzfeld.hidden_bez3.SecureTrim();
            TextBez0 = zusatzfeld.text_bez0.SecureTrim();
            TextBez1 = zusatzfeld.text_bez1.SecureTrim();
            TextBez2 = zusatzfeld.text_bez2.SecureTrim();
            TextBez3 = zusatzfeld.text_bez3.SecureTrim();

            // ?. on the row short-circuits the whole chain. When personZusatzFeld is null,
            // WertText becomes null without SecureTrim being called, and the other three values
            // are null as well.
            WertNumerisch = personZusatzFeld?.wertnumerisch;
            WertDatum = personZusatzFeld?.wertdatum;
            WertHidden = personZusatzFeld?.werthidden;
            WertText = personZusatzFeld?.werttext.SecureTrim();
        }

        /// <summary>
        /// Same mapping for a sal_mitarbeiterzusatzfelder row. Here Fk is stelleKey and Typ is
        /// Stelle, so readers must check Typ before deciding which key Fk holds.
        /// </summary>
        public ReserveFelderModel(sal_zusatzfelderbezeichnungen zusatzfeld, sal_mitarbeiterzusatzfelder stelleZusatzFeld, int stelleKey)
        {
            FeldNr = zusatzfeld.key.key_zusatzfeld;
            Fk = stelleKey;
            Typ = Typ.Stelle;

            NumBez0 = zusatzfeld.num_bez0.SecureTrim();
            NumBez1 = zusatzfeld.num_bez1.SecureTrim();
            NumBez2 = zusatzfeld.num_bez2.SecureTrim();
            NumBez3 = zusatzfeld.num_bez3.SecureTrim();
            DatumBez0 = zusatzfeld.datum_bez0.SecureTrim();
            DatumBez1 = zusatzfeld.datum_bez1.SecureTrim();
            DatumBez2 = zusatzfeld.datum_bez2.SecureTrim();
            DatumBez3 = zusatzfeld.datum_bez3.SecureTrim();
            HiddenBez0 = zusatzfeld.hidden_bez0.SecureTrim();
            HiddenBez1 = zusatzfeld.hidden_bez1.SecureTrim();
            HiddenBez2 = zusatzfeld.hidden_bez2.SecureTrim();
            HiddenBez3 = zusatzfeld.hidden_bez3.SecureTrim();
            TextBez0 = zusatzfeld.text_bez0.SecureTrim();
            TextBez1 = zusatzfeld.text_bez1.SecureTrim();
            TextBez2 = zusatzfeld.text_bez2.SecureTrim();
            TextBez3 = zusatzfeld.text_bez3.SecureTrim();

            WertNumerisch = stelleZusatzFeld?.wertnumerisch;
            WertDatum = stelleZusatzFeld?.wertdatum;
            WertHidden = stelleZusatzFeld?.werthidden;
            WertText = stelleZusatzFeld?.werttext.SecureTrim();
        }

        public string NumBez0 { get; set; }

        public string NumBez1 { get; set; }

        public string NumBez2 { get; set; }

        public string NumBez3 { get; set; }

        public string DatumBez0 { get; set; }

        public string DatumBez1 { get; set; }

        public string DatumBez2 { get; set; }

        public string DatumBez3 { get; set; }

        public string HiddenBez0 { get; set; }

        public string HiddenBez1 { get; set; }

        public string HiddenBez2 { get; set; }

        public string HiddenBez3 { get; set; }

        public string TextBez0 { get; set; }

        public string TextBez1 { get; set; }

        public string TextBez2 { get; set; }

        public string TextBez3 { get; set; }

        public int FeldNr { get; set; }

        public int Fk { get; set; }

        public double? WertNumerisch { get; set; }

        public string WertText { get; set; }

        public DateTime? WertDatum { get; set; }

        public double? WertHidden { get; set; }

        public Typ Typ { get; set; }

        public override string ToString()
            => $"ReserveFelderModel[FK:{Fk}, FeldNr:{FeldNr}, Typ:{Typ}]";
    }
}
