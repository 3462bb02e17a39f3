/*
 * Holds the names under which settings are stored and read; for example, AhvDataProvider passes
 * AhvCentralServiceActiveKey to IConfigDao.GetValue and converts the result to a bool. Each field
 * holds only the lookup string, and the string, not the field name, is what has to match the
 * stored setting.
 */
namespace MIVORIO.BIZ
{
    /// <summary>
    /// key's constants
    /// </summary>
    public class ConfigKeys
    {
        /// <summary>
        /// The fields are static readonly rather than const, so code in other assemblies reads the
        /// string at run time and picks up a changed value without being recompiled.
        /// </summary>
        public static readonly string FirmaLohnblattPwdKey = "firma.lohnblatt.pwd";
        public static readonly string LohnlaufBackupErstellenKey = "lohnlauf.backup.erstellen";
        public static readonly string LohnlaufBackupPathKey = "lohnlauf.backup.path";


        public static readonly string QstBerechungInactiveKeyKey = "qst.berechung.inactive.key";

        /// <summary>
        /// The mail.smtp. keys form one group; the briefbutler keys below repeat the host, port,
        /// username, password, auth, starttls and timeout entries under an extra segment, so two
        /// mail connections can be configured side by side.
        /// </summary>
        public static readonly string MailSmtpFromKey = "mail.smtp.from";
        public static readonly string MailSmtpFromAddressKey = "mail.smtp.from_address";
        public static readonly string MailSmtpServiceTypeKey = "mail.smtp.service_type";
        public static readonly string MailSmtpActiveKey = "mail.smtp.active";
        public static readonly string MailSmtpHostNameKey = "mail.smtp.host.name";
        public static readonly string MailSmtpHostPortKey = "mail.smtp.host.port";
        public static readonly string MailSmtpUsernameKey = "mail.smtp.username";
        public static readonly string MailSmtpPasswordKey = "mail.smtp.password";
        public static readonly string MailSmtpAuthKey = "mail.smtp.auth";
        public static readonly string MailSmtpStarttlsEnableKey = "mail.smtp.starttls.enable";
        public static readonly string MailSmtpTimeoutSendKey = "mail.smtp.timeout_send";
        public static readonly string MailSmtpTimeoutReceiveKey = "mail.smtp.timeout_receive";
        //SMTP: Für Bewerber Portal
        public static readonly string MailSmtpBriefButlerParamsKey = "mail.smtp.briefbutler.parameters";
        public static readonly string MailSmtpBriefButlerHostNameKey = "mail.smtp.briefbutler.host.name";
        public static readonly string MailSmtpBriefButlerHostPortKey = "mail.smtp.briefbutler.host.port";
        public static readonly string MailSmtpBriefButlerUsernameKey = "mail.smtp.briefbutler.username";
        public static readonly string MailSmtpBriefButlerPasswordKey = "mail.smtp.briefbutler.password";
        public static readonly string MailSmtpBriefButlerAuthKey = "mail.smtp.briefbutler.auth";
        public static readonly string MailSmtpBriefButlerStarttlsEnableKey = "mail.smtp.briefbutler.starttls.enable";
        public static readonly string MailSmtpBriefButlerTimeoutSendKey = "mail.smtp.briefbutler.timeout_send";
        public static readonly string MailSmtpBriefButlerTimeoutReceiveKey = "mail.smtp.briefbutler.timeout_receive";

        /// <summary>
        /// Keys for browser-based sign-in: a redirect port, client id and secret and a browser
        /// timeout for one provider, then client, tenant and app type ids for another.
        /// </summary>
        public static readonly string MailSmtpGoogleBrowserRedirectPortKey = "mail.smtp.google_browser_redirect_port";
        public static readonly string MailSmtpGoogleClientIdKey = "mail.smtp.google_client_id";
        public static readonly string MailSmtpGoogleClientSecretKey = "mail.smtp.google_client_secret";
        public static readonly string MailSmtpGoogleBrowserTimeoutKey = "mail.smtp.google_browser_timeout";

        public static readonly string MailSmtpMicrosoftClientIdKey = "mail.smtp.microsoft_client_id";
        public static readonly string MailSmtpMicrosoftTenantIdKey = "mail.smtp.microsoft_tenant_id";
        public static readonly string MailSmtpMicrosoftAdApptypeIdKey = "mail.smtp.microsoft_ad_apptype_id";

        /// <summary>
        /// AhvDataProvider rereads this key on every GetModel call and drops its cached model when
        /// the value changes; the value must be absent or read as true or false.
        /// </summary>
        public static readonly string AhvCentralServiceActiveKey = "AHV.Central.Service.Active";

        /// <summary>
        /// Two separate insurance list switches, this one and InsurancesShowActiveOnly further
        /// down, each with its own string.
        /// </summary>
        public static readonly string InsurancesShowDeletedKey = "Insurances.ShowDeleted";
        
        /// <summary>
        /// Address and access key for an external translation service.
        /// </summary>
        public static readonly string TranslatorDeeplUrlKey = "Translator.Deepl.Url";
        public static readonly string TranslatorDeeplApiKeyKey = "Translator.Deepl.APIKey";

