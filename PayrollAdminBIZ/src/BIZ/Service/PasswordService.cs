/*
 * Checks passwords against a policy, stores them as salted hashes on a user and verifies them
 * later. The default policy only demands at least four characters, and UsePolicy swaps in another
 * policy for every later check. SavePassword and VerifyPassword share the Iterations constant, so
 * a stored hash only compares equal when both use the same value.
 */
using Commons.API.Model;
using NLog;
using PayrollAdminBIZ.API.Service;
using PWDTK_DOTNET451;

namespace PayrollAdminBIZ.BIZ.Service
{
    class PasswordService:IPasswordService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IUserService _userService;
        // no policy for admins
        private PWDTK.PasswordPolicy _pwdPolicy = new PWDTK.PasswordPolicy(NumberUpper, // min number of Upper Char
            NumberNonAlphaNumeric, // min number of non Alphanuumeric Char
            NumberNumeric,  // min numbers of numeric char
            MinPwdLength,   // min password length 
            MaxPwdLength);  // max password length

        private const int NumberUpper = 0;
        private const int NumberNonAlphaNumeric = 0;
        private const int NumberNumeric = 0;
        private const int MinPwdLength = 4;
        private const int MaxPwdLength = int.MaxValue;

        public PasswordService(IUserService userService)
        {
            _userService = userService;
        }

        public PasswordService UsePolicy(PWDTK.PasswordPolicy policy)
        {
            Logger.Debug($"Using specific policy {policy}");
            _pwdPolicy = policy;
            return this;
        }

        public bool CheckPasswordCompliance(string pwd, out string error)
        {
            Logger.Debug($"Checking Password compliance..");
            // The library reports the failure through this ref argument, so a non-null instance is
            // passed in and its Message becomes the error text.
            PasswordPolicyException exception = new PasswordPolicyException("");
            bool compliant = PWDTK.TryPasswordPolicyCompliance(pwd, _pwdPolicy, ref exception);
            if (compliant)
            {
                Logger.Debug($"Password is compliant");
                error = null;
                return true;
            }

            Logger.Debug($"Password is NOT compliant {exception.Message}");
            error = exception.Message;
            return false;
        }

        public bool SavePassword(IUser user, string passwd, bool resetInitialPwdFlag, out string error)
        {
            Logger.Debug($"Saving password for user {user}");
            // check if password is compliant
            bool compliant = CheckPasswordCompliance(passwd, out error);
            if (!compliant)
            {
                Logger.Debug($"Password not compliant for user {user}: {error}");
                return false;
            }

            // A new salt is drawn on every save, so the same password gives a different hash each
            // time. Clearing the initial-password flag is optional and is saved together with the
            // hash.
            user.PwdSalt = PWDTK.GetRandomSalt(SaltSize);
            user.PwdHash = PWDTK.PasswordToHash(user.PwdSalt, passwd, Iterations);
            if (resetInitialPwdFlag)
                user.InitialPasswort = false;
            _userService.Save(user);
            Logger.Debug($"Password for user {user} saved");
            return true;
        }

        public bool VerifyPassword(IUser user, string password)
        {
            Logger.Debug($"Validating password for user {user}");
            if (user?.PwdHash == null || user.PwdSalt == null)
            {
                Logger.Warn($"Password invalid for user {user}: user/hash/salt are null");
                return false;
            }

            // make sure the password complies with the current policy
            bool invalidByPolicy = !PWDTK.TryPasswordPolicyCompliance(password, _pwdPolicy);
            if (invalidByPolicy)
            {
                return false; // no need for more checks!
            }

            return PWDTK.ComparePasswordToHash(user.PwdSalt, password, user.PwdHash, Iterations);
        }


        /// <summary>
        /// Changing Iterations makes every hash stored with the old count fail verification.
        /// </summary>
        public const int Iterations = 10002;
        public const int SaltSize = 66;
    }
}
