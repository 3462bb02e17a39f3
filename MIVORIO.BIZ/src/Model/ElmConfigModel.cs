/*
 * Maps one sal_ELMConfig row to a model with its type, active flag, request id and audit fields.
 * UpdatedOn is nullable because a row may never have been edited.
 */
using Commons;
using Payroll.Model;
using System;
using Commons.API.i18n;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class ElmConfigModel
    {
        public ElmConfigModel() { }

        public ElmConfigModel(sal_ELMConfig source)
        {
            Id = source.Key_elmconfig;
            // A plain enum cast, so an integer with no matching ElmConfigTyp member is kept as it
            // is rather than rejected.
            Typ = (ElmConfigTyp)source.Typ;
            Aktiv = source.Aktiv;
            ReqID = source.ReqID;
            CreatedOn = source.insertdate;
            UpdatedOn = source.editdate;
            EditBy = source.edittuser;
        }

        public ElmConfigTyp Typ { get; set; }
        
        public Int32 ReqID { get; set; }

        public Boolean Aktiv { get; set; }

        public int? Id { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime? UpdatedOn { get; set; }

        public String EditBy { get; set; }
    }
}
