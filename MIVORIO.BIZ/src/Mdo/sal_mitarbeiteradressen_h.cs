/*
 * Maps one sal_mitarbeiteradressen_h row through XPO and declares IHistorizeable. It holds the
 * ints in fk_lohnlauf and fk_mitarbeiter, an address number, street, house number, two phone
 * fields, the ints in fk_plzort and fk_adresstyp, address flags, a sort order and a from and to
 * date. Its audit fields differ from the other tables: a nullable insert date plus user and
 * machine names as text, and no modify fields. Every setter goes through SetPropertyValue for
 * change tracking, and Id forwards to the generated key for BaseMDO<int> code.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Commons.API.DAL;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_mitarbeiteradressen_h : BaseMDO<int>, IHistorizeable
    {

        int fKeySalMitarbeiteradressenH;
        [Key(true)]
        [Persistent("key_sal_mitarbeiteradressen_h")]
        public int KeySalMitarbeiteradressenH
        {
            get { return fKeySalMitarbeiteradressenH; }
            set { SetPropertyValue<int>("KeySalMitarbeiteradressenH", ref fKeySalMitarbeiteradressenH, value); }
        }

        /// <summary>
        /// FkLohnlauf and FkMitarbeiter are plain ints with no XPO association, so nothing is
        /// loaded or checked through them here.
        /// </summary>
        int fFkLohnlauf;
        [Persistent("fk_lohnlauf")]
        public int FkLohnlauf
        {
            get { return fFkLohnlauf; }
            set { SetPropertyValue<int>("FkLohnlauf", ref fFkLohnlauf, value); }
        }

        int fFkMitarbeiter;
        [Persistent("fk_mitarbeiter")]
        public int FkMitarbeiter
        {
            get { return fFkMitarbeiter; }
            set { SetPropertyValue<int>("FkMitarbeiter", ref fFkMitarbeiter, value); }
        }

        /// <summary>
        /// Non-nullable int, so an unset address number is stored as 0.
        /// </summary>
        int fAdressnr;
        [Persistent("adressnr")]
        public int Adressnr
        {
            get { return fAdressnr; }
            set { SetPropertyValue<int>("Adressnr", ref fAdressnr, value); }
        }

        /// <summary>
        /// Text columns here are capped at 40 characters, HouseNr at 10; the setters do not trim
        /// longer values.
        /// </summary>
        string fZusatzbezeichnung;
        [Persistent("zusatzbezeichnung"), Size(40)]
        public string Zusatzbezeichnung
        {
            get { return fZusatzbezeichnung; }
            set { SetPropertyValue<string>("Zusatzbezeichnung", ref fZusatzbezeichnung, value); }
        }

        string fStrasse;
        [Persistent("strasse"), Size(40)]
        public string Strasse
        {
            get { return fStrasse; }
            set { SetPropertyValue<string>("Strasse", ref fStrasse, value); }
        }

        string fHouseNr;
        [Persistent(@"houseNr"), Size(10)]
        public string HouseNr
        {
            get { return fHouseNr; }
            set { SetPropertyValue<string>("HouseNr", ref fHouseNr, value); }
        }

        string fTelefon1;
        [Persistent("telefon1"), Size(40)]
        public string Telefon1
        {
            get { return fTelefon1; }
            set { SetPropertyValue<string>("Telefon1", ref fTelefon1, value); }
        }

        string fTelefon2;
        [Persistent("telefon2"), Size(40)]
        public string Telefon2
        {
            get { return fTelefon2; }
            set { SetPropertyValue<string>("Telefon2", ref fTelefon2, value); }
        }

        /// <summary>
        /// Nullable, unlike the two int links above, so an address may have no place or type.
        /// </summary>
        int? fFkPlzort;
        [Persistent("fk_plzort")]
        public int? FkPlzort
        {
            get { return fFkPlzort; }
            set { SetPropertyValue<int?>("FkPlzort", ref fFkPlzort, value); }
        }

        int? fFkAdresstyp;
        [Persistent("fk_adresstyp")]
        public int? FkAdresstyp
        {
            get { return fFkAdresstyp; }
            set { SetPropertyValue<int?>("FkAdresstyp", ref fFkAdresstyp, value); }
        }

        /// <summary>
        /// ColumnDbDefaultValue sets the column default to 0 in the schema. XPO writes the
        /// property's own value on insert, and the C# default is also 0, so both give the same
        /// result.
        /// </summary>
        int fLohnblattadresse;
        [Persistent("lohnblattadresse"), ColumnDbDefaultValue("((0))")]
        public int Lohnblattadresse
        {
            get { return fLohnblattadresse; }
            set { SetPropertyValue<int>("Lohnblattadresse", ref fLohnblattadresse, value); }
        }

        /// <summary>
        /// Qstadresse is nullable while Lohnblattadresse is not, so only this flag can be left
        /// unset.
        /// </summary>
        int? fQstadresse;
        [Persistent("qstadresse")]
        public int? Qstadresse
        {
            get { return fQstadresse; }
            set { SetPropertyValue<int?>("Qstadresse", ref fQstadresse, value); }
        }

        /// <summary>
        /// Non-nullable with a schema default of 0, so rows with no order set all sort at 0.
        /// </summary>
        int fSortorder;
        [Persistent("sortorder"), ColumnDbDefaultValue("((0))")]
        public int Sortorder
        {
            get { return fSortorder; }
            set { SetPropertyValue<int>("Sortorder", ref fSortorder, value); }
        }

        /// <summary>
        /// Fromdate and Todate are both nullable and the setters do not check their order, so
        /// open-ended or reversed ranges are stored as given.
        /// </summary>
        DateTime? fFromdate;
        [Persistent("fromdate")]
        public DateTime? Fromdate
        {
            get { return fFromdate; }
            set { SetPropertyValue<DateTime?>("Fromdate", ref fFromdate, value); }
        }

        DateTime? fTodate;
        [Persistent("todate")]
        public DateTime? Todate
        {
            get { return fTodate; }
            set { SetPropertyValue<DateTime?>("Todate", ref fTodate, value); }
        }

        /// <summary>
        /// Nullable, so a row can exist without an insert date.
        /// </summary>
        DateTime? fInsertdate;
        [Persistent("insertdate")]
        public DateTime? Insertdate
        {
            get { return fInsertdate; }
            set { SetPropertyValue<DateTime?>("Insertdate", ref fInsertdate, value); }
        }

        /// <summary>
        /// Insertuser and Insertmachine are unlimited text rather than an int user id as in the
        /// other tables.
        /// </summary>
        string fInsertuser;
        [Persistent("insertuser"), Size(-1)]
        public string Insertuser
        {
            get { return fInsertuser; }
            set { SetPropertyValue<string>("Insertuser", ref fInsertuser, value); }
        }

        string fInsertmachine;
        [Persistent("insertmachine"), Size(-1)]
        public string Insertmachine
        {
            get { return fInsertmachine; }
            set { SetPropertyValue<string>("Insertmachine", ref fInsertmachine, value); }
        }

        public sal_mitarbeiteradressen_h(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Binds Id to KeySalMitarbeiteradressenH, so setting Id also raises the key's change
        /// notification.
        /// </summary>
        public override int Id
        {
            get
            {
                return KeySalMitarbeiteradressenH;
            }
            set
            {
                KeySalMitarbeiteradressenH = value;
            }
        }
    }
}
