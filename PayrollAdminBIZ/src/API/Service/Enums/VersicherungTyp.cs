using Commons;

namespace PayrollAdminBIZ.API.Service.Enums
{
    /// <summary>
    /// The insurance a history belongs to; stored by the person wage code of that insurance.
    /// </summary>
    public enum VersicherungTyp
    {
        Ahv = (int)LohncodePerson.AHV,
        Fak = (int)LohncodePerson.FAK
    }
}
