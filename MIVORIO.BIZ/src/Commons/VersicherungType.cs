namespace Commons
{
    /// <summary>
    /// Type of an insurance (sal_versicherungen.VersTyp, stored as a number). The stored numbers are
    /// LohncodePerson codes (the builders compare VersTyp with 5001 for AHV, 5011 for FAK, 5002 and
    /// 5018 for UVG, 5014 for UVGZ, 5005 for KTG, 5004 for PK, 5010 for QST), so each member is the
    /// code of its insurance.
    /// </summary>
    public enum VersicherungType
    {
        AHV = (int)LohncodePerson.AHV,
        ALV = (int)LohncodePerson.ALV,
        FAM = (int)LohncodePerson.FAK,
        UVG = (int)LohncodePerson.NBU,
        VIP = (int)LohncodePerson.VIP,
        UVGZ = (int)LohncodePerson.UVGZ1,
        KTG = (int)LohncodePerson.KTG1,
        SUVA = (int)LohncodePerson.SUVA,
        PK = (int)LohncodePerson.PK,
        QST = (int)LohncodePerson.QST
    }
}
