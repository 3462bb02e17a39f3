/*
 * Keeps one config entry under a fixed key that holds the owner password, encrypted through Crypto
 * with a constant key. GetOwnerPwd creates the entry if it is missing, keeps the loaded model and
 * returns the decrypted value. SaveOwnerPwd encrypts into that same kept model and saves it, so it
 * needs GetOwnerPwd to have run first.
 */
using Commons;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class LohnblattPwdService
    {
        private const string SharedKey = "SHARED_KEY_PLACEHOLDER";
        private const string MandantPwdKey = "firma.lohnblatt.pwd";

        private ConfigModel _lohnblattPwd;

        private readonly ConfigDao _configDao;

        public LohnblattPwdService(ConfigDao configDao)
        {
            _configDao = configDao;
        }

        public string DecryptPassword(string password)
        {
            // Null or empty input maps to an empty string without calling Crypto, and
            // EncryptPassword behaves the same way.
            return password.IsNotNullOrEmpty() ? Crypto.DecryptStringAES(password, SharedKey) : string.Empty;
        }

        public string EncryptPassword(string password)
        {
            return password.IsNotNullOrEmpty() ? Crypto.EncryptStringAES(password, SharedKey) : string.Empty;
        }

        public string GetOwnerPwd()
        {
            var config = _configDao.ByKey(MandantPwdKey);
            if (config == null)
            {
                _configDao.SetValue(MandantPwdKey, null, null);
                config = _configDao.ByKey(MandantPwdKey);
            }

            _lohnblattPwd = _configDao.ToModel(config);

            return _lohnblattPwd != null && _lohnblattPwd.Value.IsNotNullOrEmpty() ? DecryptPassword(_lohnblattPwd.Value) : string.Empty;
        }

        public void SaveOwnerPwd(string pwd)
        {
            _lohnblattPwd.Value = EncryptPassword(pwd);
            _configDao.Save(_lohnblattPwd, null);
        }
    }
}
