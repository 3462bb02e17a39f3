/*
 * Holds one share of a cost split for a payroll run and a position: cost centre, cost unit,
 * percentage and whether it is the home cost centre. It can be built from a sal_kstverteilung row
 * or copied from another instance. isNew is set by neither constructor and always starts false.
 */
using System;
using Commons;
using Commons.API;
using Payroll.Model;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class KostenVerteilungModel
    {
        public KostenVerteilungModel() { }

        /// <summary>
        /// Copies every value except isNew, so a copy always starts with isNew false, whatever the
        /// source had.
        /// </summary>
        public KostenVerteilungModel(KostenVerteilungModel source)
        {
            LohnlaufId = source.LohnlaufId;
            StelleId = source.StelleId;
            KostenstelleId = source.KostenstelleId;
            KostenträgerId = source.KostenträgerId;
            Prozent = source.Prozent;
            IsStammkst = source.IsStammkst;
        }

        public KostenVerteilungModel(sal_kstverteilung source)
        {
            // The run and position ids are read through the objects referenced by the composite
            // key. The cost centre and cost unit ids are taken directly from the key.
            LohnlaufId = source.key.fk_lohnlauf.key_Lohnlauf;
            StelleId = source.key.fk_stelle.Key_MaStelle;
            KostenstelleId = source.key.fk_kst;
            KostenträgerId = source.key.fk_sicht3;
            // Convert.ToBoolean turns any non-zero stored value into true.
            IsStammkst = Convert.ToBoolean(source.stammkst);
            Prozent = source.prozent;
        }

        public Int32 LohnlaufId { get; set; }

        public Int32 StelleId { get; set; }

        public Int32 KostenstelleId { get; set; }

        public Int32 KostenträgerId { get; set; }

        public Boolean IsStammkst { get; set; }

        public Double Prozent { get; set; }

        public Boolean isNew { get; set; }

        public override string ToString()
        {
            return String.Format("KostenVerteilungModel[LohnlaufId:{0}, Stelle:{1}, KostenstelleId:{2}, KostenträgerId:{3},Prozent:{4},IsStammkst:{5}]", LohnlaufId, StelleId, KostenstelleId, KostenträgerId, Prozent, IsStammkst);
        }
    }
}
