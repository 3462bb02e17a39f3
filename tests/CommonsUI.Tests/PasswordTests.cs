/*
 * Runs the password change form against a test database. A user is saved with a first password.
 * The form then refuses a non-compliant password without storing it and accepts a compliant one.
 * After that, only the new password authenticates.
 */
using System;
using System.Collections.Generic;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.DAL;
using CommonsUI.UserControls;
using DevExpress.Xpo.DB;
using DevExpress.XtraEditors;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Xunit;
using Payroll.Tests;

namespace CommonsUI.Tests
{
    public class PasswordTests
    {
        [Fact]
        public void PasswordChange_RefusesANonCompliantPassword_AndSavesACompliantOne()
        {
            // The ADM connection is registered on the shared provider for this test database. The
            // finally block removes it before disposing of the database.
            var database = new TestDatabase("payroll_ui_");
            var provider = (ConnectionProvider)Bootstrapper.GetInstance<IConnectionProvider>();
            provider.AddConnection(new ConnectionConfig
            {
                Database = Database.ADM,
                Assemblies = new List<System.Reflection.Assembly> { typeof(AdmUser).Assembly },
                ConnectionString = database.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
            try
            {
                var users = Bootstrapper.GetInstance<IUserService>();
                var user = users.New();
                // A random suffix keeps the login unique within the database.
                user.Login = "ui" + Guid.NewGuid().ToString("N").Substring(0, 8);
                user.Lastname = "Muster";
                Assert.True(Bootstrapper.GetInstance<IPasswordService>().SavePassword(user, "Sommer24", false, out _));

                using (var form = new PasswordChangeForm { UserLogin = user })
                {
                    form.Show();
                    var pwd1 = Find.Named<TextEditPasswordStrength>(form, "textEditPWD1");
                    var pwd2 = Find.Named<TextEdit>(form, "textEditPWD2");
                    pwd1.Text = pwd2.Text = "abc";
                    Find.Named<SimpleButton>(form, "simpleButtonOK").PerformClick();
                    // The refusal leaves an error text on the first field and stores nothing, so
                    // the refused password does not authenticate.
                    Assert.NotNull(pwd1.ErrorText);
                    Assert.False(Bootstrapper.GetInstance<IAuthenticationService>().Authenticate(user.Login, "abc").IsAuthorized);

                    pwd1.Text = pwd2.Text = "Winter25";
                    Find.Named<SimpleButton>(form, "simpleButtonOK").PerformClick();
                    Assert.Equal(System.Windows.Forms.DialogResult.OK, form.DialogResult);
                }
                Assert.True(Bootstrapper.GetInstance<IAuthenticationService>().Authenticate(user.Login, "Winter25").IsAuthorized);
                Assert.False(Bootstrapper.GetInstance<IAuthenticationService>().Authenticate(user.Login, "Sommer24").IsAuthorized);
            }
            finally
            {
                provider.RemoveConnection(Database.ADM);
                database.Dispose();
            }
        }
    }
}
