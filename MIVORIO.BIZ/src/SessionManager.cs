/*
 * Keeps the current payroll session in a static property, and each NewSession call replaces it.
 * PayrollSession holds the credentials, using an empty Credentials object when null is passed, and
 * a SessionUser. SessionUser reads role, permissions, language and clients from the shared
 * IUserAuthContext. It can reload that context from an IUserContextService and pass the new one to
 * a callback supplied at session creation.
 */
using MIVORIO.BIZ.Model.Xml;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Commons;
using Commons.API.Model;
using PayrollAdminBIZ.Service;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace MIVORIO.BIZ
{
  public static class SessionManager
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    public static void NewSession(Credentials credentials, IUserAuthContext context)
    {
      // Passes a callback that does nothing, so the caller is not told when the user is refreshed.
      NewSession(credentials, context, ctx => { });
    }

    public static void NewSession(Credentials credentials, IUserAuthContext context, System.Action<IUserAuthContext> updateUserAction)
    {
      // context.User must be non-null, because it is dereferenced here for logging.
      Logger.Debug("Creating new session for " + context.User.Login);
      Current = new SessionUser.PayrollSession(credentials, context, updateUserAction);
    }

    public static IPayrollSession Current { get; set; }
  }

  internal class SessionUser : ISessionUser
  {
    /// <summary>
    /// Resolved when the object is created, so the Bootstrapper container must be configured before
    /// any session is started.
    /// </summary>
    private readonly IUserContextService _userContextService = Bootstrapper.GetInstance<IUserContextService>();
    private readonly System.Action<IUserAuthContext> _updateUserAction;
    /// <summary>
    /// Null means ShowAdminUI is worked out from the current role rather than fixed.
    /// </summary>
    private bool? _showAdminUi;
    internal SessionUser(IUserAuthContext context, System.Action<IUserAuthContext> updateUserAction)
    {
      UserAuthContext = context;
      _updateUserAction = updateUserAction;
    }

    public void Override(IRole role, List<IPermission> permissions)
    {
      // The admin flag is captured before the role is replaced, so ShowAdminUI keeps reflecting
      // the role the user had before the override.
      _showAdminUi = IsAdmin || IsSysAdmin;
      Role = role;
      UserAuthContext.Permissions = permissions;
    }

    public IUserAuthContext UserAuthContext { get; private set; }

    public void UpdateUser()
    {
      // Replaces this user's context with a freshly loaded one; PayrollSession.UserAuthContext
      // still refers to the earlier object.
      UserAuthContext = _userContextService.Get(UserAuthContext.User);
      _updateUserAction?.Invoke(UserAuthContext);
    }

    public IUser User => UserAuthContext.User;
    public IRole Role
    {
      get { return UserAuthContext.Role; }
      private set { UserAuthContext.Role = value; }
    }

    /// <summary>
    /// Value throws if the user has no id.
    /// </summary>
    public int Id => User.Id.Value;
    public bool IsSysAdmin => Role.Name == StandardRoles.SysAdmin.Name;
    public bool IsAdmin => Role.Name == StandardRoles.Admin.Name;
    public bool IsPowerUser => Role.Name == StandardRoles.PowerUser.Name;

    public string Loginname => User.Login;
    public bool ShowAdminUI { get => _showAdminUi ?? IsSysAdmin || IsAdmin; set => _showAdminUi = value; }

    public Language Language
    {
      get
      {
        // Only a stored language number within the German..Italian range is accepted; null options
        // or out-of-range values fall back to German.
        if (UserAuthContext.UserOptions != null && UserAuthContext.UserOptions.Language >= (int)Language.German && UserAuthContext.UserOptions.Language <= (int)Language.Italian)
          return (Language)UserAuthContext.UserOptions.Language;
        return Language.German;
      }
    }

    public bool Viewable(PermissionDefinition permission)
    {
      // Permissions are matched by OldId only, not by object identity.
      return UserAuthContext.Permissions.Any(x => x.OldId == permission.OldId);
    }

    /// <summary>
    /// The getter builds a new sorted list on each call, so adding to or removing from it does not
    /// change the context's clients.
    /// </summary>
    public List<PayrollAdminBIZ.API.Model.IClient> Clients { get => UserAuthContext.Clients.OrderBy(x => x.Name).ToList(); set => UserAuthContext.Clients = value; }

    internal class PayrollSession : IPayrollSession
    {
      public PayrollSession(Credentials credentials, IUserAuthContext context, System.Action<IUserAuthContext> updateUserAction)
      {
        UserAuthContext = context;
        Credentials = credentials ?? new Credentials();
        LoggedInUser = new SessionUser(context, updateUserAction);
      }
      public IUserAuthContext UserAuthContext { get; set; }
      public Credentials Credentials { get; set; }
      public ISessionUser LoggedInUser { get; }
      public int Firma => 1;
      public bool IsLoggedIn => LoggedInUser != null;
    }

  }

}
