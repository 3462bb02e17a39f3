/*
 * Caches REST lookups for one client and one payroll run. The constructor reads the run's
 * settlement date and resolves the fiscal year containing it. Every later request is then scoped
 * to that client and fiscal year, and VAT codes also to that date. Each list is loaded lazily on
 * first use through the connection provider. Most lists are kept as dictionaries keyed by code, or
 * by id for number ranges, so the Find methods can look them up directly. Whenever IsNullOrEmpty
 * flags a map, it is requested again.
 */
using Commons;
using Commons.Exceptions;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using TopalRest.Models;

namespace MIVORIO.BIZ.Fibu.REST
{
  using Client = TopalRest.Models.Client;
  using NumRange = TopalRest.Models.NumRange;

  internal class FibuDataCache
  {
    private readonly RestConnectionProvider _connectionProvider;
    private Dictionary<string, VAT> _vatMappings;
    private Dictionary<string, Account> _accountMappings;
    private Dictionary<string, CostCenter> _costcenterMappings;
    private Dictionary<int, NumRange> _numRangeMappings;
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    public List<Client> _clients;
    private List<Currency> _currencies;

    /// <summary>
    /// Client must be assigned before GetFiscalYearId runs, because the fiscal year lookup reads
    /// Client.id. Missing runs, clients or fiscal years all throw ManagedException, so a
    /// constructed cache always has a valid FiscalYearId.
    /// </summary>
    internal FibuDataCache(RestConnectionProvider provider, Client client, int lohnlaufKey)
    {
      _connectionProvider = provider;
      Client = client;
      var lohnlaufStruct = Lohnlauf.Data(lohnlaufKey);
      if (lohnlaufStruct == null)
      {
        throw new ManagedException(string.Format(Resources.FibuSandbox_DeleteBelegTopal_Angegebener_Lohnlauf_nicht_vorhanden));
      }
      Abrechnungsdatum = lohnlaufStruct.abrechnungsdatum;
      FiscalYearId = GetFiscalYearId(Client.id, lohnlaufStruct.abrechnungsdatum);
      Logger.Debug($"Initialized FibuDataCache: ClientId:{Client.id}, FiscalYearId:{FiscalYearId}, Abrechnungsdatum:{Abrechnungsdatum:dd.MM.yyyy}");
    }

    public int FiscalYearId { get; }
    public Client Client { get; }
    public DateTime Abrechnungsdatum { get; }

    /// <summary>
    /// All the lazy properties share this pattern: the first read stores the server result in the
    /// backing field, and later reads reuse that field. The scope values used for the request never
    /// change after construction.
    /// </summary>
    public List<Currency> Currencies => _currencies.IsNullOrEmpty() ? _currencies = GetCurrencies(Client.id, FiscalYearId) : _currencies;

    public List<Client> Clients => _clients.IsNullOrEmpty() ? _clients = GetClients() : _clients;

    /// <summary>
    /// The list-returning properties build a new list from the dictionary values on each read.
    /// Changing that list does not change the cache.
    /// </summary>
    public List<CostCenter> CostCenters => (_costcenterMappings.IsNullOrEmpty() ? _costcenterMappings = GetCostCentersMappings(Client.id) : _costcenterMappings).Values.ToList();

    public List<Account> Accounts => (_accountMappings.IsNullOrEmpty() ? _accountMappings = GetAccountMappings(Client.id, FiscalYearId) : _accountMappings).Values.ToList();

    public List<VAT> VatCodes => (_vatMappings.IsNullOrEmpty() ? _vatMappings = GetVatMappings(Client.id, FiscalYearId, Abrechnungsdatum) : _vatMappings).Values.ToList();

    public List<NumRange> NumRanges => (_numRangeMappings.IsNullOrEmpty() ? _numRangeMappings = GetNumRangeMappings(Client.id, FiscalYearId) : _numRangeMappings).Values.ToList();

    /// <summary>
    /// A code missing from the server data throws ManagedException rather than returning null.
    /// </summary>
    public VAT FindVATByCode(string code)
    {
      if (_vatMappings.IsNullOrEmpty())
      {
        _vatMappings = GetVatMappings(Client.id, FiscalYearId, Abrechnungsdatum);
      }

      if (_vatMappings.TryGetValue(code, out var vat))
      {
        return vat;
      }
      else
      {
        throw new ManagedException(string.Format(Resources.RestFibuService_FindVATByCode_MwSt_mit_code__0__nicht_gefunden, code));
      }
    }

