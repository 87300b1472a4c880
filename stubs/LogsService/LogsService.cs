// Stand-in for the maker's logs web service (the FSPost service at GameConstants.WEB_SERVICE_URL_LIVE that
// FSGDebugManager.SendLogs posts to): a small HTTP server on 127.0.0.1 that keeps the submissions it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FSG.Log.StandIn
{
    /// <summary>
    /// Listens on a free loopback port. A POST of a JSON object to the submission path is kept and answered 200
    /// with {"errorMessage":null}; a body that is not a JSON object is answered 400 with the reason, any other
    /// request 404. The game posts to the address in the environment variable named by URL_VARIABLE, which the
    /// host points at the URL Start returns.
    /// </summary>
    public static class LogsService
    {
        /// <summary>
        /// The environment variable the game reads the service's base URL from.
        /// </summary>
        public const string URL_VARIABLE = "GAME_WEB_SERVICE_URL";

        private const string SUBMISSION_PATH = "/FSPostService.svc/FSPost/requestlogssubmission";

        private static readonly List<JObject> _submissions = new List<JObject>();
        private static HttpListener _listener;
        // The base URL ("http://127.0.0.1:<port>/") while the service runs.
        private static string _url;

        /// <summary>
        /// The submissions received, oldest first.
        /// </summary>
        public static JObject[] Submissions
        {
            get
            {
                lock (_submissions)
                {
                    return _submissions.ToArray();
                }
            }
        }

        /// <summary>
        /// Starts the service on a free port unless it runs already, and returns its base URL.
        /// </summary>
        public static string Start()
        {
            if (_listener == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                _url = string.Format("http://127.0.0.1:{0}/", port);
                _listener = new HttpListener();
                _listener.Prefixes.Add(_url);
                _listener.Start();
                HttpListener listener = _listener;
                new Thread(() => Listen(listener)) {IsBackground = true, Name = "Logs service"}.Start();
            }

            return _url;
        }

        /// <summary>
        /// Stops the service: its port refuses connections until the next Start.
        /// </summary>
        public static void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private static void Listen(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Closed by Stop.
                    return;
                }

                Answer(context);
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 404;
            string errorMessage = "Not found";
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath == SUBMISSION_PATH)
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                try
                {
                    JObject submission = JObject.Parse(body);
                    lock (_submissions)
                    {
                        _submissions.Add(submission);
                    }

                    Console.WriteLine("[logs service] submission from {0}: {1}", submission["playerId"], submission["subject"]);
                    status = 200;
                    errorMessage = null;
                }
                catch (JsonReaderException e)
                {
                    status = 400;
                    errorMessage = e.Message;
                }
            }

            byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new JObject {{"errorMessage", errorMessage}}));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
