/*
 * Maps a BurstelleKey to its keys, insurance, canton, hours and validity dates. The class also
 * serves as its own equality comparer, so mappings can be deduplicated by their keys.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class BurstelleMapping : IEqualityComparer<BurstelleMapping>
    {
        public int BurstelleKey { get; set; }
        public int BurKey { get; set; }
        public int StelleKey { get; set; }
        public int VersicherungTyp { get; set; }
        public int VersicherungKey { get; set; }
        public double Stunden { get; set; }
        public double Lektionen { get; set; }
        public int KantonKey { get; set; }
        public DateTime Von { get; set; }
        public DateTime? Bis { get; set; }

        public override string ToString()
        {
            return $"BurstelleMapping[BurstelleKey:{BurstelleKey},StelleKey:{StelleKey},KantonKey:{KantonKey},VersicherungKey:{VersicherungKey}"
                + $",VersicherungTyp:{VersicherungTyp},Von:{Von:yyyy-MM-dd},Bis:{Bis:yyyy-MM-dd}]";
        }

        /// <summary>
        /// Only the six key fields are compared, so mappings that differ only in Stunden,
        /// Lektionen, Von or Bis count as equal, and Distinct with this comparer keeps just the
        /// first of them.
        /// </summary>
        public bool Equals(BurstelleMapping x, BurstelleMapping y)
        {
            return x.BurstelleKey == y.BurstelleKey &&
                x.BurKey == y.BurKey &&
                x.StelleKey == y.StelleKey &&
                x.VersicherungKey == y.VersicherungKey &&
                x.VersicherungTyp == y.VersicherungTyp &&
                x.KantonKey == y.KantonKey;
        }

        /// <summary>
        /// XORs the hashes of the same six fields Equals compares, so mappings that Equals treats
        /// as equal always get the same hash.
        /// </summary>
        public int GetHashCode(BurstelleMapping obj)
        {
            return
                (obj.BurstelleKey).GetHashCode() ^
                (obj.BurKey).GetHashCode() ^
                (obj.StelleKey).GetHashCode() ^
                (obj.VersicherungKey).GetHashCode() ^
                (obj.VersicherungTyp).GetHashCode() ^
                (obj.KantonKey).GetHashCode();
        }
    }
}
