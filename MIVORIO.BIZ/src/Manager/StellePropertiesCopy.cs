/*
 * Copies groups of data from one employee position (Stelle) record to another, driven by
 * StelleOptions. Only the Lohncodes, RWVerteilung and Lohnausweis flags are read. Each enabled
 * group goes to a DAO fetched from Bootstrapper at construction, and a few scalar fields are
 * assigned directly. The target is then saved. A null source ends Copy after logging.
 */
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Manager;

/// <summary>
/// Copies choosen <see cref="sal_xxmitarbeiterstelle"/> properties from <see cref="_sourceStelle"/> to <see cref="_targetStelle"/>.
/// </summary>
public class StellePropertiesCopy
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly sal_xxmitarbeiterstelle _sourceStelle;
    private readonly sal_xxmitarbeiterstelle _targetStelle;
    private readonly StelleOptions _stelleOptions;
    private readonly MitarbeiterResLohncode _mitarbeiterResLohncodeDao = Bootstrapper.GetInstance<MitarbeiterResLohncode>();
    private readonly MitarbeiterOrgCode _mitarbeiterOrgCodeDao = Bootstrapper.GetInstance<MitarbeiterOrgCode>();
    private readonly KstVerteilung _kstVerteilungDao = Bootstrapper.GetInstance<KstVerteilung>();
    private readonly NLA2Dao _nla2Dao = Bootstrapper.GetInstance<NLA2Dao>();

    public StellePropertiesCopy(sal_xxmitarbeiterstelle sourceStelle, sal_xxmitarbeiterstelle targetStelle, StelleOptions stelleOptions)
    {
        _stelleOptions = stelleOptions;
        _targetStelle = targetStelle;
        _sourceStelle = sourceStelle;
    }

    public void Copy()
    {
        // The source is logged with ?. because a null source is allowed and handled below; the
        // target is dereferenced directly, so it must not be null.
        Logger.Debug($"Start copying person  data from stelle {_sourceStelle?.Key_MaStelle} to stelle {_targetStelle.Key_MaStelle}");

        // With no source, Copy returns before any copy and without saving the target.
        if (_sourceStelle == null)
        {
            return;
        }
        if (_stelleOptions.Lohncodes)
        {
            Logger.Debug("Copying Lohncodes");
            // Besides the lohncode rows, the Lohncodes option also carries three target fields:
            // FK_AnzLohnzahlungen, FK_Anstellungsstatus and nettoberechnung.
            _mitarbeiterResLohncodeDao.Copy(_sourceStelle.Key_MaStelle, _targetStelle);
            _targetStelle.FK_AnzLohnzahlungen = _sourceStelle.FK_AnzLohnzahlungen;
            _targetStelle.FK_Anstellungsstatus = _sourceStelle.FK_Anstellungsstatus;
            _targetStelle.nettoberechnung = _sourceStelle.nettoberechnung;
        }
        if (_stelleOptions.RWVerteilung)
        {
            Logger.Debug("Copying RWVerteilung");
            // RWVerteilung covers two copies: the org codes, addressed by both keys, and the
            // KstVerteilung rows, which receive the target object.
            _mitarbeiterOrgCodeDao.Copy(_sourceStelle.Key_MaStelle, _targetStelle.Key_MaStelle);
            _kstVerteilungDao.Copy(_sourceStelle.Key_MaStelle, _targetStelle);
        }
        if (_stelleOptions.Lohnausweis)
        {
            Logger.Debug("Copying Lohnausweis");
            // The Lohnausweis data is copied by source and target key only.
            _nla2Dao.Copy(_sourceStelle.Key_MaStelle, _targetStelle.Key_MaStelle);
        }

        // Saves the target whenever the source exists, even if no option was set.
        XpoDefault.Session.Save(_targetStelle);
    }
}
