/*
 * Carries one sal_bur record with its id, number, name, street, location key, Stunden and
 * Lektionen values and the lohnverant* contact fields, passing each text field through SecureTrim
 * on the way in.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
	public class Burstruct
	{
		public Burstruct()
		{
		}

		/// <summary>
		/// Copies ids and numbers as they are and each string through SecureTrim; DisplayName is
		/// not set here and stays null until a caller assigns it.
		/// </summary>
		public Burstruct(sal_bur source)
		{
			BUR_ID = source.BUR_ID;
			Nr = source.Nr.SecureTrim();
			Name = source.Name.SecureTrim();
			Strasse = source.Strasse.SecureTrim();
			PLZOrt_ID = source.PLZOrt_ID;
			Stunden = source.Stunden;
			Lektionen = source.Lektionen;
			lohnverantname = source.lohnverantname.SecureTrim();
			lohnverantvorname = source.lohnverantvorname.SecureTrim();
			lohnveranttelefon = source.lohnveranttelefon.SecureTrim();
			fk_lohnverantanrede = source.fk_lohnverantanrede;
			lohnverantemail = source.lohnverantemail.SecureTrim();
		}

		public string DisplayName { get; set; }
		public int BUR_ID { get; set; }
		public string Nr { get; set; }
		public string Name { get; set; }
		public string Strasse { get; set; }
		public int PLZOrt_ID { get; set; }
		public double Stunden { get; set; }
		public double Lektionen { get; set; }
		public string lohnverantname { get; set; }
		public string lohnverantvorname { get; set; }
		public string lohnveranttelefon { get; set; }
		public int? fk_lohnverantanrede { get; set; }
		public string lohnverantemail { get; set; }
	}
}
