/*
 * Copies a payroll run's accounting setup into a new payroll run and saves it. The setup covers
 * the kontoplan, accounts, organisation codes, cost-center views and distributions, cost centers
 * and employee org codes. NewKontenplanFrom calls each injected object's CopyFrom in a fixed order
 * and passes along mappings produced earlier. The account mapping from the FibuKonto copy feeds
 * the organisation, Stelle and Loa copies, and the cost-center mapping built by CreateNewKstStelle
 * feeds the Loa copy. All results, plus the new run and period, are then saved inside one delegate
 * handed to BizHelper.ExecuteInOneTransaction.
 */
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.ioc;
using StructureMap;

namespace MIVORIO.BIZ.Manager
{
   /// <summary>
   /// The class holds only its injected collaborators and keeps no per-call state, so one instance
   /// can serve every copy.
   /// </summary>
   [Singleton]
    public class FibuDataCopyHelper 
	{
		static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		readonly FibuConfigBasis _fibuConfigBasisDao;
		readonly FibuConfigLoa _fibuConfigLoaDao;
		readonly FibuConfigOrganisation _fibuConfigOrganisation;
		readonly FibuConfigStelle _fibuConfigStelle;
		readonly FibuKonto _fibuKonto;
		readonly KstSichten _kstSichten;
		readonly KstVerteilung _kstVerteilung;
		readonly Kostenstelle _kostenstelle;
		readonly MitarbeiterOrgCode _mitarbeiterOrgCode;
        readonly Organisationscode _organisationscode;

		/// <summary>
		/// Each collaborator is stored as given, and NewKontenplanFrom uses all ten, the
		/// Kostenstelle one through CreateNewKstStelle.
		/// </summary>
		public FibuDataCopyHelper(
			FibuConfigBasis fibuConfigBasisDao, FibuConfigLoa fibuConfigLoaDao, FibuConfigOrganisation fibuConfigOrganisation, FibuConfigStelle fibuConfigStelle, 
			FibuKonto fibuKonto, KstSichten kstSichten, KstVerteilung kstVerteilung, Kostenstelle kostenstelle, MitarbeiterOrgCode mitarbeiterOrgCode, Organisationscode organisationscode)
		{
			_fibuConfigBasisDao = fibuConfigBasisDao;
			_fibuConfigLoaDao = fibuConfigLoaDao;
			_fibuConfigOrganisation = fibuConfigOrganisation;
			_fibuConfigStelle = fibuConfigStelle;
			_fibuKonto = fibuKonto;
			_kstSichten = kstSichten;
			_kstVerteilung = kstVerteilung;
			_kostenstelle = kostenstelle;
			_mitarbeiterOrgCode = mitarbeiterOrgCode;
            _organisationscode = organisationscode;
        }

