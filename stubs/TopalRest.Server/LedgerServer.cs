// Stand-in for the accounting server's REST interface (an outside host program that is not rebuilt here). It listens
// on this machine (loopback) at the port its starter chooses and answers, under /api/v1/, the routes that the
// payroll's REST accounting link calls: the password login (Token), clients, cost centres, and per fiscal year number
// ranges, accounts, currencies, VAT codes, transactions (posted, found by document number, deleted) and the VAT
// posting. It answers with the TopalRest.Models data classes, checks the login it was started with and the bearer
// token it handed out, and keeps in memory what it was set up with and what is posted. It makes up no figures: a
// posted transaction gets the current number of its number range as document number (the range then counts on),
// and the VAT posting gives back the gross amount it was sent (the data classes carry no VAT amounts).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using TopalRest.Models;

namespace TopalRest.Server
{
    /// <summary>What one client's fiscal year holds on the server.</summary>
    public class Book
    {
        public List<Account> Accounts { get; } = new List<Account>();
        public List<Currency> Currencies { get; } = new List<Currency>();
        public List<NumRange> NumRanges { get; } = new List<NumRange>();
        public List<VAT> Vats { get; } = new List<VAT>();
        /// <summary>The posted transactions by document number.</summary>
        public Dictionary<int, Transaction> Transactions { get; } = new Dictionary<int, Transaction>();
    }

    public sealed class LedgerServer : IDisposable
    {
        const string ApiPath = "/api/v1/";
        readonly string _username;
        readonly string _password;
        readonly string _token = Guid.NewGuid().ToString("N");
        readonly HttpListener _listener = new HttpListener();
        readonly Thread _thread;
        readonly object _lock = new object();
        readonly Dictionary<(int, int), Book> _books = new Dictionary<(int, int), Book>();

        public LedgerServer(int port, string username, string password)
        {
            _username = username;
            _password = password;
            Address = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Address + ApiPath);
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The server's address without the API path (what the payroll's options name).</summary>
        public string Address { get; }

        public List<Client> Clients { get; } = new List<Client>();

        /// <summary>Cost centres by client id (they belong to the client, not to a fiscal year).</summary>
        public Dictionary<int, List<CostCenter>> CostCenters { get; } = new Dictionary<int, List<CostCenter>>();

        /// <summary>The book of a client's fiscal year, created empty on first use.</summary>
        public Book Book(int clientId, int fiscalYearId)
        {
            lock (_lock)
            {
                if (!_books.TryGetValue((clientId, fiscalYearId), out Book book))
                    _books[(clientId, fiscalYearId)] = book = new Book();
                return book;
            }
        }

        public void Dispose()
        {
            _listener.Close();
            _thread.Join();
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // the listener was closed
                    return;
                }

