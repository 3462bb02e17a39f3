/*
 * Holds the payee side of a payment: the employee key, the optional beneficiary with salutation
 * and address lines, and the employee's own name, address and personnel number. Equality is by
 * value over a few identifying fields.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System;

    public class Receiver
    {
        public int fk_mitarbeiter { get; set; }

        public int? beguenstigter { get; set; }
        public string beguenstigter_anrede1 { get; set; }
        public string beguenstigter_anrede2 { get; set; }
        public string beguenstigter_anrede3 { get; set; }
        public string beguenstigter_anrede4 { get; set; }
        public string beguenstigter_name { get; set; }
        public string beguenstigter_vorname { get; set; }
        public string beguenstigter_zusatz { get; set; }
        public string beguenstigter_strasse { get; set; }
        public string beguenstigter_houseNr { get; set; }
        public string beguenstigter_dtatext { get; set; }
        public string beguenstigter_plz { get; set; }
        public string beguenstigter_ort { get; set; }
        public string beguenstigter_land { get; set; }

        public string mitarbeiter_name { get; set; }
        public string mitarbeiter_vorname { get; set; }
        public string mitarbeiter_strasse { get; set; }
        public string mitarbeiter_houseNr { get; set; }
        public string mitarbeiter_plz { get; set; }
        public string mitarbeiter_ort { get; set; }
        public string mitarbeiter_land { get; set; }
        public string mitarbeiter_persnr { get; set; }

        protected bool Equals(Receiver other)
        {
            // Equal when employee key, beneficiary key, employee name, first name and country
            // match; addresses and beneficiary texts are ignored. other must be non-null, which
            // the public overload ensures.
            return fk_mitarbeiter == other.fk_mitarbeiter && beguenstigter == other.beguenstigter && mitarbeiter_name == other.mitarbeiter_name && mitarbeiter_vorname == other.mitarbeiter_vorname && mitarbeiter_land == other.mitarbeiter_land;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals a plain
            // Receiver.
            return obj.GetType() == this.GetType() && Equals((Receiver) obj);
        }

        public override int GetHashCode()
        {
            // Uses four of the five fields that Equals compares, so equal receivers always get
            // equal hash codes. Because the properties are settable, changing them after use as a
            // dictionary key makes the entry unfindable.
            return HashCode.Combine(fk_mitarbeiter, beguenstigter, mitarbeiter_name, mitarbeiter_vorname);
        }
    }
}
