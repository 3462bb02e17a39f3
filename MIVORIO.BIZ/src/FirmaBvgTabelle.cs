/*
 * Loads the sal_firmabvgtabellen rows, optionally narrowed to one insurance through
 * IVersicherungDao, and derives new keys from DBHelper or from the highest zeile stored.
 */
using static MIVORIO.BIZ.BizHelper;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using System.Linq;

namespace MIVORIO.BIZ
{
  public class FirmaBvgTabelle : Basis
  {
    private readonly IVersicherungDao _versicherungDao;

    public FirmaBvgTabelle(IVersicherungDao versicherungDao)
    {
      _versicherungDao = versicherungDao;
    }

    /// <summary>
    /// A key of -1 loads every row. For any other key, the text of the DAO result for that key is
    /// put into the criteria string, compared with key.fk_bvg.key_bvg.
    /// </summary>
    public XPCollection<sal_firmabvgtabellen> Data(int key)
    {
      XPCollection<sal_firmabvgtabellen> cl = new XPCollection<sal_firmabvgtabellen>(XpoDefault.Session);
      if (key != -1)
      {
        cl.Criteria = CriteriaOperator.Parse(
          string.Format("key.fk_bvg.key_bvg == {0}", _versicherungDao.ByPk(key))
          );
      }
      cl.DeleteObjectOnRemove = true;
      return cl;
    }

    public override int GetUniqueKey(Session session = null)
    {
      if (session == null)
      {
        session = XpoDefault.Session;
      }
      int uniqueID = -1;
      uniqueID = Connection.DBHelper.GetUNIQUEKey("sal_firmabvgtabellen", null);

      if (uniqueID == -1)
      {
        // The fallback key is the highest zeile of the composite key plus one, counted across all
        // rows.
        uniqueID = new XPQuery<sal_firmabvgtabellen>(session).Max(t => t.key.zeile) + 1;
      }

      return uniqueID;
    }
  }
}