                try
                {
                    lock (_lock)
                        Answer(context);
                }
                catch (Exception ex)
                {
                    Send(context, HttpStatusCode.InternalServerError, new { error = ex.Message });
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string[] route = request.Url.AbsolutePath.Substring(ApiPath.Length).Trim('/').Split('/');
            string method = request.HttpMethod;

            if (Is(route, "Token") && method == "POST")
            {
                NameValueCollection form = HttpUtility.ParseQueryString(Body(request));
                if (form["grant_type"] == "password" && form["username"] == _username && form["password"] == _password)
                    Send(context, HttpStatusCode.OK, new { access_token = _token, token_type = "bearer" });
                else
                    Send(context, HttpStatusCode.BadRequest, new { error = "invalid_grant", error_description = "The user name or password is incorrect." });
                return;
            }

            if (request.Headers["Authorization"] != "Bearer " + _token)
            {
                Send(context, HttpStatusCode.Unauthorized, new { error = "invalid_token" });
                return;
            }

            if (Is(route, "clients") && method == "GET")
            {
                Send(context, HttpStatusCode.OK, Clients);
                return;
            }

            if (route.Length < 3 || !Is(route.Take(1), "clients") || !int.TryParse(route[1], out int clientId) || Clients.All(c => c.id != clientId))
            {
                NotFound(context);
                return;
            }

            if (Is(route.Skip(2), "costcenters") && method == "GET")
            {
                Send(context, HttpStatusCode.OK, CostCenters.TryGetValue(clientId, out List<CostCenter> costCenters) ? costCenters : new List<CostCenter>());
                return;
            }

            if (route.Length < 5 || !Is(route.Skip(2).Take(1), "fiscalYears") || !int.TryParse(route[3], out int fiscalYearId) ||
                Clients.Single(c => c.id == clientId).fiscalYears?.Any(y => y.id == fiscalYearId) != true)
            {
                NotFound(context);
                return;
            }

            Book book = Book(clientId, fiscalYearId);
            string[] rest = route.Skip(4).ToArray();
            NameValueCollection query = request.QueryString;

            if (method == "GET" && Is(rest, "numranges"))
                Send(context, HttpStatusCode.OK, book.NumRanges);
            else if (method == "GET" && Is(rest, "accounts"))
                Send(context, HttpStatusCode.OK, book.Accounts);
            else if (method == "GET" && Is(rest, "currencies"))
                Send(context, HttpStatusCode.OK, book.Currencies);
            else if (method == "GET" && Is(rest, "vats", "bydate") &&
                     DateTime.TryParseExact(query["date"], "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                Send(context, HttpStatusCode.OK, book.Vats);
            else if (method == "GET" && Is(rest, "vatPosting"))
                VatPosting(context, book, query);
            else if (method == "POST" && Is(rest, "transactions"))
                Post(context, book, JsonConvert.DeserializeObject<Transaction>(Body(request)));
            else if (method == "GET" && rest.Length == 3 && Is(rest.Take(2), "transactions", "bydocnum") && int.TryParse(rest[2], out int docNum))
                Send(context, HttpStatusCode.OK, book.Transactions.TryGetValue(docNum, out Transaction found) ? found : null);
            else if (method == "DELETE" && rest.Length == 2 && Is(rest.Take(1), "transactions") && int.TryParse(rest[1], out int id) &&
                     book.Transactions.Any(t => t.Value.id == id))
            {
                book.Transactions.Remove(book.Transactions.First(t => t.Value.id == id).Key);
                Send(context, HttpStatusCode.OK, null);
            }
            else
                NotFound(context);
        }

        /// <summary>Numbers the transaction from its number range and keeps it.</summary>
        void Post(HttpListenerContext context, Book book, Transaction transaction)
        {
            NumRange range = book.NumRanges.FirstOrDefault(r => r.id == transaction?.numRangeFID);
            if (range == null)
            {
                Send(context, HttpStatusCode.BadRequest, new { error = "unknown number range" });
                return;
            }

            transaction.id = book.Transactions.Values.Select(t => t.id).DefaultIfEmpty(0).Max() + 1;
            book.Transactions[range.currNum] = transaction;
            range.currNum++;
            Send(context, HttpStatusCode.OK, transaction);
        }

        void VatPosting(HttpListenerContext context, Book book, NameValueCollection query)
        {
            VAT vat = book.Vats.FirstOrDefault(v => v.code == query["vatCode"]);
            if (vat == null || !decimal.TryParse(query["grossAmount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal gross))
            {
                Send(context, HttpStatusCode.BadRequest, new { error = "unknown VAT code or amount" });
                return;
            }

            Send(context, HttpStatusCode.OK, new Posting { amount = gross });
        }

        static bool Is(IEnumerable<string> route, params string[] names) =>
            route.Count() == names.Length && route.Zip(names, (r, n) => string.Equals(r, n, StringComparison.OrdinalIgnoreCase)).All(x => x);

        static string Body(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        static void NotFound(HttpListenerContext context) => Send(context, HttpStatusCode.NotFound, new { error = "not found" });

        static void Send(HttpListenerContext context, HttpStatusCode status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
