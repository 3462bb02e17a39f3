/*
 * Maps one yearly wage entry to a persistent XPO object: each private field backs one public
 * property, and the session reads and writes those properties when loading and saving the row.
 * Links to the employee, firm, position, wage run and wage period are held as loaded objects. The
 * other keys stay plain numbers that this class never resolves. Every setter reports a real change
 * to the session before the object is saved, and Id is only a second name for the key, so no call
 * order is needed beyond constructing the object with a session.
 */
using System;
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Persisted yearly wage entry. Reference properties raise OnChanged themselves and value
    /// properties go through SetPropertyValue, so either way the session sees every edit.
    /// </summary>
    public class sal_jahr : BaseMDO<int>
    {
        /// <summary>
        /// Backing field for the primary key, read through both Key_Jahr and Id, so the two always
        /// report the same value.
        /// </summary>
        private int fKey_Jahr;
        /// <summary>
        /// The reference fields hold loaded objects rather than key numbers; null means the link is
        /// not set.
        /// </summary>
        private sal_mitarbeiter fFK_Pers;
        private sal_firma fFK_Firma;
        private sal_xxmitarbeiterstelle fFK_PersStelle;
        /// <summary>
        /// The int key fields hold raw numbers that nothing here looks up, and an unset one reads
        /// as 0, the same as a stored 0.
        /// </summary>
        private int fFK_Lohnart;
        private int fFK_KstNr;
        private int fKstSoll;
        private int fKstProzent;
        private int fFK_FibuSoll;
        private int fFK_FibuHaben;
        private int fFK_Sicht3;
        private int fFK_Sicht4;
        /// <summary>
        /// Nothing in this class derives Betrag from Einheit and Ansatz; each of the three is
        /// stored exactly as set.
        /// </summary>
        private double fEinheit;
        private double fAnsatz;
        private double fBetrag;
        private DateTime fdatum;
        private char fFixiert;
        /// <summary>
        /// ToString reads this field, and its null case is handled there.
        /// </summary>
        private sal_firmaLohnlaeufe fFK_LohnLauf;
        private sal_firmaLohnperioden fFK_LohnPeriode;
        private DateTime fberechnetamEff;
        private int ffk_vorerfassung;
        /// <summary>
        /// These two numbers and the two strings after them are stored independently; no setter
        /// keeps any of them in step with another.
        /// </summary>
        private double floblaeinheit;
        private double floblaansatz;
        private string floblaeinheittext;
        private string floblaansatztext;
        private int ffk_qst;
        private int ffaktor;

        /// <summary>
        /// string.Format uses the current culture, so under a German culture an Ansatz of 12.5
        /// prints as "12,5".
        /// </summary>
        public override string ToString()
        {
            // FK_LohnLauf may be null on an entry not yet assigned to a wage run; LL is then left
            // empty.
            return string.Format("sal_jahr[Lohnart:{0}, LL:{1}, Ansatz:{2}, Einheit:{3}, Betrag:{4}]", FK_Lohnart, FK_LohnLauf?.Id, Ansatz, Einheit, Betrag);
        }

        /// <summary>
        /// Id is an alias of Key_Jahr, so setting Id goes through the Key_Jahr setter and is
        /// tracked the same way.
        /// </summary>
        public override int Id
        {
            get { return Key_Jahr; }
            set { Key_Jahr = value; }
        }

        /// <summary>
        /// Key() without arguments does not turn on automatic key generation, so the caller has to
        /// assign Key_Jahr or Id before the entry is saved.
        /// </summary>
        [Key()]
        public int Key_Jahr
        {
            get { return fKey_Jahr; }
            // SetPropertyValue stores the value and reports a change only when the new value
            // differs from the old one, so setting 5 over 5 tracks nothing.
            set { SetPropertyValue<int>(nameof(Key_Jahr), ref fKey_Jahr, value); }
        }

        public sal_mitarbeiter FK_Pers
        {
            get { return this.fFK_Pers; }
            set
            {
                // The old value is captured before the field is overwritten so that OnChanged can
                // report both the old and the new value.
                sal_mitarbeiter oldValue = this.fFK_Pers;
                // Compares by reference, so assigning the same object again raises no change
                // notification.
                if ((oldValue != value))
                {
                    this.fFK_Pers = value;
                    // OnChanged runs after the field is assigned, so a listener that reads FK_Pers
                    // during the notification already sees the new object.
                    this.OnChanged("FK_Pers", oldValue, value);
                }
            }
        }

        public sal_firma FK_Firma
        {
            get { return this.fFK_Firma; }
            set
            {
                sal_firma oldValue = this.fFK_Firma;
                if ((oldValue != value))
                {
                    this.fFK_Firma = value;
                    this.OnChanged("FK_Firma", oldValue, value);
                }
            }
        }

        public sal_xxmitarbeiterstelle FK_PersStelle
        {
            get { return this.fFK_PersStelle; }
            set
            {
                sal_xxmitarbeiterstelle oldValue = this.fFK_PersStelle;
                if ((oldValue != value))
                {
                    this.fFK_PersStelle = value;
                    this.OnChanged("FK_PersStelle", oldValue, value);
                }
            }
        }

        public int FK_Lohnart
        {
            get { return this.fFK_Lohnart; }
            // Although named like a foreign key, this is a bare int, so no related object is
            // loaded or checked when it is set.
            set { SetPropertyValue<int>(nameof(FK_Lohnart), ref fFK_Lohnart, value); }
        }

        public int FK_KstNr
        {
            get { return this.fFK_KstNr; }
            set { SetPropertyValue<int>(nameof(FK_KstNr), ref fFK_KstNr, value); }
        }

        public int KstSoll
        {
            get { return this.fKstSoll; }
            set { SetPropertyValue<int>(nameof(KstSoll), ref fKstSoll, value); }
        }

        /// <summary>
        /// Stored as a whole number, so a share of 33.5 percent cannot be kept; it must be rounded
        /// before assignment.
        /// </summary>
        public int KstProzent
        {
            get { return this.fKstProzent; }
            set { SetPropertyValue<int>(nameof(KstProzent), ref fKstProzent, value); }
        }

        public int FK_FibuSoll
        {
            get { return this.fFK_FibuSoll; }
            set { SetPropertyValue<int>(nameof(FK_FibuSoll), ref fFK_FibuSoll, value); }
        }

        public int FK_FibuHaben
        {
            get { return this.fFK_FibuHaben; }
            set { SetPropertyValue<int>(nameof(FK_FibuHaben), ref fFK_FibuHaben, value); }
        }

        public int FK_Sicht3
        {
            get { return this.fFK_Sicht3; }
            set { SetPropertyValue<int>(nameof(FK_Sicht3), ref fFK_Sicht3, value); }
        }

        public int FK_Sicht4
        {
            get { return this.fFK_Sicht4; }
            set { SetPropertyValue<int>(nameof(FK_Sicht4), ref fFK_Sicht4, value); }
        }

        public double Einheit
        {
            get { return this.fEinheit; }
            set { SetPropertyValue<double>(nameof(Einheit), ref fEinheit, value); }
        }

        public double Ansatz
        {
            get { return this.fAnsatz; }
            // Uses a literal name where the other setters use nameof, so renaming Ansatz also
            // needs this string changed by hand.
            set { SetPropertyValue<double>("Ansatz", ref fAnsatz, value); }
        }

        public double Betrag
        {
            get { return this.fBetrag; }
            set { SetPropertyValue<double>(nameof(Betrag), ref fBetrag, value); }
        }

        public System.DateTime datum
        {
            get { return this.fdatum; }
            set { SetPropertyValue<DateTime>(nameof(datum), ref fdatum, value); }
        }

        /// <summary>
        /// A char field whose default is '\0' until set.
        /// </summary>
        public char Fixiert
        {
            get { return this.fFixiert; }
            set { SetPropertyValue<char>(nameof(Fixiert), ref fFixiert, value); }
        }

        /// <summary>
        /// Compared by reference like the other links, so a second instance of the same wage run,
        /// loaded separately, counts as a change.
        /// </summary>
        public sal_firmaLohnlaeufe FK_LohnLauf
        {
            get { return this.fFK_LohnLauf; }
            set
            {
                sal_firmaLohnlaeufe oldValue = this.fFK_LohnLauf;
                if ((oldValue != value))
                {
                    this.fFK_LohnLauf = value;
                    this.OnChanged("FK_LohnLauf", oldValue, value);
                }
            }
        }

        public sal_firmaLohnperioden FK_LohnPeriode
        {
            get { return this.fFK_LohnPeriode; }
            set
            {
                sal_firmaLohnperioden oldValue = this.fFK_LohnPeriode;
                if ((oldValue != value))
                {
                    this.fFK_LohnPeriode = value;
                    this.OnChanged("FK_LohnPeriode", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Non-nullable, so an entry never stamped reads as DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime berechnetamEff
        {
            get { return this.fberechnetamEff; }
            set { SetPropertyValue<DateTime>(nameof(berechnetamEff), ref fberechnetamEff, value); }
        }

        public int fk_vorerfassung
        {
            get { return this.ffk_vorerfassung; }
            set { SetPropertyValue<int>(nameof(fk_vorerfassung), ref ffk_vorerfassung, value); }
        }

        public double loblaeinheit
        {
            get { return this.floblaeinheit; }
            set { SetPropertyValue<double>(nameof(loblaeinheit), ref floblaeinheit, value); }
        }

        public double loblaansatz
        {
            get { return this.floblaansatz; }
            set { SetPropertyValue<double>(nameof(loblaansatz), ref floblaansatz, value); }
        }

        public string loblaeinheittext
        {
            get { return this.floblaeinheittext; }
            set { SetPropertyValue<string>(nameof(loblaeinheittext), ref floblaeinheittext, value); }
        }

        public string loblaansatztext
        {
            get { return this.floblaansatztext; }
            set { SetPropertyValue<string>(nameof(loblaansatztext), ref floblaansatztext, value); }
        }

        public int fk_qst
        {
            get { return this.ffk_qst; }
            set { SetPropertyValue<int>(nameof(fk_qst), ref ffk_qst, value); }
        }

        /// <summary>
        /// An int, so only whole multipliers can be stored here, unlike the double-valued amounts
        /// above.
        /// </summary>
        public int faktor
        {
            get { return this.ffaktor; }
            set { SetPropertyValue<int>(nameof(faktor), ref ffaktor, value); }
        }

        /// <summary>
        /// All constructors leave the fields at their CLR defaults: 0, null, DateTime.MinValue and
        /// '\0'.
        /// </summary>
        public sal_jahr(Session session) : base(session)
        {
        }

        /// <summary>
        /// Binds to Session.DefaultSession, so objects made this way live outside any session the
        /// caller passes around.
        /// </summary>
        public sal_jahr() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not for rows loaded from the
        /// database, so defaults set here would not overwrite stored values; this override sets
        /// none.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }
}
