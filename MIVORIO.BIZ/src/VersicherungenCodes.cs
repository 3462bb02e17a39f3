namespace MIVORIO.BIZ
{
    /// <summary>
    /// Insurance codes as Loer resolves them to insurance records; FAK and QST codes carry the
    /// canton in their last two characters.
    /// </summary>
    public static class VersicherungenCodes
    {
        public const string AHV = "AHV";
        public const string UVG = "UVG";
        public const string KTG = "KTG";
        public const string KTG2 = "KTG2";
        public const string UVGZ = "UVGZ";
        public const string UVGZ2 = "UVGZ2";
        public const string PK = "PK";
        public const string BVG = "BVG";
        public const string BVG2 = "BVG2";
        public const string FAK = "FAK";
        public const string QST = "QST";
    }
}
