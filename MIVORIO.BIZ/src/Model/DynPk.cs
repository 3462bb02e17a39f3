/*
 * Copies one sal_dynpk row of pension fund rates into a standalone model and trims its text
 * fields. Instances can be sorted by Id, with unsaved rows placed first. The row constructor does
 * not fill the four Bezeichnung fields, so they stay null until set.
 */
using System;
using Commons;
using Commons.API;
using Commons.API.i18n;
using Payroll.Model;
using MIVORIO.BIZ;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class DynPk : IDynVers, IComparable<DynPk>
    {
        public DynPk() { }

        public DynPk(sal_dynpk source)
        {
            Id = source.Id;

            // Both the insurance history and the BVG table are stored only as the keys of the
            // referenced records.
            VersicherungHistory = source.fk_versichhist.Id;            
            Zeile = source.Zeile;
            Code = source.Code.SecureTrim();
            Bemerkung = source.Bemerkung.SecureTrim();            
            AnM = source.AN_m;
            AnW = source.AN_w;
            AgM = source.AG_m;
            AgW = source.AG_w;
            AlterVonM = source.Alter_von_m;
            AlterVonF = source.Alter_von_f;
            Archived = source.Archived;
            FkBvgTabelle = source.fk_bvgtabellen.Id;
        }

        /// <summary>
        /// With an Id, the boxed nullable other.Id is compared: Id 5 against Id 3 gives a positive
        /// result, and Id 5 against a missing Id gives 1. Without an Id, another missing Id gives 0
        /// and any real Id gives -1. Rows without an Id therefore sort before stored ones.
        /// </summary>
        public int CompareTo(DynPk other)
        {
            if(Id.HasValue)
            {
                return Id.Value.CompareTo(other.Id);
            }
            else if(!other.Id.HasValue)
            {
                return 0;
            }
            else return - 1;
        }

        public override string ToString()
        {
            return String.Format("DynAhv[Id:{0}, Zeile:{1}, Code:{2}]", Id, Zeile, Code); 
        }

        public Int32? Id { get; set; }

        public Int32 VersicherungHistory { get; set; }

        public Int32 Zeile { get; set; }

        public String Code { get; set; }

        public String Bemerkung { get; set; }

        public String Bezeichnung0 { get; set; }

        public String Bezeichnung1 { get; set; }

        public String Bezeichnung2 { get; set; }

        public String Bezeichnung3 { get; set; }

        public Double AnM { get; set; }

        public Double AnW { get; set; }

        public Double AgM { get; set; }

        public Double AgW { get; set; }

        public Boolean Archived { get; set; }

        public Double AlterVonM { get; set; }

        public Double AlterVonF { get; set; }

        public Int32 FkBvgTabelle { get; set; }
    }
}
