/*
 * Holds a template with four Name slots and four Bezeichnung slots, plus audit columns and a
 * Deleted flag. The copy constructor copies only the eight text slots into a new instance and
 * stamps it with the current time and the logged-in user.
 */
using System;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class SpezLohnlaufTemplate : ModelBase<int>
    {
        public SpezLohnlaufTemplate()
        {
        }

        /// <summary>
        /// Id is not copied, so the copy starts with Id 0. Deleted starts false even when the
        /// source is deleted, and Modifiziertam and Modifiziertvon stay null. Insertdate uses
        /// DateTime.Now, which is local time. Insertuser requires
        /// SessionManager.Current.LoggedInUser to be non-null.
        /// </summary>
        public SpezLohnlaufTemplate(SpezLohnlaufTemplate source)
        {
            Name0 = source.Name0;
            Name1 = source.Name1;
            Name2 = source.Name2;
            Name3 = source.Name3;
            Bezeichnung0 = source.Bezeichnung0;
            Bezeichnung1 = source.Bezeichnung1;
            Bezeichnung2 = source.Bezeichnung2;
            Bezeichnung3 = source.Bezeichnung3;
            Insertdate = DateTime.Now;
            Insertuser = SessionManager.Current.LoggedInUser.Loginname;
        }

        /// <summary>
        /// Id
        /// </summary>
        public override int Id { get; set; }
        
        /// <summary>
        /// Name0
        /// </summary>
        public string Name0 { get; set; }

        /// <summary>
        /// Name1
        /// </summary>
        public string Name1 { get; set; }

        /// <summary>
        /// Name2
        /// </summary>
        public string Name2 { get; set; }

        /// <summary>
        /// Name3
        /// </summary>
        public string Name3 { get; set; }
        
        /// <summary>
        /// Bezeichnung0
        /// </summary>
        public string Bezeichnung0 { get; set; }

        /// <summary>
        /// Bezeichnung1
        /// </summary>
        public string Bezeichnung1 { get; set; }

        /// <summary>
        /// Bezeichnung2
        /// </summary>
        public string Bezeichnung2 { get; set; }

        /// <summary>
        /// Bezeichnung3
        /// </summary>
        public string Bezeichnung3 { get; set; }

        /// <summary>
        /// modifiziertam
        /// </summary>
        public DateTime? Modifiziertam { get; set; }

        /// <summary>
        /// modifiziertvon
        /// </summary>
        public string Modifiziertvon { get; set; }

        /// <summary>
        /// insertdate
        /// </summary>
        public DateTime? Insertdate { get; set; }

        /// <summary>
        /// insertuser
        /// </summary>
        public string Insertuser { get; set; }

        /// <summary>
        /// deleted
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Only Name0 is shown; Name1 to Name3 and the Bezeichnung slots are left out.
        /// </summary>
        public override string ToString()
            => $"SpezLohnlaufTemplate[Id:{Id}, Name:{Name0}]";
    }
}
