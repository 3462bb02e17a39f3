/*
 * Encrypts and decrypts the payslip file password with AES under a fixed key, and keeps the
 * encrypted value in a configuration entry. GetOwnerPwd loads and caches that entry. SaveOwnerPwd
 * writes through the cached model, so on this singleton it must be called after GetOwnerPwd.
 */
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using Commons;
using Commons.API.Service;
using StructureMap;

namespace MIVORIO.BIZ.Service;

[Singleton]
public class FilePwdService : IFilePwdService
{
    private const string SharedKey = "<shared-key>";

    private const string MandantPwdKey = "firma.lohnblatt.pwd";

    private ConfigModel? _lohnblattPwd;
    private readonly ConfigDao _configDao;

    public FilePwdService(ConfigDao configDao)
    {
        _configDao = configDao;
    }

    public string DecryptPassword(string? password)
    {
        // Null or empty input maps to an empty string in both directions, without calling Crypto.
        if (password.IsNotNullOrEmpty())
        {
            return Crypto.DecryptStringAES(password, SharedKey);
        }

        return string.Empty;
    }

    public string EncryptPassword(string? password)
    {
        if (password.IsNotNullOrEmpty())
        {
            return Crypto.EncryptStringAES(password, SharedKey);
        }

        return string.Empty;
    }

    public string GetOwnerPwd()
    {
        var pwd = _configDao.ByKey(MandantPwdKey);

        if (pwd is null)
        {
            // Creates the entry with no value, so a model exists for a later SaveOwnerPwd.
            _configDao.SetValue(MandantPwdKey, null, null);

            pwd = _configDao.ByKey(MandantPwdKey);
        }

        _lohnblattPwd = _configDao.ToModel(pwd);

        if (_lohnblattPwd is not null && _lohnblattPwd.Value.IsNotNullOrEmpty())
        {
            return DecryptPassword(_lohnblattPwd.Value);
        }

        return string.Empty;
    }


    public void SaveOwnerPwd(string pwd)
    {
        _lohnblattPwd.Value = EncryptPassword(pwd);

        _configDao.Save(_lohnblattPwd);
    }
}
