namespace Commons
{
	public enum Lohnstatus
	{
		/// <summary>
		/// MONAT is 0, so it is the default wage basis.
		/// </summary>
		MONAT = 0,
		STD = 1,
		TAG = 2,
		JAHR = 3,
		Monatslohn = MONAT
	}
}
