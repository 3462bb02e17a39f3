namespace MIVORIO.BIZ.Parser
{
    /// <summary>
    /// Why a formula could not be checked or evaluated; a null error means the formula is fine.
    /// </summary>
    public class FormulaError
    {
        public string Message { get; set; }
    }
}
