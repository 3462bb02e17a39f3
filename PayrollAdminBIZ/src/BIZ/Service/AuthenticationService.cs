/*
 * Checks a login name and password and returns a user auth context: either one built from the user
 * on success, or an error context carrying a localized message. The user is looked up by login and
 * then rejected in turn if missing, deleted or deactivated, or locked. Only after those checks is
 * the password verified, so blocked accounts never touch the failed-login count. A wrong password
 * is reported to the user service, and a correct one resets the bad-password count before the
 * context is built.
 */
using Commons.API.Model;
using Commons.API.Service;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class AuthenticationService : IAuthenticationService
    {
        private readonly IPasswordService _passwordService;
        private readonly IUserService _userService;
        private readonly IUserContextService _userContextService;

        public AuthenticationService(IPasswordService passwordService,
                                     IUserService userService,
                                     IUserContextService userContextService)
        {
            _userContextService = userContextService;
            _passwordService    = passwordService;
            _userService        = userService;
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public IUserAuthContext Authenticate(string userLogin, string pwd)
        {
            Logger.Debug("looking for " + userLogin + "..");
            IUser user = _userService.Search(userLogin);

            if (user == null)
            {
                Logger.Debug("User authentication failed for user: " + userLogin);
                // An unknown login gets the same generic failure message as a wrong password.
                return _userContextService.GetError(Properties.Resources.Login_fehlgeschlagen);
            }
            if (user.Deleted || user.Deactivated)
            {
                Logger.Debug(string.Format("User {0} is deleted or deactivated", user));
                return _userContextService.GetError(Properties.Resources.Benutzer_ist_deaktiviert);
            }
            if (user.Locked)
            {
                Logger.Debug(string.Format("User {0} is locked", user));
                return _userContextService.GetError(Properties.Resources.Benutzer_ist_gesperrt);
            }
            Logger.Debug("Validating password for " + userLogin + "..");
            if (!_passwordService.VerifyPassword(user, pwd))
            {
                // The count logged here is read before FailedLogin runs, so it shows the value
                // from before this attempt.
                Logger.Debug(string.Format("Bad password for user {0} : {1}/{2}", user, user.NrFailedLogins, UserService.MAX_FAILED_LOGINS));
                _userService.FailedLogin(user);
                // Locked is read again after FailedLogin, so if that call has set it, this attempt
                // already reports the locked message instead of the generic one.
                if (user.Locked)
                {
                    Logger.Debug(string.Format("User {0} is Locked", user));
                    return _userContextService.GetError(Properties.Resources.Benutzer_ist_gesperrt);
                }
                return _userContextService.GetError(Properties.Resources.Login_fehlgeschlagen);
            }
            Logger.Debug("Valid password for " + userLogin);
            _userService.ResetBadPwdCount(user);
            Logger.Debug(string.Format("Login successful for user {0}", user));
            return _userContextService.Get(user);
        }
    }
}
