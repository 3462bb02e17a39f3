/*
 * Works out which children of one employee qualify for Kizu and Auzu in the current settlement run
 * and which amount applies to each, then reports those amounts grouped by value. The constructor
 * loads the employee's Fak, Versicherung and canton into read-only proxies. The first call to any
 * count or amount getter runs Calculate. Calculate checks that data, selects qualifying children
 * from sal_mitarbeiterkinder and fills the two child-to-amount dictionaries. Each amount is either
 * a stored differenzBetrag on the child or a tariff from IFakService, and later getters only read
 * the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using MIVORIO.BIZ.ioc;


namespace MIVORIO.BIZ
{
    public class ZulagenProvider
    {
        private readonly int _persKey;
        private readonly MitarbeiterProxy _mitarbeiter;
        /// <summary>
        /// Minimum combined number of qualifying Kizu and Auzu entries that, together with a canton
        /// in _specialCantons, switches Calculate to the single-sequence numbering.
        /// </summary>
        private const int KIND_UPPER_RANGE = 3;

        /// <summary>
        /// Set only at the end of a Calculate that did not throw; until then every getter triggers
        /// Calculate.
        /// </summary>
        private bool _isCalculated;

        private readonly IFakService _fakService = PayrollAdminBIZ.IOC.Bootstrapper.GetInstance<IFakService>();

        /// <summary>
        /// Matched against the upper-cased canton short name taken from the Versicherung.
        /// </summary>
        private readonly List<string> _specialCantons = new List<string> { "GE", "VD", "FR", "NE", "VS" };

        /// <summary>
        /// Filled by Calculate. KinderProxy does not override equality, so each proxy built in
        /// KizuKinder or AuzuKinder is a distinct key.
        /// </summary>
        private readonly Dictionary<KinderProxy,double> _kizuDetails = new Dictionary<KinderProxy, double>();
        private readonly Dictionary<KinderProxy,double> _auzuDetails = new Dictionary<KinderProxy, double>();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ZulagenProvider(int persKey)
        {
            _persKey = persKey;
            // The session lives only for the constructor; every value the proxies need, including
            // Fak, Versicherung and canton, is read inside their constructors, so nothing is
            // loaded after disposal.
            using (var session = new Session())
            {
                _mitarbeiter = new MitarbeiterProxy(Mitarbeiter.DataClass(_persKey, session));
            }
        }
       
        public int GetPersKey() => _persKey;

        /// <summary>
        /// index is 1-based into the amount groups built by GetAuzu; returns how many children
        /// share that group's amount, or 0 when the index lies past the last group.
        /// </summary>
        public int GetNrAuzu(int index)
        {
            var r = GetCount(GetAuzu(), index);
            Logger.Debug( $"Count AuZu[{index}]:{r}");
            return r;
        }

        public int GetNrKizu(int index)
        {
            var r = GetCount(GetKizu(), index);
            Logger.Debug($"Count Kizu[{index}]:{r}");
            return r;
        }

        /// <summary>
        /// Returns the amount of the index-th Kizu group and pairs with GetNrKizu on the same
        /// index. For example, groups [(2, 200), (1, 250)] give GetNrKizu(1)=2 and
        /// GetBetragKizu(1)=200, while index 3 gives 0.
        /// </summary>
        public double GetBetragKizu(int index)
        {
            var r = GetValue(GetKizu(), index);
            Logger.Debug( $"Value Kizu[{index}]:{r}");
            return r;
        }

        public double GetBetragAuZu(int index)
        {
            var r = GetValue(GetAuzu(), index);
            Logger.Debug($"Value Auzu[{index}]:{r}"); 
            return r;
        }
        

        /// <summary>
        /// Both helpers treat index as 1-based, so index n reads data[n - 1]; an empty list or an
        /// index above data.Count yields 0.
        /// </summary>
        private double GetValue(List<KeyValuePair<int,double>> data, int index)
        {
            if (data.IsNullOrEmpty() || data.Count <= (index - 1)) return 0.0;
            return data[index - 1].Value;
        }

        private int GetCount(List<KeyValuePair<int, double>> data, int index)
        {
            if (data.IsNullOrEmpty() || data.Count <= (index - 1)) return 0;
            return data[index - 1].Key;
        }

        /// <summary>
        /// Counts children with an Auzu amount, not amount groups, so it can exceed the number of
        /// valid indexes for GetNrAuzu.
        /// </summary>
        public int NrAuZuTotal()
        {
            if (!_isCalculated)
            {
                Calculate();
            }
            return _auzuDetails.Count;
        }

        public int NrKiZuTotal()
        {
            if (!_isCalculated)
            {
                Calculate();
            }
            return _kizuDetails.Count;
        }

        /// <summary>
        /// Groups the Auzu entries by amount. Each pair holds the number of children with that
        /// amount as Key and the amount as Value, in the order GroupBy first meets each amount
        /// while enumerating the dictionary.
        /// </summary>
        private List<KeyValuePair<int, double>> GetAuzu()
        {
            if (!_isCalculated)
            {
                Calculate();
            }
            return _auzuDetails.GroupBy(x => x.Value)
                .Select(g => new KeyValuePair<int,double>( g.ToList().Count, g.Key)).ToList();
        }

        private List<KeyValuePair<int, double>> GetKizu()
        {
            if (!_isCalculated)
            {
                Calculate();
            }
            return _kizuDetails.GroupBy(x => x.Value)
                .Select(g => new KeyValuePair<int,double>(g.ToList().Count, g.Key)).ToList();
        }
        

        /// <summary>
        /// Validation must run before any child query. A missing Fak, Versicherung or canton throws
        /// ManagedException with a localized message naming the employee or the Versicherung, and
        /// leaves _isCalculated false.
        /// </summary>
        private void Calculate()
        {
            if (_mitarbeiter.Fak == null)
            {
                throw new ManagedException(string.Format(Properties.Resources.Loer_KizuKinder_Kein_FAK_Kanton_für_Person___0____1___2___zugewiesen, _mitarbeiter.PersNr.SecureTrim(),
                    _mitarbeiter.Name.SecureTrim(), _mitarbeiter.Vorname.SecureTrim()));
            }

            var fakCassa = _mitarbeiter.Fak.Versicherung;
            if (fakCassa == null)
            {
                throw new ManagedException(string.Format(Properties.Resources.ZulagenProvider_Calculate_Keine_Versicherung_gesetzt_auf_FAK__0_, _mitarbeiter.Fak?.Versicherung.Canton));
            }

            if (string.IsNullOrEmpty(_mitarbeiter.Fak?.Versicherung.Canton))
            {
                throw new ManagedException(string.Format(Properties.Resources.ZulagenProvider_Calculate_Kein_Kanton_gesetzt_in_der_Versicherung__0_, fakCassa.Bezeichnung));
            }

            // A child with kz == 1 and az == 1 can land in both lists, and then counts twice in
            // accountableChildren.
            var auzuKinder = AuzuKinder();
            var kizuKinder = KizuKinder();
            var isSpecialCanton = _specialCantons.Contains(_mitarbeiter.Fak?.Versicherung.Canton.ToUpperInvariant());
            var accountableChildren = GetAlleBerechtigteKinderNr(auzuKinder, kizuKinder);
            Logger.Debug( $"=> Canton: {_mitarbeiter.Fak?.Versicherung.Canton.ToUpperInvariant()} and nr accountable children {accountableChildren}");

            // Example: canton VD with one Auzu and two Kizu children gives 3, so the special
            // numbering applies. Canton VD with two children, or three children in a canton
            // outside the list, takes the default branch.
            if (isSpecialCanton && accountableChildren >= KIND_UPPER_RANGE)
            {
                Logger.Debug("=> Special Handling");
                CalculateSingleStepBetrag(kizuKinder, auzuKinder);
            }
            else
            {
                Logger.Debug("=> Default Handling");
                CalculateBetragKizuKinder(kizuKinder);
                CalculateBetragAuZuKinder(auzuKinder);
            }

            _isCalculated = true;
        }

        private int GetAlleBerechtigteKinderNr(IEnumerable<KinderProxy> auzuKinder, IEnumerable<KinderProxy> kizuKinder) =>
           auzuKinder.Count() + kizuKinder.Count() ;

        private List<KinderProxy> KizuKinder()
        {
            using (var session = new Session())
            {
                // Rows for this employee with kz == 1; the criteria string embeds _persKey
                // directly.
                var p1 = new XPCollection<sal_mitarbeiterkinder>(session)
                {
                    Criteria = CriteriaOperator.Parse(
                         $"key.fk_mitarbeiter.key_mitarbeiter == {_persKey} && kz == 1"
                    )
                };
                var kindKz = new List<sal_mitarbeiterkinder>();
                foreach (var m in p1)
                {
                    Logger.Debug("Calculating #Kinder Kinderzulagen");
                    // Children without kz_bis never qualify, whatever other fields they carry.
                    if (!m.kz_bis.HasValue)
                    {
                        Logger.Debug($"KiZu Child {m.name.SecureTrim()} {m.vorname.SecureTrim()} has no KiZu Bis Date set, skipping");
                        continue;
                    }
                    // Both dates go through JustBeforeMidnightTime, so time of day does not decide
                    // and a kz_bis on the settlement day itself still qualifies.
                    if (m.kz_bis.Value.JustBeforeMidnightTime() >= Lohnlauf.Abrechnungsdatum.JustBeforeMidnightTime())
                    {
                        kindKz.Add(m);
                        Logger.Debug($"KiZu Child {m.name.SecureTrim()} {m.vorname.SecureTrim()} has KiZu");
                        Logger.Debug($"#KiZu Child:{kindKz.Count}");
                    }
                    else
                    {
                        Logger.Debug($"KiZu Child {m.name.SecureTrim()} {m.vorname.SecureTrim()} not in Lohnlauf range. Kizu Bis {m.kz_bis.Value:dd.MM.yyyy}");
                    }
                }
                // Proxies are created while the session is still open, copying the values
                // Calculate reads later.
                return kindKz.ConvertAll(x => new KinderProxy(x));
            }
        }

        /// <summary>
        /// Default numbering: every Kizu child is priced with the group size as count, e.g. three
        /// Kizu children each get count 3.
        /// </summary>
        private void CalculateBetragKizuKinder(List<KinderProxy> kiZuKinder)
        {
            if (kiZuKinder.IsNullOrEmpty()) return;
            kiZuKinder.ForEach(child =>
            {
                CalculateKizuBetragSingle(child, kiZuKinder.Count);
            });
        }

        
        
        /// <summary>
        /// One numbering runs across both groups: Auzu children first, youngest first, then Kizu
        /// children, youngest first, continuing the count. Example: one Auzu and two Kizu children
        /// give the Auzu child count 1, and the Kizu children counts 2 and 3 from youngest to
        /// oldest.
        /// </summary>
        private void CalculateSingleStepBetrag(IEnumerable<KinderProxy> kizu, IEnumerable<KinderProxy> auzu)
        {
            Logger.Debug($"Special handling: calculating KiZu/AuZu for special Canton  {_mitarbeiter.Fak?.Versicherung.Canton.ToUpperInvariant()}");
            var count = 1;
            foreach (var child in auzu.OrderByDescending(x => x.Gebdatum))
            {
                CalculateAuzuBetragSingle(child, count);
                count += 1;
            }
            foreach (var child in kizu.OrderByDescending(x => x.Gebdatum))
            {
                CalculateKizuBetragSingle(child, count);
                count += 1;
            }
        }

        private void CalculateKizuBetragSingle(KinderProxy child, int count)
        {
            
            Logger.Debug($"Calculating KiZu Beitrag for kind {child.Id}, nrOfChildern {count}");
            
            // A stored DifferenzBetragKiZu replaces the tariff lookup entirely, so count and the
            // child's age are ignored for that child.
            if (child.DifferenzBetragKiZu.HasValue)
            {
                Logger.Debug($"Kinder {child.Id} has differenzBetrag {child.DifferenzBetragKiZu}");
                _kizuDetails.Add(child, child.DifferenzBetragKiZu.Value);
                return;
            }
            Logger.Debug("Using Fak Central Service");
            
            var canton = _mitarbeiter.Fak?.Versicherung.Canton;
            // Age is taken at Lohnlauf.Abrechnungsdatum. The tariff call passes 1 here where the
            // Auzu path passes 2, along with canton, count and that age.
            var childAge = child.Gebdatum.GetAgeRounded(Lohnlauf.Abrechnungsdatum);
            var kzTarif = _fakService.GetFakTarif(canton, Lohnlauf.GetAbrechnungsDatum(), 1, count, childAge);
                
            Logger.Debug($"KiZu Beitrag for kind {child.Id}, nrOfChildern {count} =>{kzTarif}");
            _kizuDetails.Add(child, kzTarif);
        }

        private List<KinderProxy> AuzuKinder()
        {
            using (var session = new Session())
            {
                // Auzu candidates must also have kz == 1, so before the date checks they are a
                // subset of the Kizu query's rows.
                var p1 = new XPCollection<sal_mitarbeiterkinder>(session)
                {
                    Criteria = CriteriaOperator.Parse(
                        $"key.fk_mitarbeiter.key_mitarbeiter == {_persKey} && kz == 1 && az == 1"
                    )
                };
                var childrenListAz = new List<sal_mitarbeiterkinder>();
                foreach (var m in p1)
                {
                    Logger.Debug("Calculating #Kinder Ausbildungszulagen");
                    var dateFrom = m.az_von;
                    var dateTo = m.az_bis;
                    
                    // Both az_von and az_bis are required; a range with only one end set is
                    // skipped rather than treated as open.
                    if (!dateFrom.HasValue || !dateTo.HasValue)
                    {
                        Logger.Debug("Ausbildungszulagen von / bis not set, skipping");
                        continue;
                    }
                    // Unlike KizuKinder, which only needs an end date on or after the settlement
                    // date, this checks the settlement date against both ends via
                    // InYearMonthRange.
                    if (Lohnlauf.Abrechnungsdatum.InYearMonthRange(dateFrom.Value, dateTo.Value))
                    {
                        childrenListAz.Add(m);
                        Logger.Debug($"AuZu Child {m.name.SecureTrim()} {m.vorname.SecureTrim()} has AuZu");
                        Logger.Debug($"#AuZu Child:{childrenListAz.Count}");
                    }
                    else
                    {
                        Logger.Debug($"AuZu Child {m.name.SecureTrim()} {m.vorname.SecureTrim()} not in Lohnlauf range. Von {dateFrom:dd.MM.yyyy} Bis {dateTo:dd.MM.yyyy}");
                    }
                }

                return childrenListAz.ConvertAll(x => new KinderProxy(x));
            }
        }

        /// <summary>
        /// Same default numbering as CalculateBetragKizuKinder: each Auzu child is priced with the
        /// Auzu group size as count.
        /// </summary>
        private void CalculateBetragAuZuKinder(List<KinderProxy> auzuKinder)
        {
            if (auzuKinder.IsNullOrEmpty()) return;
            auzuKinder.ForEach(child =>
            {
                CalculateAuzuBetragSingle(child, auzuKinder.Count);
            });

        }

        /// <summary>
        /// Mirrors CalculateKizuBetragSingle for Auzu: a stored DifferenzBetragAuZu wins; otherwise
        /// it uses the Fak tariff for the canton, settlement date, count and rounded age.
        /// </summary>
        private  void CalculateAuzuBetragSingle(KinderProxy child, int count)
        {
            if (child.DifferenzBetragAuZu.HasValue)
            {
                Logger.Debug($"Kinder {child.Id} has differenzBetrag {child.DifferenzBetragAuZu}");
                _auzuDetails.Add(child, child.DifferenzBetragAuZu.Value);
                return;
            }
            Logger.Debug($"Calculating AuZu Beitrag for kind {child.Id}, nrOfChildern {count}");
            
            var canton = _mitarbeiter.Fak?.Versicherung.Canton;
            var childAge = child.Gebdatum.GetAgeRounded(Lohnlauf.Abrechnungsdatum);
            var azTarif = _fakService.GetFakTarif(canton, Lohnlauf.GetAbrechnungsDatum(), 2, count, childAge);
            
            Logger.Debug($"AuZu Beitrag for kind {child.Id}, nrOfChildern {count} => {azTarif}");
            _auzuDetails.Add(child,azTarif);
        }

        /// <summary>
        /// Snapshot of the employee fields Calculate needs, trimmed once at load time.
        /// </summary>
        private class MitarbeiterProxy
        {
            public MitarbeiterProxy(sal_mitarbeiter m)
            {
                PersNr = m.PersNr.SecureTrim();
                Name = m.Name.SecureTrim();
                Vorname = m.Vorname.SecureTrim();
                Fak = new FakProxy(m.FK_FAK);
            }

            public string PersNr { get; }
            public string Name { get; }
            public string Vorname { get; }
            public FakProxy Fak { get; }
        }

        private class FakProxy
        {
            /// <summary>
            /// A null fak still yields a FakProxy, with a null Id and a VersicherungProxy built
            /// from null.
            /// </summary>
            public FakProxy(sal_familienak fak)
            {
                Id = fak?.key_familienak;
                Versicherung = new VersicherungProxy(fak?.fk_versicherung);
            }

            public int? Id { get; }
            public VersicherungProxy Versicherung { get; }
        }

        private class VersHistProxy
        {
            public VersHistProxy(sal_versicherungenHist vh)
            {
                Id = vh?.key_versicherungshist;
            }

            public int? Id { get; }
        }

        private class VersicherungProxy
        {
            /// <summary>
            /// Resolved per instance from the MIVORIO.BIZ container, separate from the
            /// PayrollAdminBIZ container that supplies IFakService.
            /// </summary>
            private readonly CantonService _cantonService = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<CantonService>();
            public VersicherungProxy(sal_versicherungen v)
            {
                Id = v?.key_versicherung;
                Bezeichnung = I18nUtils.GetBezeichnung(v);
                Canton = _cantonService.GetCantonShortName(v?.fk_kanton);
            }

            public int? Id { get; }
            public string Bezeichnung { get; }
            public string Canton { get; }
        }

        /// <summary>
        /// Copies the child row so it can be used after the loading session is disposed; serves as
        /// a dictionary key by reference.
        /// </summary>
        private class KinderProxy
        {
            public KinderProxy(sal_mitarbeiterkinder child)
            {
                Id = child.key;
                Gebdatum = child.gebdatum;
                DifferenzBetragAuZu = child.differenzBetragAuZu;
                DifferenzBetragKiZu = child.differenzBetragKiZu;
                Fullname = child.name.SecureTrim() + "  " + child.vorname.SecureTrim();
            }

            public string Fullname { get; }
            public MitarbeiterkinderKey Id { get; }
            public DateTime Gebdatum { get; }
            public double? DifferenzBetragKiZu { get;  }
            public double? DifferenzBetragAuZu { get;  }

            public override string ToString() =>$"KinderProxy[Id:{Id}, Fullname: {Fullname}, Birthdate:{Gebdatum:dd.MM.yyyy}]";
        }
    }
}
