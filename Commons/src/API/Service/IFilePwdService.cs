/*
 * Declares encrypting and decrypting a password, and reading and saving an owner password.
 */
namespace Commons.API.Service
{
    public interface IFilePwdService
    {
        string DecryptPassword(string password);
        string EncryptPassword(string password);
        string GetOwnerPwd();
        void SaveOwnerPwd(string pwd);
    }
}
