/*
 * Plain data for a canton change with its start date, and for a place with street and number.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class BurStelleChangeItem
    {

        public DateTime? EmploymentEntry { get; set; }

        public string Canton { get; set; }

        public DateTime From { get; set; }
    }
    public class BURStelleOrtschaft
    {
        #region Properties

        public sal_ortschaften Ort { get; set; }

        public string Strasse { get; set; }

        public string Nr { get; set; }

        /// <summary>
        /// A null part joins as empty text, which leaves a stray space.
        /// </summary>
        public string StrasseUndNr => (Strasse + " " + Nr);

        #endregion Properties
    }
}
