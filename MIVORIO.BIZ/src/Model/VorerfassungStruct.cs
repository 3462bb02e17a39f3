/*
 * Holds one row of pre-entered payroll input: employee, position and wage-type keys, firm and
 * payroll run, quantity and rate values, validity and carry-forward dates, a label and an extra
 * line, and several integer keys. Two bool properties wrap the integer flag fields einheitnull and
 * ansatznull and read and write the same storage, so setting either form changes both. BizHelper
 * attributes mark some members with an alias and two members as excluded from copying.
 */
using System;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Model Klasse für eine Datenzeile der Vorerfassung
    /// </summary>
    public class VorerfassungStruct
    {
        [BizHelper.AliasAttribute("-1", "AS")]
        public int key_mitarbeiter { get; set; }

        public string FibuFreeText
        {
            get;
            set;
        }

        public int key_vorerfassung
        {
            get;
            set;
        }

        public int fk_mastelle
        {
            get;
            set;
        }

        public int fk_lohnart
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from copying. It adds no storage of its own because it only reads and writes
        /// einheitnull, which is a plain property.
        /// </summary>
        [BizHelper.DontCopyAttribute()]
        [BizHelper.AliasAttribute("-1", "AS")]
        public bool IsEinheitNull
        {
            get
            {
                // Convert.ToBoolean on the boxed int? gives false for null and 0 and true for any
                // other number, e.g. 2 reads as true.
                return System.Convert.ToBoolean(einheitnull);
            }
            set
            {
                // ChangeType turns true into 1 and false into 0, so after a set the flag holds 0
                // or 1, never null.
                this.einheitnull = ((int)(System.Convert.ChangeType(value, typeof(int))));
            }
        }

        [BizHelper.DontCopyAttribute()]
        [BizHelper.AliasAttribute("-1", "AS")]
        public bool IsAnsatzNull
        {
            get
            {
                // Same mapping as IsEinheitNull, applied to ansatznull.
                return System.Convert.ToBoolean(this.ansatznull);
            }
            set
            {
                this.ansatznull = ((int)(System.Convert.ChangeType(value, typeof(int))));
            }
        }

        public int FK_Firma
        {
            get;
            set;
        }

        public int FK_LohnLauf
        {
            get;
            set;
        }

        public double? einheit
        {
            get;
            set;
        }

        public double? ansatz
        {
            get;
            set;
        }
        public DateTime? gueltig_von
        {
            get;
            set;
        }

        public DateTime? gueltig_bis
        {
            get;
            set;
        }

        /// <summary>
        /// Raw flag behind IsEinheitNull; it may hold null, which the wrapper reads as false.
        /// </summary>
        public int? einheitnull
        {
            get;
            set;
        }

        /// <summary>
        /// Raw flag behind IsAnsatzNull, with the same null and non-zero rules.
        /// </summary>
        public int? ansatznull
        {
            get;
            set;
        }

        public string Bezeichnung
        {
            get;
            set;
        }

        public string Zusatzzeile
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the two int flags, this flag is a plain bool with no wrapper property.
        /// </summary>
        public bool Zusatzzeilenull
        {
            get;
            set;
        }

        public DateTime? bearbeitetamEff
        {
            get;
            set;
        }

        public DateTime? vortragen_bis
        {
            get;
            set;
        }

        public int? verteiltyp
        {
            get;
            set;
        }

        [BizHelper.AliasAttribute("-1", "AS")]
        public int fibusoll
        {
            get;
            set;
        }
        [BizHelper.AliasAttribute("-1", "AS")]
        public int fibuhaben
        {
            get;
            set;
        }

        [BizHelper.AliasAttribute("-1", "AS")]
        public int kstkey
        {
            get;
            set;
        }

        [BizHelper.AliasAttribute("-1", "AS")]
        public int s3key
        {
            get;
            set;
        }

        [BizHelper.AliasAttribute("-1", "AS")]
        public int s4key
        {
            get;
            set;
        }
    }
}
