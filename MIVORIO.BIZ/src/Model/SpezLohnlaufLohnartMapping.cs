/*
 * Links one FKLohnlaufTemplate key to one FKLohnart key, with audit columns. The copy constructor
 * re-creates an existing link under another template key.
 */
using System;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class SpezLohnlaufLohnartMapping : ModelBase<int>
    {
        public SpezLohnlaufLohnartMapping()
        {
        }

        /// <summary>
        /// Builds a new link for templateId with the source's FKLohnart. Id, Modifiziertam and
        /// Modifiziertvon are not copied and keep their defaults. Insertdate is the local time of
        /// the call. Insertuser needs SessionManager.Current and its LoggedInUser to be non-null,
        /// or the call throws.
        /// </summary>
        public SpezLohnlaufLohnartMapping(SpezLohnlaufLohnartMapping source, int templateId)
        {
            FKLohnlaufTemplate = templateId;
            FKLohnart = source.FKLohnart;
            Insertdate = DateTime.Now;
            Insertuser = SessionManager.Current.LoggedInUser.Loginname;
        }

        /// <summary>
        /// Id
        /// </summary>
        public override int Id { get; set; }

        /// <summary>
        /// FkLohnlaufTemplate
        /// </summary>
        public int FKLohnlaufTemplate { get; set; }
        
        /// <summary>
        /// FkLohnart
        /// </summary>
        public int FKLohnart { get; set; }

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

        public override string ToString()
            => $"SpezLohnlaufLohnartMapping[Id:{Id}, FKLohnart:{FKLohnart}, FKLohnlaufTemplate:{FKLohnlaufTemplate}]";
    }
}
