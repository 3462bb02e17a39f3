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
		Monatslohn = MONAT,
		// the withholding-tax model's name for the monthly basis
		MonthlyData = MONAT,
		// the names the Swissdec person builder uses: Stundenlohn is STD; the code gives no number
		// for the other two, so they follow 3 in code order
		Stundenlohn = STD,
		Tages_Stundenlohn = 4,
		Tages_Stundenlohn_ohne_Spesen = 5
	}
}
