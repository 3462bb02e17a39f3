// Stand-in for the data types of the accounting server's COM client assemblies (TopalServerAPI,
// TopalTypes, TopalClient): plain data holders with the members the payroll reads and sets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TopalServerAPI
{
    using TopalTypes;

    public interface IClient
    {
        int ID { get; }
        Guid GUID { get; }
        string Name { get; }
        IData FiscalYears { get; }
    }

    public interface INumRange
    {
        int ID { get; }
        string Code { get; }
        string Name { get; }
        int CurrNum { get; }
        int StartNum { get; }
        int FiscalYearFID { get; }
        bool IsDefault { get; }
    }

    public class NumRange : INumRange
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int CurrNum { get; set; }
        public int StartNum { get; set; }
        public int FiscalYearFID { get; set; }
        public bool IsDefault { get; set; }
    }
}

namespace TopalTypes
{
    public interface IData : IEnumerable
    {
    }

    public interface IFiscalYear
    {
        string Name { get; }
        DateTime DateFrom { get; }
        DateTime DateUntil { get; }
    }

    public interface IAccount
    {
        bool IsInactiv { get; }
    }

    public interface ICostCenter
    {
        bool IsInactive { get; }
    }

    public interface IVAT
    {
        string Code { get; }
        string Description { get; }
        string AccountCode { get; }
        bool IsInclusive { get; }
        bool IsInputTax { get; }
        decimal Quote { get; }
        decimal Rate { get; }
    }

    public interface IPosting
    {
    }

    public interface ITransaction
    {
        DateTime DocDate { get; set; }
        int DocNum { get; }
        IList<IPosting> Postings { get; }
    }
}

namespace TopalClient
{
    using TopalTypes;

    public class Account : IAccount
    {
        public int ID { get; set; }
        public Guid Guid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string CurrencyCode { get; set; }
        public bool IsInactiv { get; set; }
    }

    public class CostCenter : ICostCenter
    {
        public int ID { get; set; }
        public Guid Guid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int GroupID { get; set; }
        public bool IsGroup { get; set; }
        public bool IsInactive { get; set; }
        public bool IsProject { get; set; }
        public List<int> Methods { get; set; } = new List<int>();
    }

    public class VAT : IVAT
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string AccountCode { get; set; }
        public bool IsInclusive { get; set; }
        public bool IsInputTax { get; set; }
        public decimal Quote { get; set; }
        public decimal Rate { get; set; }
    }

    public class Posting : IPosting
    {
        public int AccountFID { get; set; }
        public int ContraAccountFID { get; set; }
        public decimal Amount { get; set; }
        public bool IsDebit { get; set; }
        public string Text { get; set; }
        public string FreeCode { get; set; }
        public int CostCenterFID { get; set; }
        public int PostingTypeFID { get; set; }
    }

    public class Transaction : ITransaction
    {
        public int TransactionTypeFID { get; set; }
        public int NumRangeFID { get; set; }
        public string DocType { get; set; }
        public DateTime DocDate { get; set; }
        public int DocNum { get; set; }
        public IList<IPosting> Postings { get; } = new List<IPosting>();
    }
}
