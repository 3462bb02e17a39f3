/*
 * Gives each payroll-calculation error an int code and, for most codes, a LocalizedDescription key
 * in Properties.Resources. Named codes fill 1 to 19 and scattered numbers from 1005 to 1046. Most
 * of the later names are aliases, which the compiler resolves to an earlier member's number.
 * Aliases therefore compare equal, and a switch cannot list two of them as separate case labels.
 * An alias that carries an attribute repeats its target's key, so both names show the same text.
 * Where a value has several names, which one Enum.ToString or Enum.GetName returns is not
 * guaranteed, so comparing values holds where comparing name strings can fail.
 */
namespace Commons
{
	/// <summary>
	/// No member is 0, so default(BerechnungErrors), or a field never set, holds a value with no
	/// name. Casting any int to this type succeeds without a check, and Enum.IsDefined tells
	/// whether the code exists.
	/// </summary>
	public enum BerechnungErrors
	{
		/// <summary>
		/// Codes 1 to 19 follow without gaps, and nothing is named from 20 to 1004.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Keine_Stelle_Noch_Nicht_Eingetreten", typeof(Properties.Resources))]
		Keine_Stelle_Noch_Nicht_Eingetreten = 1,
		[LocalizedDescription("BerechnungErrors_Geburtsdatum_Fehlt", typeof(Properties.Resources))]
		Geburtsdatum_Fehlt = 2,
		[LocalizedDescription("BerechnungErrors_Ausgetreten", typeof(Properties.Resources))]
		Ausgetreten = 3,
		[LocalizedDescription("BerechnungErrors_Stelle_Gesperrt_Inaktiv", typeof(Properties.Resources))]
		Stelle_Gesperrt_Inaktiv = 4,
		[LocalizedDescription("BerechnungErrors_Locked", typeof(Properties.Resources))]
		Locked = 5,
		/// <summary>
		/// The name holds a ü, so Enum.Parse finds it only when given that exact character and
		/// otherwise throws.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Keine_Lohnperiode_für_Stelle", typeof(Properties.Resources))]
		Keine_Lohnperiode_für_Stelle = 6,
		[LocalizedDescription("BerechnungErrors_Berechnung_0", typeof(Properties.Resources))]
		Berechnung_0 = 7,
		[LocalizedDescription("BerechnungErrors_Lohnart_Syntax_Error", typeof(Properties.Resources))]
		Lohnart_Syntax_Error = 8,
		[LocalizedDescription("BerechnungErrors_Stelle_Netto_Keine_Lohnart", typeof(Properties.Resources))]
		Stelle_Netto_Keine_Lohnart = 9,
		[LocalizedDescription("BerechnungErrors_Netto_Berechnung_NOK", typeof(Properties.Resources))]
		Netto_Berechnung_NOK = 10,
		[LocalizedDescription("BerechnungErrors_Stelleneintritt_Zukunft", typeof(Properties.Resources))]
		Stelleneintritt_Zukunft = 11,
		[LocalizedDescription("BerechnungErrors_Bereits_Berechnet", typeof(Properties.Resources))]
		Bereits_Berechnet = 12,
		[LocalizedDescription("BerechnungErrors_Keine_AuszahlungsArt", typeof(Properties.Resources))]
		Keine_AuszahlungsArt = 13,
		[LocalizedDescription("BerechnungErrors_Nettoziellohnart_Auf_Abzug", typeof(Properties.Resources))]
		Nettoziellohnart_Auf_Abzug = 14,
		[LocalizedDescription("BerechnungErrors_Nettoziellohnart_Nicht_Definiert", typeof(Properties.Resources))]
		Nettoziellohnart_Nicht_Definiert = 15,
		[LocalizedDescription("BerechnungErrors_Lohnabrechnung_Gesperrt", typeof(Properties.Resources))]
		Lohnabrechnung_Gesperrt = 16,
		[LocalizedDescription("BerechnungErrors_Nachfolgende_Berechnung", typeof(Properties.Resources))]
		Nachfolgende_Berechnung = 17,
		[LocalizedDescription("BerechnungErrors_Fixierte_Berechnung_in_LL", typeof(Properties.Resources))]
		Fixierte_Berechnung_in_LL = 18,
		[LocalizedDescription("BerechnungErrors_Falsche_QST_Kantonstabelle_Zugewiesen", typeof(Properties.Resources))]
		Falsche_QST_Kantonstabelle_Zugewiesen = 19,
		/// <summary>
		/// Three names share 1005: this one, ExBerErrQstKantonMissing and BerechnungErrorKanton404.
		/// After 1006, the numbers 1007 to 1009 stay unused.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_QST_Kanton_Nicht_Gefunden", typeof(Properties.Resources))]
		QST_Kanton_Nicht_Gefunden = 1005,
		[LocalizedDescription("BerechnungErrors_Ref_Kanton_Auf_QST_Kanton_Nicht_Gefunden", typeof(Properties.Resources))]
		Ref_Kanton_Auf_QST_Kanton_Nicht_Gefunden = 1006,
		[LocalizedDescription("BerechnungErrors_QST_Code_Stimmt_Nicht_Abzugstatus_Prozent__Kanton", typeof(Properties.Resources))]
		QST_Code_Stimmt_Nicht_Abzugstatus_Prozent__Kanton = 1010,
		[LocalizedDescription("BerechnungErrors_QST_Code_Stimmt_Nicht_Abzugstatus_Fr_Kanton", typeof(Properties.Resources))]
		QST_Code_Stimmt_Nicht_Abzugstatus_Fr_Kanton = 1011,
		/// <summary>
		/// From here the codes run without gaps from 1012 to 1023.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_AHV_Freigrenze_Not_Set", typeof(Properties.Resources))]
		AHV_Freigrenze_Not_Set = 1012,
		[LocalizedDescription("BerechnungErrors_Bruttolohn_Kleiner_Gleich_Null", typeof(Properties.Resources))]
		Bruttolohn_Kleiner_Gleich_Null = 1013,
		[LocalizedDescription("BerechnungErrors_Auszahlungslohn_Gleich_Null", typeof(Properties.Resources))] 
		Auszahlungslohn_Gleich_Null = 1014,
		[LocalizedDescription("BerechnungErrors_UngültigemCode", typeof(Properties.Resources))]
		UngültigemCode = 1015,
		[LocalizedDescription("BerechnungErrors_QstError", typeof(Properties.Resources))]
		QstError = 1016,
		[LocalizedDescription("BerechnungErrors_Unknown", typeof(Properties.Resources))]
		Unknown = 1017,
		[LocalizedDescription("BerechnungErrors_Basis_Existiert_Nicht", typeof(Properties.Resources))]
		Basis_Existiert_Nicht = 1018,
		[LocalizedDescription("BerechnungErrors_Qst_Ansatz_Missing", typeof(Properties.Resources))]
		Qst_Ansatz_Missing = 1019,
		[LocalizedDescription("BerechnungErrors_Qst_Tarif_icht_Gefunden", typeof(Properties.Resources))]
		Qst_Tarif_Nicht_Gefunden = 1020,
		[LocalizedDescription("BerechnungErrors_Keine_AHV_Lohncodes", typeof(Properties.Resources))]
		Keine_AHV_Lohncodes = 1021,
		[LocalizedDescription("BerechnungErrors_MissingLohnart", typeof(Properties.Resources))]
		MissingLohnart = 1022,
		[LocalizedDescription("BerechnungErrors_Code_Not_Set", typeof(Properties.Resources))]
		Code_Not_Set = 1023,

