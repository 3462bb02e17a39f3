/*
 * Declares three composite key structs whose fields XPO persists through the Persistent attribute;
 * each pairs a sal_fibuconfigbasis reference with fk_loa and fk_loafirma integers. ChunkType lists
 * field identifiers.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ {
	public struct FibuconfigStelleKey {
		[Persistent] public sal_fibuconfigbasis fk_config;

		[Persistent] public sal_xxmitarbeiterstelle fk_stelle;

		[Persistent] public int fk_loa;

		[Persistent] public int fk_loafirma;
	}

	public struct FibuconfigloaKey {
		[Persistent] public sal_fibuconfigbasis fk_config;

		[Persistent] public int fk_loa;

		[Persistent] public int fk_loafirma;
	}

	public struct FibuconfigorganisationKey {
		[Persistent] public sal_fibuconfigbasis fk_config;

		[Persistent] public int fk_loa;

		[Persistent] public int lohncode_org_value;

		[Persistent] public int fk_loafirma;
	}

	/// <summary>
	/// No explicit values are given, so the integers follow declaration order, from Gruppe 0 to
	/// SWIFT 22; inserting or reordering members shifts them.
	/// </summary>
	public enum ChunkType {
		Gruppe,
		BCNr,
		FilialID,
		BCNrNeu,
		SICNr,
		Hauptsitz,
		BCArt,
		GueltigAb,
		SIC,
		euroSIC,
		Sprache,
		Kurzbez,
		BankInstitut,
		Domizil,
		Postadresse,
		PLZ,
		Ort,
		Telefon,
		Fax,
		Vorwahl,
		Landcode,
		Postkonto,
		SWIFT
	}
}