        /// <summary>
        /// The strings here mix styles (dotted PascalCase, dotted lowercase, bare words), so a
        /// lookup must use exactly the string shown.
        /// </summary>
        public static readonly string KeyJahresabschlussVisibleKey = "Key.Jahresabschluss.Visible";
        public static readonly string ElmEnableMonthInYearlyProcess = "ELM.EnableMonthInYearlyProcess";
        public static readonly string ActivateVorerfassungSalaryItemFilter = "Vorerfassung.SalaryItem.Filtering.Active";
        
        public static readonly string ActivateVorerfassungDistribution = "Vorerfassung.Distribution.Active";

        public static readonly string InsurancesShowActiveOnly = "Insurances.Show.Active";

        /// <param name="Fibu.Booking.Text">Standardbuchungstext in den Finanzbuchhaltungexporten</param>
        public static readonly string FaBookingTextKey = "fa.bookingtext";

        /// <summary>
        /// Migration markers whose strings are bare words; MigrateStructuredAddressesKey is the one
        /// whose string keeps the Key suffix.
        /// </summary>
        public static readonly string OrtschaftenMigrationKey = "OrtschaftenMigration";

        public static readonly string HistoryGapFillerMigrationKey = "HistoryGapFillerMigration";
        public static readonly string DuplicateNationalitiesMigrationKey = "DuplicateNationalitiesMigration";

        public static readonly string MigrateStructuredAddressesKey = "MigrateStructuredAddressesKey";
        
        /// <param name="Fibu.Booking.Text">Wenn true, wird ein Counter im Finanzbuchhaltungexporten im Buchungstext eingefügt</param>
        public static readonly string FaExportBookingTextKey = "fa.export.bookingtext";

        /// <param name="Fibu.Booking.Text">Wenn true, wird ein Counter im Finanzbuchhaltungexporten im Buchungstext eingefügt</param>
        public static readonly string FaExportBookingAdditionalText = "fa.export.additionaltext";

        /// <param name="Fibu.Booking.Text">Anstatt Monat - Lohnart, wird bei Lohnart der Counter eingefügt</param>
        public static readonly string FaExportCounterEnabled = "fa.export.counterenabled";

        /// <param name="Fibu.Booking.Text">Counterstart, von diesem wird gestartet bis alle Lohnarten abgehandelt sind</param>
        public static readonly string FaExportCounterStart = "fa.export.counterstart";

        /// <param name="Fibu.Booking.Text">Im zusätzlichen Buchungstext wird der Mandant eingefügt</param>
        public static readonly string FaExportShowClient = "fa.export.showclient";

        /// <param name="Fibu.Booking.Text">Gruppierung im Fibuejxport nach Sachverhalt</param>
        public static readonly string FaExportGroupBySalaryPosition = "fa.export.groupBySalaryPosition";

        /// <param name="Publishing.Salarysheet.Report">Standard-Reportname für den Lohnblattexport Publizieren</param>
        public static readonly string PublishingSalarySheetReportKey = "publishing.salarysheet.report";

        /// <param name="StructuredAddressesMigrationResultsShown">Definiert ob die Resultate der Strukturierte-Adressen-Migration schon angezeigt wurden</param>
        public static readonly string StructuredAddressesMigrationResultsShown = "structured_addresses.migration_results.shown";

        /// <summary>
        /// The epost. keys configure one delivery channel: connection and credentials, company and
        /// cost centre ids, and print options such as duplex, envelope size, postage and window
        /// position.
        /// </summary>
        public static readonly string EPostActiveKey = "epost.active";
        public static readonly string EPostHostKey = "epost.host";
        public static readonly string EPostUserKey = "epost.user";
        public static readonly string EPostPasswordKey = "epost.password";
        public static readonly string EPostTenantIdKey = "epost.tenant_id";
        public static readonly string EPostCompanyIdKey = "epost.company_id";
        public static readonly string EPostCompanyNameKey = "epost.company_name";
        public static readonly string EPostCostCenterKey = "epost.cost_center";
        public static readonly string EPostAllCredentialShouldMatchKey = "epost.allCredentialShouldMatch";
        public static readonly string EPostAllRecipientsRequiredKey = "epost.allRecipientsRequired";
        public static readonly string EPostDisplayDeliveredDocumentKey = "epost.sisplayDeliveredDocument";
        public static readonly string EPostSendernamedKey = "epost.sendername";
        public static readonly string EPostDeliveryChannelPreferencesKey = "epost.deliveryChannelPreferences";
        public static readonly string EPostForcedOnboardingKey = "epost.forcedOnboarding";
        public static readonly string EPostPhysicalAdditionalInfoKey = "epost.physicalAdditionalInfo";
        public static readonly string EPostDuplexKey = "epost.duplex";
        public static readonly string EPostEnvelopeSizeKey = "epost.envelopeSize";
        public static readonly string EPostPostageKey = "epost.postage";
        public static readonly string EPostWindowLocationKey = "epost.windowLocation";
        public static readonly string EPostReplyToEmailKey = "epost.replyToEmail";
        public static readonly string EPostReplyToNameKey = "epost.replyToName";

        /// <summary>
        /// Default publishing channel for salary certificates and for salary sheets, one key each.
        /// </summary>
        public static readonly string SalaryCertificatePublishingChannelDefault = "salary_certificate.publishing.default";
        public static readonly string SalarySheetPublishingChannelDefault = "salary_sheet.publishing.default";
        
        /// <summary>
        /// Timeout setting for report SQL queries.
        /// </summary>
        public static readonly string ReportSqlTimeout = "Report.Sql.Timeout";
    }
}
