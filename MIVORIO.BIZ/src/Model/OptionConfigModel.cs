using Commons;
using Payroll.Model;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Model dient als Container für bestimmte Konfigurationseinstellungen, die in einem bestimmten Kontext
    /// verfügbar gemacht werden müssen.
    /// </summary>
    public class OptionConfigModel
    {
        /// <summary>
        /// Parameterless constructor for serializers and object initializers; all properties stay
        /// null or default.
        /// </summary>
        public OptionConfigModel()
        {

        }

        /// <summary>
        /// The three objects are stored as given, not copied. ReportDataType is not set here and
        /// keeps its default value.
        /// </summary>
        public OptionConfigModel(OptionenStru optionen, ConfigurationModel configuration, PublishingProfileModel publishingProfile)
        {
            Optionen = optionen;
            Configuration = configuration;
            PublishingProfile = publishingProfile;
        }


        public OptionenStru Optionen { get; set; }

        /// <summary>
        /// persönliche Konfiguration
        /// </summary>
        public ConfigurationModel Configuration { get; set; }

        /// <summary>
        /// Angabe der gruppierten Report-Daten. 
        /// <remarks>Legacy=Reporte mit Datenquelle bis zur Version 1
        /// LL=Reporte mit Datenquelle 2 von der Version 2
        /// SD=Reporte mit Datenquelle swissdec</remarks>
        /// </summary>
        public ReportDataType ReportDataType { get; set; }

        public PublishingProfileModel PublishingProfile { get; set; }
    }

    /// <summary>
    /// Wrapper around a list of ConfigModel entries. The list stays null until it is assigned.
    /// </summary>
    public class ConfigurationModel
    {
        public List<ConfigModel> Configuration { get; set; }
        public ConfigurationModel()
        {

        }
    }
}
