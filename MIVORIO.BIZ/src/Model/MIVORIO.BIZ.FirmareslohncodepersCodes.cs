namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// A company wage-code value paired with its label, in a separate type from
    /// FirmareslohncodeCodes.
    /// </summary>
    public class FirmareslohncodepersCodes
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FirmareslohncodepersCodes(int nr, string bez)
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
