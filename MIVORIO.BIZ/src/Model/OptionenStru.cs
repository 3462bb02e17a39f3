/*
 * Groups per-firm option values keyed by fk_firma: DTA fields, five numbered path slots,
 * net-calculation settings, display and short-code flags, an external connection block, a report
 * language and notification delays. It is a plain data holder with no logic or validation.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class OptionenStru
    {
        public Int32 fk_firma { get; set; }
        public String dtaauftraggeber { get; set; }
        public String dtaabsender { get; set; }
        public String dtatransaktionsnr { get; set; }
        /// <summary>
        /// Each pfadNaktiv is a nullable int paired by number with the string pfadN; nothing here
        /// links the two, so a reader must check both, and null is distinct from 0.
        /// </summary>
        public Nullable<Int32> pfad1aktiv { get; set; }
        public Nullable<Int32> pfad2aktiv { get; set; }
        public Nullable<Int32> pfad3aktiv { get; set; }
        public Nullable<Int32> pfad4aktiv { get; set; }
        public Nullable<Int32> pfad5aktiv { get; set; }
        public String pfad1 { get; set; }
        public String pfad2 { get; set; }
        public String pfad3 { get; set; }
        public String pfad4 { get; set; }
        public String pfad5 { get; set; }
        public Nullable<Int32> nettodurchlaeufe { get; set; }
        public Nullable<Double> nettoabweichung { get; set; }
        public Nullable<Int32> abeintrittstag { get; set; }
        public Nullable<Int32> fk_leitwaehrung { get; set; }
        public Nullable<Int32> dtasalaerzahlung { get; set; }
        public String dtaext { get; set; }
        public bool LAperDef { get; set; }
        public bool LALinks { get; set; }
        public bool LANettolNichtAutoRechnen { get; set; }
        public String PersNrFormat { get; set; }
        /// <summary>
        /// The connection block keeps its address, login, password, client id, number range,
        /// document group, SSL flag, GUID and connection type as separate plain properties.
        /// </summary>
        public bool TopalAktiv { get; set; }
        public String TopalIP { get; set; }
        public String TopalLogin { get; set; }
        public String TopalPW { get; set; }
        public Int32? TopalClientID { get; set; }
        public bool KuerzelEindeutig { get; set; }
        public bool KuerzelGrossKlein { get; set; }
        public bool NettoLohnausgleichAktiv { get; set; }
        public String LeistDrittLohnarten { get; set; }
        public Int32 LeistDrittAusgleichsLoa { get; set; }
        public Int32? TopalNumKreisID { get; set; }
        public String TopalBelegGrp { get; set; }
        public Language? reportSprache { get; set; }
        public bool TopalSSL { get; set; }
        public Guid? TopalGUID { get; set; }

        /// <summary>
        /// Three independent delays for info, warning and error; their unit is not fixed by this
        /// class, and as plain ints they start at 0.
        /// </summary>
        public Int32 NotifInfoDelay { get; set; }
        public Int32 NotifWarnDelay { get; set; }
        public Int32 NotifErrorDelay { get; set; }

        public Int32 TopalConnType { get; set; }

    }
}
