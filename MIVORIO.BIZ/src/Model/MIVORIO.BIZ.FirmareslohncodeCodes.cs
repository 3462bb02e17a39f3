namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// A company wage-code value paired with its label.
    /// </summary>
    public class FirmareslohncodeCodes
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FirmareslohncodeCodes(int nr, string bez)
        {
            ResLohncodeWert = nr;
            bezeichnung = bez;
        }

        /// <summary>
        /// Wert des ResLohncodes
        /// </summary>
        public int ResLohncodeWert { get; set; }

        /// <summary>
        /// Bezeichnung zum ResLohncode
        /// </summary>
        public string bezeichnung { get; set; }
    }
}
