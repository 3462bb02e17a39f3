namespace Commons
{
    /// <summary>
    /// Which value of a reserve field is read or written: the
    /// numeric, text, date or hidden column. Number and Date are the names the calculation uses for Num and Datum;
    /// Berechnung is the numeric value that the booking writes into a calculation field (the other generation's
    /// booking writes Number there); Hour and Reserve are named by the calculation only.
    /// </summary>
    public enum ReserveFeldTyp
    {
        Num,
        Text,
        Datum,
        Hidden,
        Reserve,
        Hour,
        Number = Num,
        Date = Datum,
        Berechnung = Num
    }
}
