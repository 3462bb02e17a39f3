/*
 * A minimal SMTP server for tests: it listens on a free loopback port and serves one connection at
 * a time on a background task. EHLO advertises XOAUTH2 and PLAIN, each AUTH is accepted or
 * rejected through the AcceptAuth predicate, and the AUTH lines and DATA payloads are collected
 * under locks so tests can read them after a send. Dispose stops the listener, which makes the
 * pending accept fail and ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// A minimal SMTP server on a free local port: records the AUTH lines and the received messages.
/// </summary>
public sealed class SmtpListener : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port; the Port property reads the chosen one from the
    /// started listener.
    /// </summary>
    private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
    public List<string> AuthLines { get; } = new List<string>();
    public List<string> Messages { get; } = new List<string>();
    public Func<string, bool> AcceptAuth { get; set; } = _ => true;
    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public SmtpListener()
    {
        _listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            // Accepting fails once Dispose has stopped the listener, and the serving loop then
            // returns quietly.
            try { client = await _listener.AcceptTcpClientAsync(); } catch { return; }
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 localhost ESMTP");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched case-insensitively. Anything not recognised, such as
                    // MAIL FROM or RCPT TO, just gets 250 OK.
                    var command = line.ToUpperInvariant();
                    if (command.StartsWith("EHLO")) writer.Write("250-localhost\r\n250-AUTH XOAUTH2 PLAIN\r\n250 OK\r\n");
                    else if (command.StartsWith("AUTH")) { lock (AuthLines) AuthLines.Add(line); writer.WriteLine(AcceptAuth(line) ? "235 OK" : "535 Rejected"); }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 Go ahead");
                        // Reads until the lone dot line and undoes dot-stuffing, so a leading ".."
                        // becomes ".". Lines are rejoined with CRLF, so the stored text can be
                        // loaded as a MIME message.
                        var message = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".") message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        lock (Messages) Messages.Add(message.ToString());
                        writer.WriteLine("250 Queued");
                    }
                    else if (command == "QUIT") { writer.WriteLine("221 Bye"); break; }
                    else writer.WriteLine("250 OK");
                }
            }
        }
    }

    public void Dispose() => _listener.Stop();
}
