namespace MIVORIO.BIZ.Validation
{
    /// <summary>
    /// Where in the screens a validation error belongs: the page and its section, as set in
    /// <see cref="IValidationError.Path"/>.
    /// </summary>
    public static class ErrorPath
    {
        public static class Firma
        {
            public const string Info = "Firma.Info";
            public const string BUR = "Firma.BUR";
        }

        public static class Person
        {
            public const string Personalien = "Person.Personalien";
            public const string Partner = "Person.Partner";
            public const string Auszahlungen = "Person.Auszahlungen";
            public const string QST = "Person.QST";
            public const string Versicherung_AHV = "Person.Versicherung_AHV";
        }

        public static class Stelle
        {
            public const string StellenInfo = "Stelle.StellenInfo";
            public const string Lohncodes = "Stelle.Lohncodes";
            public const string RW_Verteilung = "Stelle.RW_Verteilung";
        }
    }
}
