/*
 * Holds one BUR record for display and editing: its number, name, street, locality key, hours,
 * lessons, and the contact details of the person responsible for payroll. The database constructor
 * copies these fields from an sal_bur row, trimming the text fields with SecureTrim. It wraps the
 * separately supplied locality row in an OrtModel.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Bur Model
    /// </summary>
    public class BurModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BurModel()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source"></param>
        public BurModel(sal_bur source, sal_ortschaften burOrtschaft)
        {
            Id = source.BUR_ID;
            // Text columns are trimmed, while numbers and keys are copied as they are.
            Nr = source.Nr.SecureTrim();
            Name = source.Name.SecureTrim();
            Strasse = source.Strasse.SecureTrim();
            PLZOrtKey = source.PLZOrt_ID;
            Stunden = source.Stunden;
            Lektionen = source.Lektionen;
            LohnverantEmail = source.lohnverantemail.SecureTrim();
            LohnverantName  = source.lohnverantname.SecureTrim();
            LohnverantVorname = source.lohnverantvorname.SecureTrim();
            FkLohnverantAnrede = source.fk_lohnverantanrede;
            LohnverantTelefon = source.lohnveranttelefon.SecureTrim();
            // The locality comes from the burOrtschaft argument, not from PLZOrt_ID, so the caller
            // must pass the row that matches PLZOrtKey.
            Ortschaft = new OrtModel(burOrtschaft);
        }

        #region Public properties

        public int Id { get; set; }

        public string Nr { get; set; }

        public string Name { get; set; }

        public string Strasse { get; set; }

        public int PLZOrtKey { get; set; }

        public double Stunden { get; set; }

        public double Lektionen { get; set; }

        public string LohnverantName { get; set; }

        public string LohnverantVorname { get; set; }

        public string LohnverantTelefon { get; set; }

        public string LohnverantEmail { get; set; }

        public int? FkLohnverantAnrede { get; set; }

        #endregion

        #region Public methods

        public override string ToString()
        {
            // For example, Id 5, Name "Nord" and Nr "12" give "BurModel[ Id:5, Name:Nord, Nr:12]".
            return string.Format("BurModel[ Id:{0}, Name:{1}, Nr:{2}]", Id, Name, Nr);
        }

        public OrtModel Ortschaft { get; set; }
        #endregion
    }
}
