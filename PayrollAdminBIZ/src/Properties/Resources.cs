using System.Globalization;
using System.Resources;

namespace PayrollAdminBIZ.Properties
{
    /// <summary>
    /// The strings of PayrollAdminBIZ. The SQL scripts and the database template backup that the code also reads
    /// from here are not in the repository: asking for one throws, naming it.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("PayrollAdminBIZ.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        private static object Missing(string name) =>
            ResourceManager.GetObject(name, Culture)
            ?? throw new MissingManifestResourceException($"Resource '{name}' is not in the repository");

        /// <summary>
        /// Login fehlgeschlagen
        /// </summary>
        public static string Login_fehlgeschlagen => ResourceManager.GetString("Login_fehlgeschlagen", Culture);

        /// <summary>
        /// Benutzer ist deaktiviert
        /// </summary>
        public static string Benutzer_ist_deaktiviert => ResourceManager.GetString("Benutzer_ist_deaktiviert", Culture);

        /// <summary>
        /// Benutzer ist gesperrt
        /// </summary>
        public static string Benutzer_ist_gesperrt => ResourceManager.GetString("Benutzer_ist_gesperrt", Culture);

        /// <summary>
        /// Vorlagen werden aktualisiert
        /// </summary>
        public static string TemplateUpdateService_UpdateTemplates_Vorlagen_werden_aktualisiert => ResourceManager.GetString("TemplateUpdateService_UpdateTemplates_Vorlagen_werden_aktualisiert", Culture);

        /// <summary>
        /// Vorlagen auf {0} werden aktualisiert
        /// </summary>
        public static string TemplateUpdateService_UpdateTemplates_Vorlagen_auf__0__werden_aktualisiert => ResourceManager.GetString("TemplateUpdateService_UpdateTemplates_Vorlagen_auf__0__werden_aktualisiert", Culture);

        /// <summary>
        /// Mandant {0} kann nicht migriert werden, da die Version inkompatibel ist. Bitte erst auf Version 3.1.0 migrieren
        /// </summary>
        public static string MigrationService_Check_Mandant__0__kann_nicht_migriert_werden__da_die_Version_inkompatibel_ist__Bitte_erst_auf_Version_3_1_0_migrieren => ResourceManager.GetString("MigrationService_Check_Mandant__0__kann_nicht_migriert_werden__da_die_Version_inkompatibel_ist__Bitte_erst_auf_Version_3_1_0_migrieren", Culture);

        /// <summary>
        /// Alle
        /// </summary>
        public static string Lohnlauf_NeuerLohnLauf_Alle => ResourceManager.GetString("Lohnlauf_NeuerLohnLauf_Alle", Culture);

        /// <summary>
        /// Kein Lohnstatus vorhanden
        /// </summary>
        public static string PersonBuilder_WorkingTime_Kein_lohnstatus_vorhanden => ResourceManager.GetString("PersonBuilder_WorkingTime_Kein_lohnstatus_vorhanden", Culture);

        /// <summary>
        /// Keine Lektionen und keine Wochenstunden erfasst
        /// </summary>
        public static string PersonBuilder_WorkingTime_Keine_Lektionen_und_keine_Wochenstunden_erfasst => ResourceManager.GetString("PersonBuilder_WorkingTime_Keine_Lektionen_und_keine_Wochenstunden_erfasst", Culture);

        /// <summary>
        /// Keine Haupt FAK Verband Versicherung gefunden
        /// </summary>
        public static string TypeConverters_ConvertFAK_Keine_Haupt_FAK_Verband_Versicherung_gefunden => ResourceManager.GetString("TypeConverters_ConvertFAK_Keine_Haupt_FAK_Verband_Versicherung_gefunden", Culture);

        /// <summary>
        /// AHV Versicherung nicht erfasst
        /// </summary>
        public static string AhvDataProvider_LoadDataFromLocalDb_AHV_Versicherung_nicht_erfasst => ResourceManager.GetString("AhvDataProvider_LoadDataFromLocalDb_AHV_Versicherung_nicht_erfasst", Culture);

        /// <summary>
        /// Historie für AHV Versicherung ab {0:dd.MM.yyyy} nicht gefunden
        /// </summary>
        public static string AhvDataProvider_LoadDataFromLocalDb_Historie_für_AHV_Versicherung_ab___0__dd_MM_yyyy___nicht_gefunden => ResourceManager.GetString("AhvDataProvider_LoadDataFromLocalDb_Historie_für_AHV_Versicherung_ab___0__dd_MM_yyyy___nicht_gefunden", Culture);

        public static string db_kill_processes => (string)Missing("db_kill_processes");

        public static string extract_backup_files => (string)Missing("extract_backup_files");

        public static string updateAbrechungsdatum => (string)Missing("updateAbrechungsdatum");

        public static string create_perf_table => (string)Missing("create_perf_table");

        public static string del_perf_table => (string)Missing("del_perf_table");

        public static byte[] Payroll_Vorlage_3_5_20220712 => (byte[])Missing("Payroll_Vorlage_3_5_20220712");
    }
}
