/*
 * Checks whether a mail configuration can work, without sending any mail. For Google and Microsoft
 * OAuth it runs an interactive login through the matching OIDC client. For anything else it opens
 * a TCP connection to the SMTP host and reads the greeting line. Every check returns a Result,
 * either success or a failure with a message. Cancellation is the one case that propagates as an
 * exception, because both catch blocks rethrow OperationCanceledException before turning any other
 * exception into a failure.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Commons.OperationResult;
using MailClientOauth2.Windows.Oidc;
using MailClientOauth2.WinForms.Oidc;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Resources = Payroll.EmailService.Properties.Resources;

namespace Payroll.EmailService.Test
{
    public class EmailConnectionTestService
    {
        public async Task<Result> CheckConnectionAsync(IEmailConfig testEmailConfig, CancellationToken cancellationToken)
        {
            try
            {
                // The type checks run in order. Any type other than the two OAuth ones, SimpleSMTP
                // included, falls through to the raw SMTP check.
                if (testEmailConfig.EmailServiceType == EmailServiceType.GoogleOAuthSMTP)
                {
                    return await CheckGooglAuthorisationFlowAsync(testEmailConfig, cancellationToken);
                }

                if (testEmailConfig.EmailServiceType == EmailServiceType.MicrosoftOAuthSMTP)
                {
                    return await CheckMicrosoftAuthorisationFlowAsync(testEmailConfig, cancellationToken);
                }

                return await CheckSMTPConnectionAsync(testEmailConfig, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                return Result.CreateFailure(e.Message);
            }
        }

        /// <summary>
        /// Needs ReceiveTimeout and Port to have values, because .Value on an empty nullable throws
        /// InvalidOperationException. The inner catch then reports that as an SMTP failure.
        /// </summary>
        private async Task<Result> CheckSMTPConnectionAsync(IEmailConfig testEmailConfig, CancellationToken cancellationToken)
        {
            using (TcpClient smtpTest = new TcpClient())
            {
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Limits how long ReadLine below waits for the server's greeting.
                    smtpTest.ReceiveTimeout = testEmailConfig.ReceiveTimeout.Value;

                    // This ConnectAsync overload takes no token, so cancellation is observed only
                    // before and after the connect.
                    await smtpTest.ConnectAsync(testEmailConfig.Host, testEmailConfig.Port.Value);

                    cancellationToken.ThrowIfCancellationRequested();
                    if (smtpTest.Connected)
                    {
                        // Disposing the reader also closes the network stream; the outer using
                        // disposes the TcpClient.
                        using (StreamReader result = new StreamReader(smtpTest.GetStream()))
                        {
                            // Reads only the first line and checks it with a substring test. A
                            // greeting such as "220 ready" passes, while a closed stream (null) or
                            // a line without "220" fails.
                            string readLine = result.ReadLine();
                            if (readLine == null || !readLine.Contains("220"))
                            {
                                return Result.CreateFailure(string.Format(Resources.EmailConnectionTestService_CheckSMTPConnectionAsync_SMTP_Server_Fehler___0_, readLine));
                            }
                        }
                    }
                    else
                    {
                        return Result.CreateFailure(Resources.EmailConnectionTestService_CheckSMTPConnectionAsync_Keine_Verbindung_zum_SMTP_Server);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    return Result.CreateFailure(
                        string.Format(Resources.EmailConnectionTestService_CheckSMTPConnectionAsync_SMTP_Server_Fehler___0_, e.Message));
                }
            }

            // Reached only when the connection succeeded and the greeting contained "220".
            return Result.CreateSuccess();
        }

        private async Task<Result> CheckMicrosoftAuthorisationFlowAsync(IEmailConfig testEmailConfig, CancellationToken cancellationToken)
        {
            var result = await new WinFormsWebViewMicrosoftOidcClient(
                testEmailConfig.MicrosoftClientId, 
                testEmailConfig.MicrosoftTenantId,
                testEmailConfig.MicrosoftActiveDirectoryApplicationType)
                .LoginAsync(cancellationToken);

            // The OIDC client's error text becomes the failure message unchanged.
            if (result.IsSuccess)
            {
                return Result.CreateSuccess();
            }
            else
            {
                return Result.CreateFailure(result.Error);
            }
        }

        private async Task<Result> CheckGooglAuthorisationFlowAsync(IEmailConfig testEmailConfig, CancellationToken cancellationToken)
        {
            string clientId = testEmailConfig.GoogleClientId;
            string clientSecret = testEmailConfig.GoogleClientSecret;

            // The browser wait defaults to 20 seconds when the configuration leaves it unset. For
            // example, null gives 20 seconds and 45 gives 45 seconds.
            var result = await new WindowsBrowserGoogleOidcClient(clientId, clientSecret,
                    TimeSpan.FromSeconds(testEmailConfig.BrowserResponseTimeoutInSeconds ?? 20))
                .LoginAsync(cancellationToken);

            if (result.IsSuccess)
            {
                return Result.CreateSuccess();
            }
            else
            {
                return Result.CreateFailure(result.Error);
            }
        }
    }
}
