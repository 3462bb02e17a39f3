/*
 * Links a position (Stelle) to a BUR from a sal_burstelle row, together with the date from which
 * the link applies and a flag saying whether it was reported to FAK. The database constructor also
 * builds the full BurModel of the linked BUR, passing on the locality row it receives.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class BurStelleModel
    {
        #region Public methods

        public override string ToString()
        {
            // Shows only the three keys, for example "BurStelleModel[ Id:3, BurKey:7,
            // FkStelleKey:12]".
            return string.Format("BurStelleModel[ Id:{0}, BurKey:{1}, FkStelleKey:{2}]", Id, BurKey, FkStelleKey);
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public BurStelleModel()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source"></param>
        /// <param name="burOrtschaft"></param>
        public BurStelleModel(sal_burstelle source, sal_ortschaften burOrtschaft)
        {
            Id = source.BURStell_ID;
            Von = source.Von;
            // Both keys are read through the navigation objects fk_Stelle_Key and fk_bur, so those
            // related rows must be loaded on the source.
            FkStelleKey = source.fk_Stelle_Key.Key_MaStelle;
            BurKey = source.fk_bur.BUR_ID;
            // Uses the same fk_bur row as BurKey, so Bur.Id and BurKey agree right after
            // construction.
            Bur = new BurModel(source.fk_bur, burOrtschaft);
            FAKGemeldet = source.FAKGemeldet;
        }

        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Von
        /// </summary>
        public DateTime Von { get; set; }

        /// <summary>
        /// FKStelleKey
        /// </summary>
        public int FkStelleKey { get; set; }

        /// <summary>
        /// BurKey
        /// </summary>
        public int BurKey { get; set; }

        /// <summary>
        /// FAKGemeldet
        /// </summary>
        public bool FAKGemeldet { get; set; }
        
        /// <summary>
        /// Bur
        /// </summary>
        public BurModel Bur { get; set; }
    }
}
