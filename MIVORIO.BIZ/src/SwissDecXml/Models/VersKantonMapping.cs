/*
 * A key of insurer, canton and person wage code that also serves as its own equality comparer, so
 * any instance can be passed where an IEqualityComparer of this type is expected.
 */
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class VersKantonMapping : IEqualityComparer<VersKantonMapping>
    {
        public int VersicherungKey { get; set; }
        public int KantonKey { get; set; }
        public LohncodePerson LohncodePerson { get; set; }

        public override string ToString()
        {
            return $"VersKantonMapping[VersicherungKey:{VersicherungKey},KantonKey:{KantonKey}, LohncodePerson:{LohncodePerson}]";
        }

        /// <summary>
        /// Two mappings are equal only when all three keys match; neither argument is checked for
        /// null.
        /// </summary>
        public bool Equals(VersKantonMapping x, VersKantonMapping y)
        {
            return x.VersicherungKey == y.VersicherungKey
                   && x.KantonKey == y.KantonKey
                   && x.LohncodePerson == y.LohncodePerson;
        }

        /// <summary>
        /// XOR of the three hashes, so swapped insurer and canton keys share a hash while still
        /// comparing unequal through Equals.
        /// </summary>
        public int GetHashCode(VersKantonMapping obj)
        {
            return obj.VersicherungKey.GetHashCode() ^ obj.KantonKey.GetHashCode() ^
                   obj.LohncodePerson.GetHashCode();
        }
    }
}
