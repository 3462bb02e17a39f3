/*
 * Builds a fixed heading entry for the insurance list with key 0, no type, parent 0 and level 0,
 * labelled from the SozialVersicherungen resource string. INonPersistent sets it apart from stored
 * rows.
 */
using Commons;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Title-Model
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class VersicherungsModelTitle: VersicherungModel , INonPersistent
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public VersicherungsModelTitle():base(0, null, MIVORIO.BIZ.Properties.Resources.VersicherungModel_SozialVersicherungen, 0, 0)
        { 
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            // Same layout as the base ToString, with only the name prefix changed.
            return string.Format("VersicherungModelTitle( Id:'{0}', Typ:'{1}', Bezeichnung:'{2}')", Id, VersTyp, Bezeichnung0.SecureTrim());
        }
    }
}
