/*
 * Composite key made of a sal_mitarbeiter reference and an auszahlungsid number; the Persistent
 * attributes give the column that each part maps to.
 */
using DevExpress.Xpo;
using System;

namespace MIVORIO.BIZ
{
    public struct MitarbeiterauszahlungKey
    {
        [Persistent("fk_mitarbeiter")]
        public sal_mitarbeiter fk_mitarbeiter;
        [Persistent("auszahlungsid")]
        public Int32 auszahlungsid;

        public MitarbeiterauszahlungKey(sal_mitarbeiter makey, Int32 nr)
        {
            fk_mitarbeiter = makey;
            auszahlungsid = nr;
        }
    }
}
