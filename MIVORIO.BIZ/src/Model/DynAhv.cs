/*
 * Copies one sal_dynahv table row into a standalone model and trims its text fields on the way.
 * Equality and hashing follow one rule: a stored row is identified by its Id, and a row without an
 * Id is identified by its line, code, insurance history and the four descriptions. Rates and
 * remarks take no part in that identity.
 */
using Commons;
using Commons.API;
using Commons.API.i18n;
using System;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class DynAhv : I18nBezeichnung, I18nBemerkung, IDynVers
    {
        public DynAhv() { }

        public DynAhv(sal_dynahv source)
        {
            Id = source.Id;            
            // Stores only the key of the referenced history record, not the record itself.
            VersicherungHistory = source.fk_versichhist.Id;            
            Zeile = source.Zeile;
            Code = source.Code.SecureTrim();
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            // LohnAb, LohnBis and the four rate fields are copied unchanged, without rounding or
            // checks.
            LohnAb = source.Lohn_ab;
            LohnBis = source.Lohn_bis;
            AnM = source.AN_m;
            AnW = source.AN_w;
            AgM = source.AG_m;
            AgW = source.AG_w;
            Bemerkung0 = source.Bemerkung0.SecureTrim();
            Bemerkung1 = source.Bemerkung1.SecureTrim();
            Bemerkung2 = source.Bemerkung2.SecureTrim();
            Bemerkung3 = source.Bemerkung3.SecureTrim();
            Archived = source.Archived;
        }

        public override string ToString()
        {
            return String.Format("DynAhv[Id:{0}, Zeile:{1}]", Id, Zeile);
        }

        /// <summary>
        /// Stored rows compare by Id. Two rows that both lack an Id compare by the same content
        /// used for hashing. A null argument or one of another type is never equal.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if(Id is not null)
            {
                if(obj is DynAhv)
                {
                    // Id.Value is compared with the other's nullable Id. When the other has no Id
                    // the result is false, so a stored row never equals an unsaved one.
                    return Id.Value.Equals(((DynAhv)obj).Id);
                }
            }

            if(obj is DynAhv)
            {
                DynAhv other = (DynAhv)obj;
                // Reached only when this row has no Id. Id.Equals(other.Id) then holds only if the
                // other also lacks one, and the content fields decide.
                return Id.Equals(other.Id) && (Id.HasValue || (Zeile == other.Zeile && String.Equals(Code, other.Code) && VersicherungHistory == other.VersicherungHistory && String.Equals(Bezeichnung0, other.Bezeichnung0) && String.Equals(Bezeichnung1, other.Bezeichnung1) && String.Equals(Bezeichnung2, other.Bezeichnung2) && String.Equals(Bezeichnung3, other.Bezeichnung3)));
            }

            return false;
        }

        public override Int32 GetHashCode()
        {
            // Matches the two branches of Equals, so the hash agrees with equality for stored and
            // unsaved rows alike.
            if(Id.HasValue)
            {
                return Id.Value.GetHashCode();
            }
            // Uses exactly the fields that the content comparison in Equals uses.
            return Zeile.GetHashCode() ^ Code.GetHashCode() ^ VersicherungHistory.GetHashCode() ^ Bezeichnung0.GetHashCode() ^ Bezeichnung1.GetHashCode() ^ Bezeichnung2.GetHashCode() ^ Bezeichnung3.GetHashCode();
        }

        public Int32? Id { get; set; }
         
        public Int32 VersicherungHistory { get; set; }

        public Int32 Zeile { get; set; }

        public String Code { get; set; }

        public String Bezeichnung0 { get; set; }

        public String Bezeichnung1 { get; set; }

        public String Bezeichnung2 { get; set; }

        public String Bezeichnung3 { get; set; }

        public Double LohnAb { get; set; }

        public Double LohnBis { get; set; }

        public Double AnM { get; set; }

        public Double AnW { get; set; }

        public Double AgM { get; set; }

        public Double AgW { get; set; }

        public String Bemerkung0 { get; set; }

        public String Bemerkung1 { get; set; }

        public String Bemerkung2 { get; set; }

        public String Bemerkung3 { get; set; }

        public Boolean Archived { get; set; }
    }
}