    /// <summary>
    /// Unlike the code lookups, this scans the account list and returns null when no id matches.
    /// </summary>
    public Account FindAccountById(int id)
    {
      return Accounts.FirstOrDefault(x => x.id == id);
    }

    public Account FindAccountByCode(string code)
    {
      if (_accountMappings.IsNullOrEmpty())
      {
        _accountMappings = GetAccountMappings(Client.id, FiscalYearId);
      }

      if (_accountMappings.TryGetValue(code, out var account))
      {
        return account;
      }
      else
      {
        throw new ManagedException(string.Format(Resources.RestFibuService_FindAccountByCode_Fibukonto_mit_code__0__nicht_gefunden, code));
      }
    }

    public CostCenter FindCostCenterByCode(string code)
    {
      if (_costcenterMappings.IsNullOrEmpty())
      {
        _costcenterMappings = GetCostCentersMappings(Client.id);
      }

      if (_costcenterMappings.TryGetValue(code, out var cc))
      {
        return cc;
      }
      else
      {
        throw new ManagedException(string.Format(Resources.RestFibuService_FindAccountByCode_Kostenstelle_mit_code__0__nicht_gefunden, code));
      }
    }

    /// <summary>
    /// Despite its name, this looks up by numeric range id, the key used in GetNumRangeMappings.
    /// </summary>
    public NumRange FindNumRangeByCode(int id)
    {
      if (_numRangeMappings.IsNullOrEmpty())
      {
        _numRangeMappings = GetNumRangeMappings(Client.id, FiscalYearId);
      }

      if (_numRangeMappings.TryGetValue(id, out var numRange))
      {
        return numRange;
      }
      else
      {
        throw new ManagedException(string.Format(Resources.RestFibuService_FindNumRangeByCode_Fibu_NumKreis_mit_Id__0__wurde_nicht_gefunden, id));
      }
    }

    //helper
    private int GetFiscalYearId(int clientId, DateTime date)
    {
      // Clients comes from the server's full client list, not from the Client passed in, so the id
      // must also exist there.
      var client = Clients?.FirstOrDefault(x => x.id.Equals(clientId)) ?? throw new ManagedException(string.Format(Resources.RestConnectionProvider_Connect_Fibu_Client__0__nicht_gefunden, clientId));
      // Matches the fiscal year whose date range contains the settlement date. The first match in
      // server order wins.
      var fiscalYear = client.fiscalYears?.FirstOrDefault(x => date.Date >= x.dateFrom.Date && date.Date <= x.dateUntil.Date) ??
                       throw new ManagedException(string.Format(Resources.DllFibuService_ExecuteFibuAction_Jahr__0__nicht_gefunden_in_Fibu, date.Year));

      return fiscalYear.id;
    }

    private List<Currency> GetCurrencies(int clientId, int fiscalYearId)
    {
      return _connectionProvider.Get<List<Currency>>($"clients/{clientId}/fiscalYears/{fiscalYearId}/currencies");
    }

    private List<Client> GetClients()
    {
      return _connectionProvider.Get<List<Client>>("clients");
    }

    private Dictionary<string, VAT> GetVatMappings(int clientId, int fiscalYearId, DateTime datetime)
    {
      // The date is sent as year, month and day joined by %2F, an encoded slash, with no zero
      // padding. For example, month 3 and day 5 end in 3%2F5.
      var uri = $"clients/{clientId}/fiscalYears/{fiscalYearId}/vats/bydate?date={datetime.Year}%2F{datetime.Month}%2F{datetime.Day}";
      // ToDictionary throws if two entries share a code, so duplicate codes from the server make
      // the whole load fail. The same holds for the account, cost center and number range maps.
      return _connectionProvider.Get<List<VAT>>(uri).ToDictionary(x => x.code);
    }

    private Dictionary<string, Account> GetAccountMappings(int clientId, int fiscalYearId)
    {
      var uri = $"clients/{clientId}/fiscalYears/{fiscalYearId}/accounts";
      return _connectionProvider.Get<List<Account>>(uri).ToDictionary(x => x.code);
    }

    private Dictionary<string, CostCenter> GetCostCentersMappings(int clientId)
    {
      var uri = $"clients/{clientId}/costcenters";
      return _connectionProvider.Get<List<CostCenter>>(uri).ToDictionary(x => x.code);
    }

    private Dictionary<int, NumRange> GetNumRangeMappings(int clientId, int fiscalYearId)
    {
      var uri = $"clients/{clientId}/fiscalYears/{fiscalYearId}/numranges";
      return _connectionProvider.Get<List<NumRange>>(uri).ToDictionary(x => x.id);
    }
  }
}
