/*
 * Builds hyphen-joined identifiers from one string and two numbers, and the second-level and
 * end-to-end IDs come out identical.
 */
using System;

namespace MIVORIO.BIZ.ISO20022;

public class IDComposite
{
    /// <summary>
    /// Field initializers run before this body, so the formatters are already set. For example, aID
    /// "A", bID 3 and cID 7 give BID "A-3", and both CID and EndToEndID "A-3-7".
    /// </summary>
    internal IDComposite(int bID, int cID, string aID)
    {
        AID = aID;
        BID = BID_Formatter(bID, aID);
        CID = CID_Formatter(bID, cID, aID);
        EndToEndID = EndToEndID_Formatter(aID, bID, cID);
    }

    private readonly Func<int, int, string, string> CID_Formatter = (bid, cid, aid) => $"{aid}-{bid}-{cid}";
    private readonly Func<int, string, string> BID_Formatter = (bid, aid) => $"{aid}-{bid}";
    private readonly Func<string, int, int, string> EndToEndID_Formatter = (aid, bid, cid) => $"{aid}-{bid}-{cid}";


    public string AID { get; }
    public string BID { get; }
    public string CID { get; }
    public string EndToEndID { get; }
}
