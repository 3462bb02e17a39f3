/*
 * Copies one sal_dynfak row of the allowance table into a standalone model. Foreign keys are
 * reduced to plain integers taken from the referenced records, and the numeric fields are copied
 * unchanged. No equality override exists, so two instances are equal only when they are the same
 * object.
 */
using System;
using Commons;
using Commons.API;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class DynFak
    {
        public DynFak()
        {
        }

        public DynFak(sal_dynfak source)
        {
            Id = source.Key_dynfak;
            // Both foreign keys are read through the referenced objects, so those references must
            // be loaded on the source row.
            FkVersHist = source.fk_versichhist.Id;
            FkFamilieAk = source.fk_familienak.key_familienak;
            Zeile = source.Zeile;
            ZulagenArt = source.Zulagenart;
            OperatorBis = source.operatorbis;
            // OperatorBis and OperatorVon are kept as the raw integers stored in the row.
            OperatorVon = source.operatorvon;
            BisAlter = source.bisalter;
            BisKinder = source.biskinder;
            MonatsAnsatz = source.monatsansatz;
            StundenAnsatz = source.stundenansatz;
            TagesAnsatz = source.tagesansatz;
            VonAlter = source.vonalter;
            VonKinder = source.vonkinder;
        }

        public int Id { get; set; }

        public int FkVersHist { get; set; }

        public int FkFamilieAk { get; set; }

        public int Zeile { get; set; }

        public int ZulagenArt { get; set; }

        public int OperatorVon { get; set; }

        public int OperatorBis { get; set; }

        public int VonAlter { get; set; }

        public int BisAlter { get; set; }

        public int VonKinder { get; set; }

        public int BisKinder { get; set; }

        public double MonatsAnsatz { get; set; }

        public double StundenAnsatz { get; set; }

        public double TagesAnsatz { get; set; }

        public override string ToString()
        {
            // Shows only the identifying fields, not the rates.
            return String.Format("DynFak[Id:{0}, Zeile:{1}, ZulagenArt:{2}]", Id, Zeile, ZulagenArt);
        }
    }
}