		/// <summary>
		/// Returns the new kontoplan built from source, where source gives the old configuration by
		/// key_config and the old run by fk_lohnlauf, and newLL is the run everything is copied
		/// into. newLohnPeriode is not read during copying and is only saved with the rest.
		/// </summary>
		public sal_fibuconfigbasis NewKontenplanFrom(sal_fibuconfigbasis source, sal_firmaLohnlaeufe newLL, sal_firmaLohnperioden newLohnPeriode)
		{
			Logger.Debug("Start copying kontoplan from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			// The basis configuration is copied by key rather than by run, and its result is the
			// parent passed to the organisation, Stelle and Loa copies below.
			sal_fibuconfigbasis kontoplan = _fibuConfigBasisDao.CopyFrom(source.key_config, newLL);

			Logger.Debug("Start copying FibuKonto from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			// Account copies come back as a mapping whose Values are saved later. Three later
			// copies receive this mapping, so this step must run before them.
			var fibuKontoMappings = _fibuKonto.CopyFrom(source.fk_lohnlauf, newLL);

            Logger.Debug("Start copying Organisation codes  from sal_organisationscodes {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
            var organisationscodes = _organisationscode.CopyFrom(source.fk_lohnlauf, newLL);

			Logger.Debug("Start copying FibuOrganisation from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			var organisation = _fibuConfigOrganisation.CopyFrom(source, kontoplan, fibuKontoMappings);

			Logger.Debug("Start copying FibuConfigStelle from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			var configStellen = _fibuConfigStelle.CopyFrom(source, kontoplan, fibuKontoMappings);

			Logger.Debug("Start copying FibuConfig lohnarten from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);

			Logger.Debug("Start copying KstSichten from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			var kstSichten = _kstSichten.CopyFrom(source.fk_lohnlauf, newLL);

			Logger.Debug("Start copying KstStelle from sal_kostenstellen {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			// Built locally rather than through a CopyFrom call, and the resulting old-to-new map
			// must exist before the Loa copy on the next step uses it.
			var kstStelleMappings = CreateNewKstStelle(source.fk_lohnlauf, newLL);

			var lohnarten = _fibuConfigLoaDao.CopyFrom(source.key_config, kontoplan, fibuKontoMappings, kstStelleMappings);

			Logger.Debug("Start copying KstVerteilung from sal_fibuconfigbasis {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			var kstVerteilung = _kstVerteilung.CopyFrom(source.fk_lohnlauf, newLL);

			Logger.Debug("Start copying MitOrgCodes from sal_mitarbeiterorgcodes {0}  to lohnlauf {1}", source.key_config, newLL.key_Lohnlauf);
			var mitOrgCodes = _mitarbeiterOrgCode.CopyFrom(source.fk_lohnlauf, newLL);

			Logger.Debug("Creating kontoplan ended");

			Logger.Debug("Storing data..");
			// The save calls run inside the first delegate, and the second delegate only logs the
			// exception message. For the three mappings only their Values, the newly created
			// objects, are saved, not the source keys.
			BizHelper.ExecuteInOneTransaction(() =>
			{
				XpoDefault.Session.Save(newLL);
				XpoDefault.Session.Save(newLohnPeriode);
				XpoDefault.Session.Save(kontoplan);
				XpoDefault.Session.Save(lohnarten);
				XpoDefault.Session.Save(organisation);
				XpoDefault.Session.Save(configStellen);
				XpoDefault.Session.Save(fibuKontoMappings.Values);
				XpoDefault.Session.Save(kstStelleMappings.Values);
				XpoDefault.Session.Save(kstSichten.Values);
				XpoDefault.Session.Save(kstVerteilung);
				XpoDefault.Session.Save(mitOrgCodes);
                XpoDefault.Session.Save(organisationscodes);
            }, 
				e => { Logger.Error("Fehler storing Kontoplan and related objects:" + e.Message); },
				true);

			Logger.Debug("Storing Kontoplan and related objects successful");

			return kontoplan;
		}

		/// <summary>
		/// Creates a copy of every cost center of oldLL for newLL and returns a map from each
		/// source cost center to its copy. Each copy keeps key_kst and the other fields, but gets
		/// fk_lohnlauf set to newLL's key, trimmed text fields and the logged-in user's Loginname
		/// as insertuser. Example: a source key of (old run, kst K) maps to a copy keyed (new run,
		/// kst K).
		/// </summary>
		System.Collections.Generic.Dictionary<sal_kostenstellen, sal_kostenstellen> CreateNewKstStelle(sal_firmaLohnlaeufe oldLL, sal_firmaLohnlaeufe newLL)
		{
			// Taken once so every copy in this call gets the same insertdate.
			var insertDate = System.DateTime.Now;
			var newKstStellen = _kostenstelle.Data(oldLL.key_Lohnlauf).ToList();
			// Capacity is set to the source count so the map does not need to grow while filling.
			var kostenstelleMap = new System.Collections.Generic.Dictionary<sal_kostenstellen, sal_kostenstellen>(newKstStellen.Count);
			foreach (var kostenstelle in newKstStellen)
			{
				kostenstelleMap.Add(kostenstelle, new sal_kostenstellen()
				{
					key = new KstKey()
					{
						fk_lohnlauf = newLL.key_Lohnlauf,
						key_kst = kostenstelle.key.key_kst
					},
					FK_Firma = kostenstelle.FK_Firma,
					TopalGUID = kostenstelle.TopalGUID,
					TopalID = kostenstelle.TopalID,
					bemerkungen = kostenstelle.bemerkungen.SecureTrim(),
					bezeichnung0 = kostenstelle.bezeichnung0.SecureTrim(),
					bezeichnung1 = kostenstelle.bezeichnung1.SecureTrim(),
					bezeichnung2 = kostenstelle.bezeichnung2.SecureTrim(),
					bezeichnung3 = kostenstelle.bezeichnung3.SecureTrim(),
					endstufe = kostenstelle.endstufe,
					fk_parent = kostenstelle.fk_parent,
					fromdate = kostenstelle.fromdate,
					insertdate = insertDate,
					insertuser = SessionManager.Current.LoggedInUser.Loginname,
					kstnr = kostenstelle.kstnr.SecureTrim(),
					todate = kostenstelle.todate,
				});
			}

			return kostenstelleMap;
		}
	}

}
