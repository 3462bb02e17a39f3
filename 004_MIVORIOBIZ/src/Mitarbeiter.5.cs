using MIVORIO.BIZ.Model;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using NLog;
using System.Data.SqlTypes;

namespace MIVORIO.BIZ
{
    public partial class Mitarbeiter : MitarbeiterDaoBase
    {
    }

}