		/// <summary>
		/// 1024 to 1029 are unused. 1030 gets two more names further down, VerbuchungFehlgeschlagen
		/// and VerbuchungNichtMoeglich, which chain back to this value.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Verbuchungsfehler", typeof(Properties.Resources))]
		Verbuchungsfehler = 1030,

		// 1030 is the booking error's, which the run stores; this one takes the first code free after 1045.
		[LocalizedDescription("BerechnungErrors_PK_Not_defined", typeof(Properties.Resources))]
		PK_Not_defined = 1046,

		/// <summary>
		/// Declared after 1046 yet numbered 1031; Enum.GetValues sorts by value, not by
		/// declaration, so it places 1031 after the 1030 entries and before 1032.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_MissingAustrittsdatum", typeof(Properties.Resources))]
		MissingAustrittsdatum = 1031,
		// Other names the payroll throws: a tax place without canton, a tariff row not found, a
		// missing wage type.
		[LocalizedDescription("BerechnungErrors_QST_Kanton_Nicht_Gefunden", typeof(Properties.Resources))]
		ExBerErrQstKantonMissing = QST_Kanton_Nicht_Gefunden,
		/// <summary>
		/// Resolves to 1020, the same code as Qst_Tarif_Nicht_Gefunden and
		/// BerechnungErrorQstTarif404.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Qst_Tarif_icht_Gefunden", typeof(Properties.Resources))]
		ExBerErrQstNotInDB = Qst_Tarif_Nicht_Gefunden,
		/// <summary>
		/// 1022 ends up with four names: MissingLohnart, this one, LohnartNichtConfiguriert and
		/// LohnartNichtDefiniertOderKomponenteNichtGezahlt.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_MissingLohnart", typeof(Properties.Resources))]
		ErrLohnartFehlt = MissingLohnart,
		// The code gives no numbers for these; they follow 1031 in the order the code first names them.
		ExBerErrVersicherungArchived = 1032,
		/// <summary>
		/// Like ExBerErrVersicherungArchived above, every code from 1032 to 1045 lacks a
		/// LocalizedDescription under all of its names, so none of them has a resource key.
		/// </summary>
		ExBerErrQstNotInCodes = 1033,
		ExBerErrQstTypeMissing = 1034,
		/// <summary>
		/// 1035 gains two more names below, VersichrungDynAhvNichtGefunden and
		/// TarifInVersicherungNichtConfiguriert. At run time the three are one value and cannot be
		/// told apart.
		/// </summary>
		ErrVersicherungFehlt = 1035,
		// Other names the payroll's checks use: IsBerechenbar's reasons in the order of the 1-5 codes
		// (IS_BERECHENBAR, a position without entry/exit record or entry date, shares 1 with a later entry),
		// the follow-up and fixed checks, and the run's own names for existing codes.
		[LocalizedDescription("BerechnungErrors_Keine_Stelle_Noch_Nicht_Eingetreten", typeof(Properties.Resources))]
		IS_BERECHENBAR = Keine_Stelle_Noch_Nicht_Eingetreten,
		/// <summary>
		/// This is also 1. With Keine_Stelle_Noch_Nicht_Eingetreten, IS_BERECHENBAR,
		/// NichtBerechenbar and EintrittNachAbrechnung, five names hold 1, so a result of 1 does
		/// not say which case was meant.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Keine_Stelle_Noch_Nicht_Eingetreten", typeof(Properties.Resources))]
		BERECHENBAR_AB = Keine_Stelle_Noch_Nicht_Eingetreten,
		/// <summary>
		/// BERECHENBAR_GEBDAT through BERECHENBAR_GESPERRT map in order onto 2, 3, 4 and 5, each
		/// reusing its target's key.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Geburtsdatum_Fehlt", typeof(Properties.Resources))]
		BERECHENBAR_GEBDAT = Geburtsdatum_Fehlt,
		[LocalizedDescription("BerechnungErrors_Ausgetreten", typeof(Properties.Resources))]
		BERECHENBAR_BIS = Ausgetreten,
		[LocalizedDescription("BerechnungErrors_Stelle_Gesperrt_Inaktiv", typeof(Properties.Resources))]
		BERECHENBAR_AKTIV = Stelle_Gesperrt_Inaktiv,
		[LocalizedDescription("BerechnungErrors_Locked", typeof(Properties.Resources))]
		BERECHENBAR_GESPERRT = Locked,
		/// <summary>
		/// FOLGD_BERECHNUNG is 17 and FOLGE_FIXIERT is 18. PersNachfolgend and
		/// BerechnungAbgeschlossen below resolve through them to the same numbers.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Nachfolgende_Berechnung", typeof(Properties.Resources))]
		FOLGD_BERECHNUNG = Nachfolgende_Berechnung,
		[LocalizedDescription("BerechnungErrors_Fixierte_Berechnung_in_LL", typeof(Properties.Resources))]
		FOLGE_FIXIERT = Fixierte_Berechnung_in_LL,
		/// <summary>
		/// 12 also gets HochrechnungIsScheduled below, so Bereits_Berechnet, this name and that one
		/// are a single code.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Bereits_Berechnet", typeof(Properties.Resources))]
		MitarbeiterBereitsBerechnet = Bereits_Berechnet,
		[LocalizedDescription("BerechnungErrors_Verbuchungsfehler", typeof(Properties.Resources))]
		VerbuchungFehlgeschlagen = Verbuchungsfehler,
		[LocalizedDescription("BerechnungErrors_MissingLohnart", typeof(Properties.Resources))]
		LohnartNichtConfiguriert = MissingLohnart,
		/// <summary>
		/// NULLBERECHNUNG is 7, and KeinBruttoLohnArVorhanden below chains through it to 7 as well.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Berechnung_0", typeof(Properties.Resources))]
		NULLBERECHNUNG = Berechnung_0,
		[LocalizedDescription("BerechnungErrors_Unknown", typeof(Properties.Resources))]
		UNBEKANTER_FEHLER = Unknown,
		/// <summary>
		/// 1016 is named QstError, QST_BERECHNUNG and QSTError; the last differs from QstError only
		/// in letter case.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_QstError", typeof(Properties.Resources))]
		QST_BERECHNUNG = QstError,
		// Not given a number by the code either; they follow 1035 in the order Loer.BerechnePersStelle, Loer.Rentner and Loer.Lohngrenzen first name them.
		PERSONAL_DEAKTIVIERT = 1036,
		LOA_LEIST_DRITT_NICHT_GEFUNDEN = 1037,
		LOA_LEIST_DRITT_ABZUG = 1038,
		LOB_NL_CALC_FALSCHE_LOHNART = 1039,
		MA_AHV_FREE = 1040,
		LA_BASIS_IND_IND_ERR = 1041,
		/// <summary>
		/// OK is 1042, not 0, and NONE and None share it, so a test against 0 or
		/// default(BerechnungErrors) is never true for success.
		/// </summary>
		OK = 1042,
		AHV_DYN_SUVA = 1043,
		VERS_NOT_FOUND = 1044,
		/// <summary>
		/// EckdatenNichtGefunden, which is 1045 and is also named DynPkColumnNotDefined, closes
		/// this run. Giving a new member a number already in use compiles without warning and only
		/// makes it another alias.
		/// </summary>
		EckdatenNichtGefunden = 1045,
		// IsBerechenbar's success result (compared with OK by its caller).
		NONE = OK,
		// Other names the payroll run uses: a back payment after exit with no exit date, and a net-paid
		// job with no net wage type.
		[LocalizedDescription("BerechnungErrors_MissingAustrittsdatum", typeof(Properties.Resources))]
		UngueltigerAustrittsDatumEingegeben = MissingAustrittsdatum,
		[LocalizedDescription("BerechnungErrors_Stelle_Netto_Keine_Lohnart", typeof(Properties.Resources))]
		LohnartFuerNettoPersonNotDefiniert = Stelle_Netto_Keine_Lohnart,
		// Names the other versions of the payroll run (held out) give the same checks: each stands for the
		// code the current run throws at that point (e.g. NichtBerechenbar and None where IsBerechenbar
		// returns IS_BERECHENBAR and NONE).
		AhvTyp = MA_AHV_FREE,
		/// <summary>
		/// NichtBerechenbar resolves through IS_BERECHENBAR to 1, and None resolves to 1042.
		/// </summary>
		NichtBerechenbar = IS_BERECHENBAR,
		/// <summary>
		/// Enum.Parse with ignoreCase set matches None and NONE alike, and either way the result is
		/// 1042.
		/// </summary>
		None = OK,
		/// <summary>
		/// EintrittNachAbrechnung goes through BERECHENBAR_AB, then
		/// Keine_Stelle_Noch_Nicht_Eingetreten, and ends at 1; the compiler follows such chains
		/// down to a constant.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Keine_Stelle_Noch_Nicht_Eingetreten", typeof(Properties.Resources))]
		EintrittNachAbrechnung = BERECHENBAR_AB,
		[LocalizedDescription("BerechnungErrors_Geburtsdatum_Fehlt", typeof(Properties.Resources))]
		PersGebDatumLeer = BERECHENBAR_GEBDAT,
		[LocalizedDescription("BerechnungErrors_Ausgetreten", typeof(Properties.Resources))]
		StelleHatAustritt = BERECHENBAR_BIS,
		[LocalizedDescription("BerechnungErrors_Stelle_Gesperrt_Inaktiv", typeof(Properties.Resources))]
		Ausgeblendet = BERECHENBAR_AKTIV,
		[LocalizedDescription("BerechnungErrors_Locked", typeof(Properties.Resources))]
		StelleGesperrt = BERECHENBAR_GESPERRT,
		[LocalizedDescription("BerechnungErrors_Nachfolgende_Berechnung", typeof(Properties.Resources))]
		PersNachfolgend = FOLGD_BERECHNUNG,
		[LocalizedDescription("BerechnungErrors_Fixierte_Berechnung_in_LL", typeof(Properties.Resources))]
		BerechnungAbgeschlossen = FOLGE_FIXIERT,
		[LocalizedDescription("BerechnungErrors_Bereits_Berechnet", typeof(Properties.Resources))]
		HochrechnungIsScheduled = MitarbeiterBereitsBerechnet,
		[LocalizedDescription("BerechnungErrors_MissingAustrittsdatum", typeof(Properties.Resources))]
		AustrittsdatumFehlt = MissingAustrittsdatum,
		[LocalizedDescription("BerechnungErrors_Stelle_Netto_Keine_Lohnart", typeof(Properties.Resources))]
		PersonNettoLosNotSelected = Stelle_Netto_Keine_Lohnart,
		/// <summary>
		/// KorrigierenLohnartUngueltig is 1037. The next two names both resolve to 1038, so a 1038
		/// result does not say which of them was raised.
		/// </summary>
		KorrigierenLohnartUngueltig = LOA_LEIST_DRITT_NICHT_GEFUNDEN,
		KorrigierenLohnartHatZuFalschemVorzeichen = LOA_LEIST_DRITT_ABZUG,
		NetoIsAbzug = LOA_LEIST_DRITT_ABZUG,
		[LocalizedDescription("BerechnungErrors_Berechnung_0", typeof(Properties.Resources))]
		KeinBruttoLohnArVorhanden = NULLBERECHNUNG,
		[LocalizedDescription("BerechnungErrors_Lohnart_Syntax_Error", typeof(Properties.Resources))]
		FormulaError = Lohnart_Syntax_Error,
		/// <summary>
		/// BerechnungErrorArchiviert is 1032 and BerechnungErrorIndividualBasen404 below is 1041,
		/// and neither carries a key.
		/// </summary>
		BerechnungErrorArchiviert = ExBerErrVersicherungArchived,
		BerechnungErrorIndividualBasen404 = LA_BASIS_IND_IND_ERR,
		[LocalizedDescription("BerechnungErrors_QST_Kanton_Nicht_Gefunden", typeof(Properties.Resources))]
		BerechnungErrorKanton404 = ExBerErrQstKantonMissing,
		BerechnungErrorKantonMapping404 = ExBerErrQstNotInCodes,
		[LocalizedDescription("BerechnungErrors_Qst_Tarif_icht_Gefunden", typeof(Properties.Resources))]
		BerechnungErrorQstTarif404 = ExBerErrQstNotInDB,
		BerechnungErrorQstTyp404 = ExBerErrQstTypeMissing,
		[LocalizedDescription("BerechnungErrors_QstError", typeof(Properties.Resources))]
		QSTError = QstError,
		[LocalizedDescription("BerechnungErrors_Unknown", typeof(Properties.Resources))]
		Unbekannt = Unknown,
		DynPkColumnNotDefined = EckdatenNichtGefunden,
		[LocalizedDescription("BerechnungErrors_MissingLohnart", typeof(Properties.Resources))]
		LohnartNichtDefiniertOderKomponenteNichtGezahlt = ErrLohnartFehlt,
		VersichrungDynAhvNichtGefunden = ErrVersicherungFehlt,
		TarifInVersicherungNichtConfiguriert = ErrVersicherungFehlt,
		VersichrungNichtGefunden = VERS_NOT_FOUND,
		/// <summary>
		/// Resolves through VerbuchungFehlgeschlagen to Verbuchungsfehler, 1030, as the third name
		/// of that code.
		/// </summary>
		[LocalizedDescription("BerechnungErrors_Verbuchungsfehler", typeof(Properties.Resources))]
		VerbuchungNichtMoeglich = VerbuchungFehlgeschlagen,

		
	}
}
