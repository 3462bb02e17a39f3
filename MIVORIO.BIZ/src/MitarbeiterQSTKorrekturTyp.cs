namespace MIVORIO.BIZ
{
    /// <summary>
    /// Kind of an employee's withholding tax correction (sal_mitarbQstKorr.KorrekturTyp, stored as
    /// a number). The code gives no number, so the member is numbered in code order.
    /// </summary>
    public enum MitarbeiterQSTKorrekturTyp
    {
        StornoKorrektur
    }
}
