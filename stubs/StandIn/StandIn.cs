// Stand-in for the two outside servers that CloudAuthentication calls, on localhost only:
// - a plain sign-in service under CIAUrl (auth code, login, token);
// - a licence server under CloudUrl, plus the sign-in service's licence lookups, that always
//   refuses: it grants nothing, and no setting, argument or request changes that.
// A client that sends no cookie gets a session cookie, as a server that keeps sessions does.
// It is neither real server. Start: mono StandIn.exe [port] (default: the port of CloudUrl).
using CloudAuthentication;
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    public static class StandInServer
    {
        /// <summary>
        /// The route and form fields of the last request, for tests in the same process.
        /// </summary>
        public static string LastRoute;

        public static NameValueCollection LastFields;

        /// <summary>
        /// The Cookie header of the last request, or null when it carried none.
        /// </summary>
        public static string LastCookie;

        private static readonly ConcurrentDictionary<string, bool> issuedCodes = new ConcurrentDictionary<string, bool>();

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : new Uri(CloudApiHelper.CloudUrl).Port;
            Start(port);
            Console.WriteLine("StandIn listening on http://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    Handle(listener.GetContext());
                }
            }) { IsBackground = true }.Start();
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            LastFields = HttpUtility.ParseQueryString(request.HttpMethod == "POST" ? body : request.Url.Query);
            LastRoute = request.Url.AbsolutePath;
            LastCookie = request.Headers["Cookie"];
            if (LastCookie == null)
            {
                context.Response.AppendCookie(new Cookie("session", Guid.NewGuid().ToString("N"), "/"));
            }
            byte[] reply = Encoding.UTF8.GetBytes(Answer(LastRoute, LastFields));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        private static string Answer(string route, NameValueCollection fields)
        {
            string cia = new Uri(CIAApiHelper.CIAUrl).AbsolutePath.TrimEnd('/');
            bool unused;
            switch (route.StartsWith(cia + "/") ? route.Substring(cia.Length) : "")
            {
                case "/internal_api/authorizeByJsonp":
                    return fields["callback"] + "({\"auth_code\":\"" + Guid.NewGuid().ToString("N") + "\"});";
                case "/internal_api/authentication":
                    if (string.IsNullOrEmpty(fields["password"]))
                    {
                        return "{\"errorCode\":\"20129\"}";
                    }
                    string code = Guid.NewGuid().ToString("N");
                    issuedCodes[code] = true;
                    return "{\"code\":\"" + code + "\"}";
                case "/oauth/token":
                    return issuedCodes.TryRemove(fields["code"] ?? "", out unused)
                        ? "{\"access_token\":\"" + Guid.NewGuid().ToString("N") + "\"}"
                        : "{\"errorCode\":\"25004\"}";
                case "":
                    return "{\"result\":false,\"error\":{\"code\":\"1009\",\"msg\":\"The licence server stand-in grants no licence.\"}}";
                default:
                    return "{\"result\":false,\"errorCode\":\"1009\"}";
            }
        }
    }
}
