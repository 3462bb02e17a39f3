/*
 * Holds the credentials and auth context of one payroll session, and wraps the context in a
 * SessionUser that receives the update callback.
 */
using PayrollAdminBIZ.API.Model;
using MIVORIO.BIZ.Model.Xml;
using System;

namespace MIVORIO.BIZ
{
    internal class PayrollSession : IPayrollSession
    {
        public PayrollSession(
            Credentials credentials,
            IUserAuthContext context,
            Action<IUserAuthContext> updateUserAction
        )
        {
            this.UserAuthContext = context;
            this.Credentials = credentials;
            // The constructor always assigns a new SessionUser here, and LoggedInUser has no
            // setter, so it is never null afterwards.
            this.LoggedInUser = new SessionUser(context, updateUserAction);
        }

        public IUserAuthContext UserAuthContext { get; set; }
        public Credentials Credentials { get; set; }
        public ISessionUser LoggedInUser { get; }

        /// <summary>
        /// Die Firma, welche geladen ist wie sie in der Hauptapp zurückgegeben wird
        /// </summary>
        public System.Int32 Firma
        {
            get
            {
                // Returns the constant 1 whatever the session holds.
                return 1;
            }
        }
        public bool IsLoggedIn { get {
                return this.LoggedInUser != null;
            }
        }
    }
}
