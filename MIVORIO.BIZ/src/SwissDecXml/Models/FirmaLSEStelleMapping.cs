/*
 * Plain record linking a StelleKey and its StelleLseKey to an LseId, a MitarbeiterKey and a Year,
 * together with the Art and Sort integers.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class FirmaLSEStelleMapping
    {
        public int StelleKey { get; set; }
        public int StelleLseKey { get; set; }
        public int LseId { get; set; }
        public int MitarbeiterKey { get; set; }

        /// <summary>
        /// Type to bind for which person the LSE-data shall be sent.
        /// </summary>
        public int Art { get; set; }
        public int Sort { get; set; }
        public int Year { get; set; }
    }
}
