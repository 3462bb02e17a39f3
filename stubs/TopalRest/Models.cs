// Stand-in for the accounting server's REST data classes (TopalRest.Models): plain JSON data
// objects with the members that the payroll's REST accounting client reads and writes.
using System;
using System.Collections.Generic;

namespace TopalRest.Models
{
    public class Client
    {
        public int id { get; set; }
        public Guid? guid { get; set; }
        public string name { get; set; }
        public List<FiscalYear> fiscalYears { get; set; }
    }

    public class FiscalYear
    {
        public int id { get; set; }
        public string name { get; set; }
        public DateTime dateFrom { get; set; }
        public DateTime dateUntil { get; set; }
        public DateTime docDateFrom { get; set; }
        public DateTime docDateUntil { get; set; }
        public bool closed { get; set; }
    }

    public class NumRange
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public int currNum { get; set; }
        public int startNum { get; set; }
        public int fiscalYearFID { get; set; }
        public bool isDefault { get; set; }
    }

    public class Transaction
    {
        public int id { get; set; }
        public int transactionTypeFID { get; set; }
        public int numRangeFID { get; set; }
        public string docType { get; set; }
        public DateTime docDate { get; set; }
        public List<Posting> postings { get; set; } = new List<Posting>();
    }

    public class Posting
    {
        public int accountFID { get; set; }
        public int? contraAccountFID { get; set; }
        public decimal amount { get; set; }
        public bool isDebit { get; set; }
        public string text { get; set; }
        public string freeCode { get; set; }
        public int? costCenterFID { get; set; }
        public int? postingTypeFID { get; set; }
    }

    public class Account
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public int currencyFID { get; set; }
        public bool isInactiv { get; set; }
    }

    public class CostCenter
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string comment { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public int groupId { get; set; }
        public bool isGroup { get; set; }
        public bool isInactive { get; set; }
        public bool isProject { get; set; }
        public List<int> methods { get; set; } = new List<int>();
    }

    public class VAT
    {
        public string code { get; set; }
        public string description { get; set; }
        public int accountFID { get; set; }
        public bool isInclusive { get; set; }
        public bool isInputTax { get; set; }
        public decimal quote { get; set; }
        public decimal rate { get; set; }
    }

    public class Currency
    {
        public int id { get; set; }
        public string isoCode { get; set; }
    }
}
