/*
 * Keeps mail settings as ConfigModel entries with string values keyed by ConfigKeys, and exposes
 * them as typed properties for a main SMTP server, a second server under the BriefButler keys,
 * Google and Microsoft sign-in, and delivery-channel preferences. The public constructor loads
 * every entry through IConfigDao.MappingsByKey, and Reload repeats that load by replacing the
 * dictionary. EmptySMTPConfig uses the private constructor, which seeds the same keys with null
 * values and keeps no DAO, so Reload leaves it unchanged. Getters parse the stored strings and use
 * defaults for empty numbers and enums. Setters format values back and encrypt the two passwords.
 */
using Commons;
using MailClientOauth2.Common.Enums;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace MIVORIO.BIZ.Mail
{
    /// <summary>
    /// Contains email related network communication settings
    /// </summary>
    public class SMTPConfig : ISMTPConfig, IEmailConfig
    {
        /// <summary>
        /// Fallbacks returned by the port, timeout and browser getters when the stored string is
        /// null or empty. A stored "0" is not empty, so it reads back as 0. DEFAULT_PORT serves
        /// both the main and the BriefButler port.
        /// </summary>
        private const Int32 DEFAULT_PORT = 25;
        private const Int32 DEFAULT_SEND_TIMEOUT = 20000;
        private const Int32 DEFAULT_RECEIVE_TIMEOUT = 10000;
        private const Int32 DEFAULT_BROWSER_TIMEOUT_IN_SEC = 20;
        private const Int32 DEFAULT_BROWSER_REDIRECT_PORT = 8888;

        /// <summary>
        /// Not readonly, because Init swaps in a whole new dictionary. Every property indexes it
        /// directly, so a key missing from what MappingsByKey returns makes that property throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<String, ConfigModel> _configItems;
        /// <summary>
        /// Null for instances made by EmptySMTPConfig. Init checks it to decide whether to load at
        /// all.
        /// </summary>
        private readonly IConfigDao _configDao;

        /// <summary>
        /// Seeds every key with a null value so the properties work without a DAO. Strings read
        /// null, numbers and enums read their defaults, flags read false, and
        /// DeliveryChannelPreferences reads an empty list. The password getters still pass the null
        /// through Decrypt.
        /// </summary>
        private SMTPConfig()
        {
            _configItems = new Dictionary<string, ConfigModel>
            {
                {ConfigKeys.MailSmtpActiveKey, new ConfigModel(ConfigKeys.MailSmtpActiveKey, null)},
                {ConfigKeys.MailSmtpServiceTypeKey, new ConfigModel(ConfigKeys.MailSmtpServiceTypeKey, null)},
                {ConfigKeys.MailSmtpHostNameKey, new ConfigModel(ConfigKeys.MailSmtpHostNameKey, null)},
                {ConfigKeys.MailSmtpHostPortKey, new ConfigModel(ConfigKeys.MailSmtpHostPortKey, null)},
                {ConfigKeys.MailSmtpUsernameKey, new ConfigModel(ConfigKeys.MailSmtpUsernameKey, null)},
                {ConfigKeys.MailSmtpPasswordKey, new ConfigModel(ConfigKeys.MailSmtpPasswordKey, null)},
                {ConfigKeys.MailSmtpAuthKey, new ConfigModel(ConfigKeys.MailSmtpAuthKey, null)},
                {ConfigKeys.MailSmtpStarttlsEnableKey, new ConfigModel(ConfigKeys.MailSmtpStarttlsEnableKey, null)},
                {ConfigKeys.MailSmtpTimeoutSendKey, new ConfigModel(ConfigKeys.MailSmtpTimeoutSendKey, null)},
                {ConfigKeys.MailSmtpTimeoutReceiveKey, new ConfigModel(ConfigKeys.MailSmtpTimeoutReceiveKey, null)},
                {ConfigKeys.MailSmtpFromKey, new ConfigModel(ConfigKeys.MailSmtpFromKey, null)},
                {ConfigKeys.MailSmtpFromAddressKey, new ConfigModel(ConfigKeys.MailSmtpFromAddressKey, null)},
                {ConfigKeys.MailSmtpGoogleClientIdKey, new ConfigModel(ConfigKeys.MailSmtpGoogleClientIdKey, null)},
                {ConfigKeys.MailSmtpGoogleClientSecretKey, new ConfigModel(ConfigKeys.MailSmtpGoogleClientSecretKey, null)},
                {ConfigKeys.MailSmtpGoogleBrowserTimeoutKey, new ConfigModel(ConfigKeys.MailSmtpGoogleBrowserTimeoutKey, null)},
                {ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey, new ConfigModel(ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey, null)},
                {ConfigKeys.MailSmtpMicrosoftClientIdKey, new ConfigModel(ConfigKeys.MailSmtpMicrosoftClientIdKey, null)},
                {ConfigKeys.MailSmtpMicrosoftTenantIdKey, new ConfigModel(ConfigKeys.MailSmtpMicrosoftTenantIdKey, null)},
                {ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey, new ConfigModel(ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey, null)},
                {ConfigKeys.MailSmtpBriefButlerParamsKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerParamsKey, null)},
                {ConfigKeys.MailSmtpBriefButlerHostNameKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerHostNameKey, null)},
                {ConfigKeys.MailSmtpBriefButlerHostPortKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerHostPortKey, null)},
                {ConfigKeys.MailSmtpBriefButlerUsernameKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerUsernameKey, null)},
                {ConfigKeys.MailSmtpBriefButlerPasswordKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerPasswordKey, null)},
                {ConfigKeys.MailSmtpBriefButlerAuthKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerAuthKey, null)},
                {ConfigKeys.MailSmtpBriefButlerStarttlsEnableKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerStarttlsEnableKey, null)},
                {ConfigKeys.MailSmtpBriefButlerTimeoutSendKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerTimeoutSendKey, null)},
                {ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey, new ConfigModel(ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey, null)},
                {ConfigKeys.EPostDeliveryChannelPreferencesKey, new ConfigModel(ConfigKeys.EPostDeliveryChannelPreferencesKey, null)},
            };
        }

        /// <summary>
        /// Replaces the dictionary with whatever the DAO returns now. Values set through properties
        /// survive only if the DAO returns them, and an instance without a DAO is left as it is.
        /// </summary>
        public void Reload()
        {
            Init();
        }

        /// <summary>
        /// Gives a config that never calls a DAO, with all keys present but unset.
        /// </summary>
        public static ISMTPConfig EmptySMTPConfig()
        {
            return new SMTPConfig();
        }

        /// <summary>
        /// Loads immediately, so an exception from MappingsByKey escapes the constructor. A null
        /// configDao leaves _configItems null, because the seeding constructor is not chained, and
        /// then every property throws NullReferenceException.
        /// </summary>
        public SMTPConfig(IConfigDao configDao)
        {
            _configDao = configDao;
            Init();
        }

        /// <summary>
        /// This key list must stay in step with the private constructor's seeding and with the
        /// properties, because each property indexes exactly one of these keys. The trailing true
        /// is passed through to MappingsByKey unchanged.
        /// </summary>
        private void Init()
        {
            if (_configDao == null)
                return;
            _configItems = _configDao.MappingsByKey(new List<String>
                                            {
                                                ConfigKeys.MailSmtpActiveKey,
                                                ConfigKeys.MailSmtpServiceTypeKey,
                                                ConfigKeys.MailSmtpHostNameKey,
                                                ConfigKeys.MailSmtpHostPortKey,
                                                ConfigKeys.MailSmtpUsernameKey,
                                                ConfigKeys.MailSmtpPasswordKey,
                                                ConfigKeys.MailSmtpAuthKey,
                                                ConfigKeys.MailSmtpStarttlsEnableKey,
                                                ConfigKeys.MailSmtpTimeoutSendKey,
                                                ConfigKeys.MailSmtpTimeoutReceiveKey,
                                                ConfigKeys.MailSmtpFromKey,
                                                ConfigKeys.MailSmtpFromAddressKey,
                                                ConfigKeys.MailSmtpGoogleClientIdKey,
                                                ConfigKeys.MailSmtpGoogleClientSecretKey,
                                                ConfigKeys.MailSmtpGoogleBrowserTimeoutKey,
                                                ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey,
                                                ConfigKeys.MailSmtpMicrosoftClientIdKey,
                                                ConfigKeys.MailSmtpMicrosoftTenantIdKey,
                                                ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey,
                                                ConfigKeys.MailSmtpBriefButlerParamsKey,
                                                ConfigKeys.MailSmtpBriefButlerHostNameKey,
                                                ConfigKeys.MailSmtpBriefButlerHostPortKey,
                                                ConfigKeys.MailSmtpBriefButlerUsernameKey,
                                                ConfigKeys.MailSmtpBriefButlerPasswordKey,
                                                ConfigKeys.MailSmtpBriefButlerAuthKey,
                                                ConfigKeys.MailSmtpBriefButlerStarttlsEnableKey,
                                                ConfigKeys.MailSmtpBriefButlerTimeoutSendKey,
                                                ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey,
                                                ConfigKeys.EPostDeliveryChannelPreferencesKey,
                                            }, true);
        }

        /// <summary>
        /// Stored and returned as raw text; nothing here parses it.
        /// </summary>
        public String BriefButlerParams
        {
            get { return _configItems[ConfigKeys.MailSmtpBriefButlerParamsKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerParamsKey].Value = value; }
        }

        /// <summary>
        /// Host, username and similar text settings have no default and read as null when unset.
        /// </summary>
        public String BriefButlerHost
        {
            get { return _configItems[ConfigKeys.MailSmtpBriefButlerHostNameKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerHostNameKey].Value = value; }
        }

        /// <summary>
        /// The getter never yields null despite int?. Setting null stores null, which reads back as
        /// DEFAULT_PORT 25. A non-numeric stored value such as "abc" makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        public int? BriefButlerPort
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpBriefButlerHostPortKey].Value) ? DEFAULT_PORT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpBriefButlerHostPortKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerHostPortKey].Value = value == null ? null : value.ToString(); }
        }

        public String BriefButlerUsername
        {
            get { return _configItems[ConfigKeys.MailSmtpBriefButlerUsernameKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerUsernameKey].Value = value; }
        }

        /// <summary>
        /// The entry holds ciphertext, so Items and the DAO only ever see encrypted text while this
        /// property converts in both directions. Encrypt and Decrypt receive the same two literal
        /// arguments, and these must stay identical, or stored values can no longer be read back.
        /// </summary>
        public String BriefButlerPassword
        {
            get { return Commons.CipherUtility.Decrypt<AesManaged>(_configItems[ConfigKeys.MailSmtpBriefButlerPasswordKey].Value, "<cipher-password-placeholder>", "<cipher-salt-placeholder>"); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerPasswordKey].Value = Commons.CipherUtility.Encrypt<AesManaged>(value, "<cipher-password-placeholder>", "<cipher-salt-placeholder>"); }
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any case and with surrounding whitespace,
        /// and treats null as false. Other text such as "1" or "yes" throws FormatException. The
        /// setter writes "True" or "False".
        /// </summary>
        public Boolean BriefButlerAuthEnabled
        {
            get { return Convert.ToBoolean(_configItems[ConfigKeys.MailSmtpBriefButlerAuthKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerAuthKey].Value = value.ToString(); }
        }

        /// <summary>
        /// Parsed the same way as BriefButlerAuthEnabled.
        /// </summary>
        public Boolean BriefButlerTlsEncEnabled
        {
            get { return Convert.ToBoolean(_configItems[ConfigKeys.MailSmtpBriefButlerStarttlsEnableKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerStarttlsEnableKey].Value = value.ToString(); }
        }

        /// <summary>
        /// Empty reads as 20000, and a stored number is returned as is, with no unit conversion.
        /// </summary>
        public int? BriefButlerSendTimeout
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpBriefButlerTimeoutSendKey].Value) ? DEFAULT_SEND_TIMEOUT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpBriefButlerTimeoutSendKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerTimeoutSendKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Empty reads as 10000.
        /// </summary>
        public int? BriefButlerReceiveTimeout
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey].Value) ? DEFAULT_RECEIVE_TIMEOUT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpBriefButlerTimeoutReceiveKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Unset means inactive, because a null string converts to false.
        /// </summary>
        public Boolean IsActive
        {
            get { return Convert.ToBoolean(_configItems[ConfigKeys.MailSmtpActiveKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpActiveKey].Value = value.ToString(); }
        }

        /// <summary>
        /// Stored as the enum's integer, and empty reads as SimpleSMTP. The cast does not check
        /// range, so a stored "99" yields an undefined EmailServiceType value instead of an error.
        /// </summary>
        public EmailServiceType EmailServiceType
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpServiceTypeKey].Value) ? EmailServiceType.SimpleSMTP : (EmailServiceType)Convert.ToInt32(_configItems[ConfigKeys.MailSmtpServiceTypeKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpServiceTypeKey].Value = ((Int32)value).ToString(); }
        }

        public String Host
        {
            get { return _configItems[ConfigKeys.MailSmtpHostNameKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpHostNameKey].Value = value; }
        }

        /// <summary>
        /// Same rule as BriefButlerPort: a stored "587" reads as 587, and empty reads as 25.
        /// </summary>
        public Int32? Port
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpHostPortKey].Value) ? DEFAULT_PORT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpHostPortKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpHostPortKey].Value = value == null ? null : value.ToString(); }
        }

        public String Username
        {
            get { return _configItems[ConfigKeys.MailSmtpUsernameKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpUsernameKey].Value = value; }
        }

        /// <summary>
        /// Uses the same Encrypt/Decrypt pair and arguments as BriefButlerPassword. Plain text
        /// written straight into the entry, through Items or the DAO, reaches Decrypt as if it were
        /// ciphertext.
        /// </summary>
        public String Password
        {
            get { return Commons.CipherUtility.Decrypt<AesManaged>(_configItems[ConfigKeys.MailSmtpPasswordKey].Value, "<cipher-password-placeholder>", "<cipher-salt-placeholder>"); }
            set { _configItems[ConfigKeys.MailSmtpPasswordKey].Value = Commons.CipherUtility.Encrypt<AesManaged>(value, "<cipher-password-placeholder>", "<cipher-salt-placeholder>"); }
        }

        /// <summary>
        /// Parsed like the BriefButler flags, so an unset value means false.
        /// </summary>
        public Boolean AuthEnabled
        {
            get { return Convert.ToBoolean(_configItems[ConfigKeys.MailSmtpAuthKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpAuthKey].Value = value.ToString(); }
        }

        public Boolean TlsEncEnabled
        {
            get { return Convert.ToBoolean(_configItems[ConfigKeys.MailSmtpStarttlsEnableKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpStarttlsEnableKey].Value = value.ToString(); }
        }

        /// <summary>
        /// Empty reads as 20000, the same default as the BriefButler send timeout.
        /// </summary>
        public Int32? SendTimeout
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpTimeoutSendKey].Value) ? DEFAULT_SEND_TIMEOUT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpTimeoutSendKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpTimeoutSendKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Empty reads as 10000.
        /// </summary>
        public Int32? ReceiveTimeout
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpTimeoutReceiveKey].Value) ? DEFAULT_RECEIVE_TIMEOUT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpTimeoutReceiveKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpTimeoutReceiveKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Sender name and address sit under separate keys, and neither is validated here.
        /// </summary>
        public String From
        {
            get { return _configItems[ConfigKeys.MailSmtpFromKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpFromKey].Value = value; }
        }

        public String FromAddress
        {
            get { return _configItems[ConfigKeys.MailSmtpFromAddressKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpFromAddressKey].Value = value; }
        }

        public String GoogleClientId
        {
            get { return _configItems[ConfigKeys.MailSmtpGoogleClientIdKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpGoogleClientIdKey].Value = value; }
        }

        public String GoogleClientSecret
        {
            get { return _configItems[ConfigKeys.MailSmtpGoogleClientSecretKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpGoogleClientSecretKey].Value = value; }
        }

        /// <summary>
        /// Stored under the Google browser timeout key, and empty reads as 20.
        /// </summary>
        public Int32? BrowserResponseTimeoutInSeconds
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpGoogleBrowserTimeoutKey].Value) ? DEFAULT_BROWSER_TIMEOUT_IN_SEC : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpGoogleBrowserTimeoutKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpGoogleBrowserTimeoutKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Also stored under a Google key, and empty reads as 8888.
        /// </summary>
        public Int32? BrowserRedirectPort
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey].Value) ? DEFAULT_BROWSER_REDIRECT_PORT : Convert.ToInt32(_configItems[ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpGoogleBrowserRedirectPortKey].Value = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Client and tenant IDs are plain text with no default.
        /// </summary>
        public String MicrosoftClientId
        {
            get { return _configItems[ConfigKeys.MailSmtpMicrosoftClientIdKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpMicrosoftClientIdKey].Value = value; }
        }

        public String MicrosoftTenantId
        {
            get { return _configItems[ConfigKeys.MailSmtpMicrosoftTenantIdKey].Value; }
            set { _configItems[ConfigKeys.MailSmtpMicrosoftTenantIdKey].Value = value; }
        }

        /// <summary>
        /// Same integer-cast storage as EmailServiceType, and empty reads as Droplet.
        /// </summary>
        public MicrosoftActiveDirectoryApplicationType MicrosoftActiveDirectoryApplicationType
        {
            get { return String.IsNullOrEmpty(_configItems[ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey].Value) ? MicrosoftActiveDirectoryApplicationType.Droplet : (MicrosoftActiveDirectoryApplicationType)Convert.ToInt32(_configItems[ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey].Value); }
            set { _configItems[ConfigKeys.MailSmtpMicrosoftAdApptypeIdKey].Value = ((Int32)value).ToString(); }
        }

        /// <summary>
        /// Kept as comma-separated integers. A stored "3,1,2" reads back as [3, 1, 2] in that
        /// order, and setting [3, 1, 2] writes "3,1,2".
        /// </summary>
        public List<Int32> DeliveryChannelPreferences
        {
            get
            {
                String deliveryChannelPreferences = _configItems[ConfigKeys.EPostDeliveryChannelPreferencesKey].Value;
                // Builds a new list on each read, so changing the returned list does not change
                // the setting. Int32.Parse accepts spaces such as "3, 1", but throws
                // FormatException on empty parts like "3,,1" or a trailing comma.
                return String.IsNullOrEmpty(deliveryChannelPreferences) ? new List<Int32>() : deliveryChannelPreferences.Split(',').ToList().ConvertAll(Int32.Parse);
            }
            set
            {
                // Null and an empty list both store an empty string, which reads back as an empty
                // list.
                _configItems[ConfigKeys.EPostDeliveryChannelPreferencesKey].Value = value == null ? String.Empty : string.Join(",", value);
            }
        }

        /// <summary>
        /// Returns a new list each call, but it holds the same ConfigModel objects as the
        /// dictionary, so editing an item's Value changes what the properties return.
        /// </summary>
        public List<ConfigModel> Items
        {
            get { return _configItems.Values.ToList(); }
        }
    }
}
