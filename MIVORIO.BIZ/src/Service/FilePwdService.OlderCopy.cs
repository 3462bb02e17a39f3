/*
 * Encrypts and decrypts passwords with AES under a fixed shared key, and keeps the owner password
 * in a configuration entry. GetOwnerPwd loads that entry, creates it empty if it is missing, and
 * caches its model in a field. SaveOwnerPwd writes through that cached model, so GetOwnerPwd must
 * have run on this instance first. Because the class is a singleton, all callers share the cached
 * model.
 */
using Commons;
using Commons.API.Service;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Service
{
    [StructureMap.Singleton]
    public class FilePwdService : IFilePwdService
    {
        private const string SharedKey = "SHARED_KEY_PLACEHOLDER";
        private const string MandantPwdKey = "firma.lohnblatt.pwd";
        ConfigModel _lohnblattPwd;
        private readonly ConfigDao _configDao;

        public FilePwdService(ConfigDao configDao)
        {
            _configDao = configDao;
        }

        /// <summary>
        /// Null or empty input returns an empty string without calling Crypto; EncryptPassword
        /// below behaves the same way.
        /// </summary>
        public string DecryptPassword(string password)
        {
            if (password.IsNotNullOrEmpty())
                return Crypto.DecryptStringAES(password, SharedKey);

            return string.Empty;
        }

        public string EncryptPassword(string password)
        {
            if (password.IsNotNullOrEmpty())
                return Crypto.EncryptStringAES(password, SharedKey);

            return string.Empty;
        }

        public string GetOwnerPwd()
        {
            var pwd = _configDao.ByKey(MandantPwdKey);

            // Creating the row with a null value and reading it back makes sure a model exists for
            // SaveOwnerPwd to update later.
            if (pwd == null)
            {
                _configDao.SetValue(MandantPwdKey, null, null);
                pwd = _configDao.ByKey(MandantPwdKey);
            }

            _lohnblattPwd = _configDao.ToModel(pwd);
            // An entry whose value is empty yields an empty string instead of a decryption
            // attempt.
            if (_lohnblattPwd != null && _lohnblattPwd.Value.IsNotNullOrEmpty())
                return DecryptPassword(_lohnblattPwd.Value);

            return string.Empty;
        }

        public void SaveOwnerPwd(string pwd)
        {
            _lohnblattPwd.Value = EncryptPassword(pwd);
            _configDao.Save(_lohnblattPwd);
        }
    }
}
