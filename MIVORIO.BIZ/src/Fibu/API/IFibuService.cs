/*
 * Contract for an external accounting connection. Connect takes a URL, credentials and an SSL flag
 * and returns a FibuConnection, which is also exposed as a property. The other calls list clients
 * and number ranges, post or delete payroll documents, and import VAT, views, accounts and cost
 * centres.
 */
namespace MIVORIO.BIZ.Fibu.API
{
    using System.Collections.Generic;
    using System;
    using MIVORIO.BIZ.Model;
    using System.Diagnostics.CodeAnalysis;
    using Commons;

    public interface IFibuService
    {
        FibuConnection FibuConnection { get; }
        FibuConnection Connect(string url, string user, string pw, bool useSsl);
        void Disconnect();
        List<IClient> GetClients(bool direct = false);
        List<INumRange> GetNumRanges(IClient client, bool direct = false);
        int DeleteBelegTopal(LohnLaufStruct ll);
        /// <summary>
        /// VerbucheInTopal takes a number-range ID, a beleggruppe name and a progress callback of
        /// (int, int, string). Both it and DeleteBelegTopal return an int.
        /// </summary>
        int VerbucheInTopal(LohnLaufStruct ll, int numKreisID, string beleggruppe, Action<int, int, string> progressAction);
        List<INumRange> GetNumRangesInFiscalYear();
        void ImportMwst();
        void ImportSichten(LohnLaufStruct ll, Sichten sicht);
        void FibuKontoImport(LohnLaufStruct ll);
        void KostenStelleImport(LohnLaufStruct ll);
    }
}
