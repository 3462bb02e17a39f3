using MIVORIO.BIZ.Model;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using NLog;
using Payroll.DataAccess.Dao;
using Payroll.Model.Quellensteuer;
using MIVORIO.BIZ.Quellensteuer;
using System.Data.SqlTypes;

namespace MIVORIO.BIZ
{
    public partial class Mitarbeiter : MitarbeiterDaoBase
    {
    }

}
