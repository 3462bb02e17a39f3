// Stand-in for the accounting server's COM client entry point (TopalServerAPI.Manager). The COM
// component is installed only with the accounting software, which is not on this machine, so
// creating a Manager fails as an unregistered COM class does; the members below are the ones the
// payroll calls and are never reached without that component.
using System;
using System.Runtime.InteropServices;
using TopalTypes;

namespace TopalServerAPI
{
    public class Manager : IDisposable
    {
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        public Manager()
        {
            // The code goes in as the exception's HRESULT, so a caller that checks ErrorCode or
            // HResult sees the same value COM interop gives for an unregistered class. The
            // installed client's constructor returns an instance instead.
            throw new COMException("The accounting server's COM client is not installed on this machine.", ClassNotRegistered);
        }

        public bool UseSSL { get; set; }
        public bool IsConnected { get; private set; }
        public Version ServerVersion { get; private set; }
        public IData Clients { get; private set; }
        public IData NumRanges { get; private set; }
        public IData Accounts { get; private set; }
        public IData CostCenters { get; private set; }
        public IData VATCodes { get; private set; }

        private static Exception NotAvailable()
        {
            return new COMException("The accounting server's COM client is not installed on this machine.", ClassNotRegistered);
        }

        public void SetParam(string name, string value) => throw NotAvailable();
        public bool Login(string url, string user, string password, out string error) => throw NotAvailable();
        public void Logout() => throw NotAvailable();
        public void Close() => throw NotAvailable();
        public void Disconnect(bool save) => throw NotAvailable();
        public void Dispose() { }
        public void LoadClients() => throw NotAvailable();
        public void LoadGlobalClients() => throw NotAvailable();
        public void SetGlobalClient(IClient client) => throw NotAvailable();
        public void SetGlobalFiscalYear(IFiscalYear fiscalYear) => throw NotAvailable();
        public void LoadNumRanges() => throw NotAvailable();
        public void LoadAccounts() => throw NotAvailable();
        public void LoadCostCenters() => throw NotAvailable();
        public void LoadVATCodes() => throw NotAvailable();
        public int FindAccountID(string code) => throw NotAvailable();
        public IAccount FindAccount(string code) => throw NotAvailable();
        public int FindCostCenterID(string code) => throw NotAvailable();
        public ICostCenter FindCostCenter(string code) => throw NotAvailable();
        public IVAT FindVAT(string code) => throw NotAvailable();
        public void FillVATPostingAmount(IPosting posting, IVAT vat, decimal amount, decimal amountFc) => throw NotAvailable();
        public int FindTransaction(int docNum, out ITransaction transaction) => throw NotAvailable();
        public int SaveTransaction(ITransaction transaction) => throw NotAvailable();
        public int DeleteTransaction(ITransaction transaction) => throw NotAvailable();
        public string GetErrorMessage(int errorCode) => throw NotAvailable();
    }
}
