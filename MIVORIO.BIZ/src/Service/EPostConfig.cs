/*
 * Presents the e-post settings as typed properties over a dictionary of ConfigModel items loaded
 * by key through IConfigDao. Init fills the dictionary once in the constructor and again on
 * Reload. Every property getter parses the stored string, and every setter writes a string back
 * into the same ConfigModel object. Items exposes those objects so the changed values can be read
 * out. Username and Password pass through CipherUtility with AES, so only their encrypted form is
 * ever held in the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Commons;
using Payroll.EPostService.API;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service
{
    public class EPostConfig : IEPostConfig, IEPostRestConfiguration
    {
        /// <summary>
        /// These two constants are the key and IV given to every Encrypt and Decrypt call below.
        /// Values already stored were encrypted with them, so changing either would make those
        /// values unreadable.
        /// </summary>
        private const string AES_KEY = "<AES_KEY_PLACEHOLDER>";
        private const string AES_IV = "<AES_IV_PLACEHOLDER>";

        /// <summary>
        /// Maps a config key to its ConfigModel. It stays null if no DAO was supplied, and in that
        /// case every property access throws NullReferenceException.
        /// </summary>
        private Dictionary<string, ConfigModel> _configItems;
        private readonly IConfigDao _configDao;

        public EPostConfig(IConfigDao configDao)
        {
            _configDao = configDao;
            // Init runs here so the properties can be read as soon as the object is built.
            Init();
        }

        public bool IsActive
        {
            // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false for
            // a null value; any other text throws FormatException. The setter writes
            // bool.ToString(), which yields "True" or "False", so round trips always parse.
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostActiveKey].Value);
            set => _configItems[ConfigKeys.EPostActiveKey].Value = value.ToString();
        }

        public string Host
        {
            get => _configItems[ConfigKeys.EPostHostKey].Value;
            set => _configItems[ConfigKeys.EPostHostKey].Value = value;
        }

        public string Username
        {
            get
            {
                // The value is stored encrypted, so it is decrypted on every read. A null or empty
                // stored value returns null instead of being passed to Decrypt.
                var username = _configItems[ConfigKeys.EPostUserKey].Value;

                if (!string.IsNullOrEmpty(username))
                {
                    return CipherUtility.Decrypt<AesManaged>(username, AES_KEY, AES_IV);
                }
                else
                {
                    return null;
                }
            }
            // Null or empty input is stored unchanged, not encrypted, which matches the getter's
            // empty check; any other value is stored encrypted with the same key and IV.
            set => _configItems[ConfigKeys.EPostUserKey].Value =
                value.IsNullOrEmpty() ? value : CipherUtility.Encrypt<AesManaged>(value, AES_KEY, AES_IV);
        }

        public string Password
        {
            get
            {
                var password = _configItems[ConfigKeys.EPostPasswordKey].Value;

                if (!string.IsNullOrEmpty(password))
                {
                    return CipherUtility.Decrypt<AesManaged>(password, AES_KEY, AES_IV);
                }
                else
                {
                    return null;
                }
            }
            set =>
                _configItems[ConfigKeys.EPostPasswordKey].Value =
                    value.IsNullOrEmpty() ? value : CipherUtility.Encrypt<AesManaged>(value, AES_KEY, AES_IV);
        }

        public string TenantId
        {
            get => _configItems[ConfigKeys.EPostTenantIdKey].Value;
            set => _configItems[ConfigKeys.EPostTenantIdKey].Value = value;
        }

        public string CompanyId
        {
            get => _configItems[ConfigKeys.EPostCompanyIdKey].Value;
            set => _configItems[ConfigKeys.EPostCompanyIdKey].Value = value;
        }

        public string CompanyName
        {
            get => _configItems[ConfigKeys.EPostCompanyNameKey].Value;
            set => _configItems[ConfigKeys.EPostCompanyNameKey].Value = value;
        }

        public string CostCenter
        {
            get => _configItems[ConfigKeys.EPostCostCenterKey].Value;
            set => _configItems[ConfigKeys.EPostCostCenterKey].Value = value;
        }

        public bool AllCredentialShouldMatch
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostAllCredentialShouldMatchKey].Value);
            set => _configItems[ConfigKeys.EPostAllCredentialShouldMatchKey].Value = value.ToString();
        }

        public bool AllRecipientsRequired
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostAllRecipientsRequiredKey].Value);
            set => _configItems[ConfigKeys.EPostAllRecipientsRequiredKey].Value = value.ToString();
        }

        public bool DisplayDeliveredDocument
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostDisplayDeliveredDocumentKey].Value);
            set => _configItems[ConfigKeys.EPostDisplayDeliveredDocumentKey].Value = value.ToString();
        }

        public string Sendername
        {
            get => _configItems[ConfigKeys.EPostSendernamedKey].Value;
            set => _configItems[ConfigKeys.EPostSendernamedKey].Value = value;
        }

        public List<int> DeliveryChannelPreferences
        {
            get
            {
                // The value is kept as a comma-separated list of integers, for example "2,1,3",
                // which reads back as [2, 1, 3] in the same order.
                var deliveryChannelPreferences = _configItems[ConfigKeys.EPostDeliveryChannelPreferencesKey].Value;

                if (!string.IsNullOrEmpty(deliveryChannelPreferences))
                {
                    // int.Parse throws on any segment that is not a number, including an empty one
                    // as in "1,,2" or a trailing comma.
                    return deliveryChannelPreferences
                        .Split(new[] {','})
                        .ToList()
                        .ConvertAll(int.Parse);
                }

                return new List<int>();
            }
            set
            {
                // A null list is stored as an empty string, which the getter turns back into an
                // empty list; [1, 2] is stored as "1,2".
                _configItems[ConfigKeys.EPostDeliveryChannelPreferencesKey].Value = value == null ? string.Empty : string.Join(",", value);
            }
        }

        /// <summary>
        /// This value is not backed by a config item, so it is not part of Items and Reload does
        /// not change it.
        /// </summary>
        public IAddress CompanyAddress { get; set; }

        public bool ForcedOnboarding
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostForcedOnboardingKey].Value);
            set => _configItems[ConfigKeys.EPostForcedOnboardingKey].Value = value.ToString();
        }

        public bool PhysicalAdditionalInfo
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostPhysicalAdditionalInfoKey].Value);
            set => _configItems[ConfigKeys.EPostPhysicalAdditionalInfoKey].Value = value.ToString();
        }

        public bool Duplex
        {
            get => Convert.ToBoolean(_configItems[ConfigKeys.EPostDuplexKey].Value);
            set => _configItems[ConfigKeys.EPostDuplexKey].Value = value.ToString();
        }

        public int EnvelopeSize
        {
            // Convert.ToInt32 returns 0 for a null value and throws FormatException on non-numeric
            // text; the setter writes plain decimal digits.
            get => Convert.ToInt32(_configItems[ConfigKeys.EPostEnvelopeSizeKey].Value);
            set => _configItems[ConfigKeys.EPostEnvelopeSizeKey].Value = value.ToString();
        }

        public int Postage
        {
            get => Convert.ToInt32(_configItems[ConfigKeys.EPostPostageKey].Value);
            set => _configItems[ConfigKeys.EPostPostageKey].Value = value.ToString();
        }

        public int WindowLocation
        {
            get => Convert.ToInt32(_configItems[ConfigKeys.EPostWindowLocationKey].Value);
            set => _configItems[ConfigKeys.EPostWindowLocationKey].Value = value.ToString();
        }

        public string ReplyToEmail
        {
            get => _configItems[ConfigKeys.EPostReplyToEmailKey].Value;
            set => _configItems[ConfigKeys.EPostReplyToEmailKey].Value = value;
        }

        public string ReplyToName
        {
            get => _configItems[ConfigKeys.EPostReplyToNameKey].Value;
            set => _configItems[ConfigKeys.EPostReplyToNameKey].Value = value;
        }


        /// <summary>
        /// Reload replaces _configItems with a fresh result from the DAO, so ConfigModel objects
        /// changed through setters before the call are no longer reached by this instance.
        /// </summary>
        public void Reload()
        {
            Init();
        }

        private void Init()
        {
            // Without a DAO, _configItems keeps its previous value, which is null when this is
            // called from the constructor.
            if (_configDao == null)
            {
                return;
            }

            // Every key a property reads must be in this list; if the returned dictionary lacks
            // one, that property throws KeyNotFoundException.
            _configItems = _configDao.MappingsByKey(new List<string>
            {
                ConfigKeys.EPostActiveKey,
                ConfigKeys.EPostHostKey,
                ConfigKeys.EPostUserKey,
                ConfigKeys.EPostPasswordKey,
                ConfigKeys.EPostTenantIdKey,
                ConfigKeys.EPostCompanyIdKey,
                ConfigKeys.EPostCompanyNameKey,
                ConfigKeys.EPostCostCenterKey,
                ConfigKeys.EPostAllCredentialShouldMatchKey,
                ConfigKeys.EPostAllRecipientsRequiredKey,
                ConfigKeys.EPostDisplayDeliveredDocumentKey,
                ConfigKeys.EPostSendernamedKey,
                ConfigKeys.EPostDeliveryChannelPreferencesKey,
                ConfigKeys.EPostForcedOnboardingKey,
                ConfigKeys.EPostPhysicalAdditionalInfoKey,
                ConfigKeys.EPostDuplexKey,
                ConfigKeys.EPostEnvelopeSizeKey,
                ConfigKeys.EPostPostageKey,
                ConfigKeys.EPostWindowLocationKey,
                ConfigKeys.EPostReplyToEmailKey,
                ConfigKeys.EPostReplyToNameKey
            }, true);
        }

        /// <summary>
        /// Returns a new list over the same ConfigModel instances the setters modify, so values
        /// changed through the properties show up here.
        /// </summary>
        public List<ConfigModel> Items => _configItems.Values.ToList();
    }
}
