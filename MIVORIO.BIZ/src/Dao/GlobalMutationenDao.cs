/*
 * Declares part of a partial class marked Singleton, made up only of readonly references to other
 * data-access objects.
 */
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
  [Singleton]
  public partial class GlobalMutationenDao
  {
    /// <summary>
    /// Readonly fields can be assigned only in an initializer or constructor, so each reference
    /// stays fixed for the life of this object.
    /// </summary>
    private readonly LohncodeHistory _lohncodeHistoryDao;
    private readonly Mitarbeiter _mitarbeiterDao;
    private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao;
    private readonly DynAHV _dynAHV;
    private readonly FirmaVersicherungDao _firmaVersicherungDao;
    private readonly BvgTabelleDao _bvgTabelleDao;
    private readonly DynFAK _dynFakDao;
    private readonly DynPK _dynPkDao;
    private readonly DynSUVA _dynSuvaDao;
    private readonly MitarbeiterResLohncode _mitarbeiterResLohncodeDao;
    private readonly MitarbeiterStelle _mitarbeiterstelleDao;
    private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao;
  }
}
