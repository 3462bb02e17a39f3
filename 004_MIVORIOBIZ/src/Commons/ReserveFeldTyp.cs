namespace Commons
{
    /// <summary>
    /// Which value of a reserve field is read or written: the
    /// numeric, text, date or hidden column. Number and Date are the names the calculation uses for Num and Datum;
    /// Hour, Berechnung and Reserve are named by the calculation only.
    /// </summary>
    public enum ReserveFeldTyp
    {
        Num,
        Text,
        Datum,
        Hidden,
        Berechnung,
        Reserve,
        Hour,
        Number = Num,
        Date = Datum
    }
}
