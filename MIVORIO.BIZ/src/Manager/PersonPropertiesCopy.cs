/*
 * Copies the groups of employee data chosen in PersonOptions from a source employee to a target
 * employee. Each enabled group is handed to a DAO from Bootstrapper, except the Qst fields, which
 * are assigned directly on the target. If payouts are not copied, a default payout row is created
 * for the target instead. The caller supplies the target's lohncode history entry, which receives
 * the mapping copy, and the target is saved at the end of Copy.
 */
using System;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Manager;

/// <summary>
/// Copies choosen person properties from <see cref="_source"/> to <see cref="_target"/> person.
/// </summary>
public class PersonPropertiesCopy
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly sal_mitarbeiter _source;
    private readonly sal_mitarbeiter _target;
    private readonly sal_lohncodeHist _lcHist;
    private readonly PersonOptions _personOptions;
    /// <summary>
    /// Each helper is fetched from Bootstrapper.GetInstance when the object is constructed, not
    /// when Copy runs.
    /// </summary>
    private readonly ResfelderPers _resfelderPers = Bootstrapper.GetInstance<ResfelderPers>();
    private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
    private readonly LohncodeHistory _lohncodeHistoryDao = Bootstrapper.GetInstance<LohncodeHistory>();
    private readonly LohnblattBemerkungen _lohnblattBemerkungenDao = Bootstrapper.GetInstance<LohnblattBemerkungen>();
    private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
    private readonly MitarbeiterResLohncodePers _mitarbeiterResLohncodePersDao = Bootstrapper.GetInstance<MitarbeiterResLohncodePers>();

    public PersonPropertiesCopy(sal_mitarbeiter source, sal_mitarbeiter target, sal_lohncodeHist lcHist, PersonOptions personOptions)
    {
        _source = source;
        _target = target;
        _lcHist = lcHist;
        _personOptions = personOptions;
    }

    public void Copy()
    {
        Logger.Debug($"Start copying person  data from person {_source} to person {_target}");

        if (_personOptions.Lohncodes)
        {
            Logger.Debug("Copying Lohncodes");
            // The mappings are read from the source's latest history entry (looked up with null as
            // second argument) and written into the caller's _lcHist. That entry must already
            // exist before Copy is called.
            _lohncodeMaHistMappingDao.Copy(_lohncodeHistoryDao.GetLatestEntry(_source.key_mitarbeiter, null), _lcHist, null);
            _mitarbeiterResLohncodePersDao.CopyLohncodes(_source.key_mitarbeiter, _target);
        }
        if (_personOptions.Notizen)
        {
            Logger.Debug("Copying Notizen");
            _lohnblattBemerkungenDao.CopyForMitarbeiter(_source.key_mitarbeiter, _target.key_mitarbeiter);
        }
        if (_personOptions.Qst)
        {
            Logger.Debug("Copying Qst");
            // These Qst assignments only change the in-memory target; they reach the database
            // through the Save at the end of Copy.
            _target.fk_qst = _source.fk_qst;
            _target.fk_qstort = _source.fk_qstort;
            _target.qstcode = _source.qstcode;
            _target.QSTWohnsitzKanton = _source.QSTWohnsitzKanton;
            _target.QSTWohnsitzSchweiz = _source.QSTWohnsitzSchweiz;
            _target.QSTWohnsitzAusland = _source.QSTWohnsitzAusland;
            _target.QSTLand = _source.QSTLand;
            _target.QSTAufenthaltsTyp = _source.QSTAufenthaltsTyp;
            _target.QSTSonderfaelle = _source.QSTSonderfaelle;
        }
        if (_personOptions.ResFelder)
        {
            Logger.Debug("Copying ResFelder");
            _resfelderPers.CopyResFelder(_source.key_mitarbeiter, _target);
        }
        // In both branches the method supplies payout data for the target: either the source's
        // payouts are copied, or a fresh default row is created.
        if (_personOptions.Auszahlung)
        {
            Logger.Debug("Copying MitarbeiterAuszahlung");
            _mitarbeiterAuszahlungDao.CopyForMitarbeiter(_source.key_mitarbeiter, _target);
        }
        else
        {
            NewAuszahlung(_target);
        }

        // Persists the target, including the Qst fields assigned above; it runs even when no
        // option is set.
        XpoDefault.Session.Save(_target);
    }

    private sal_lohncodeHist NewLCHistory(sal_mitarbeiter mitarbeiter, DateTime gültigAb)
    {
        Logger.Debug("new lohncodeHist");
        // Returns whatever the history DAO's CreateFirstHistoryIfNeeded yields for this employee
        // and validity start.
        return _lohncodeHistoryDao.CreateFirstHistoryIfNeeded(mitarbeiter, gültigAb);
    }

    private void NewAuszahlung(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("new sal_mitarbeiterauszahlung");
        // The default payout uses auszahlungsid 0, priority 1, dta_art 1 and
        // FirmaKonto.FirstKontoNr. Its audit fields come from the machine name and
        // SessionManager.Current.LoggedInUser, so a logged-in user must be present.
        var ma = new sal_mitarbeiterauszahlung
        {
            key = new MitarbeiterauszahlungKey
            {
                fk_mitarbeiter = mitarbeiter,
                auszahlungsid = 0
            },
            fk_firmakontonr = FirmaKonto.FirstKontoNr,
            insertdate = DateTime.Now, insertmachine = Environment.MachineName, insertuser = SessionManager.Current.LoggedInUser.Loginname,
            prioritaet = 1,
            auszahlungstyp = null,
            dta_art = 1
        };

        // The payout row is saved on its own, separately from the target employee.
        XpoDefault.Session.Save(ma);
    }
}
