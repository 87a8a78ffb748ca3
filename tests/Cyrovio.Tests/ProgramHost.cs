/*
 * Starts the web API as a separate process for end-to-end tests and gives them a blocking HTTP
 * client to it. The constructor copies the built application into a unique temporary folder, picks
 * a loopback port, launches start.sh with that port and APP_ROOT set to the copy, and then blocks
 * in WaitUntilServing until the port answers. Get, Post, Upload and the Ok variants share one
 * HttpClient, whose bearer header SignIn sets, while Anonymous uses a separate client without that
 * header. Dispose must come last: it stops the script, waits for the process and deletes the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyrovio.Tests
{
    /// <summary>
    /// The program as users reach it: a copy of the application folder (fresh databases made from
    /// App_Data/*.sql) served by the README's start script on a free local port.
    /// </summary>
    public sealed class ProgramHost : IDisposable
    {
        /// <summary>
        /// Found once by walking up from the test binaries' folder, and shared with TestDatabase,
        /// which reads its SQL script from the same tree.
        /// </summary>
        public static readonly string RepositoryRoot = FindRepositoryRoot();

        /// <summary>
        /// The start.sh process; its output is drained but never inspected, and Dispose waits on it
        /// after asking the script to stop.
        /// </summary>
        private readonly Process process;
        /// <summary>
        /// Unique per instance because of the GUID, so hosts never share databases or files.
        /// </summary>
        private readonly string appRoot;

        public ProgramHost()
        {
            appRoot = Path.Combine(Path.GetTempPath(), "cyrovio-" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(RepositoryRoot, "005_CyrovioAPI");
            // Everything under bin is copied, subfolders included, keeping their relative layout.
            CopyFolder(Path.Combine(source, "bin"), Path.Combine(appRoot, "bin"), "*");
            // Only the .sql scripts are taken from App_Data, so any database files in the source
            // folder are left behind.
            CopyFolder(Path.Combine(source, "App_Data"), Path.Combine(appRoot, "App_Data"), "*.sql");
            File.Copy(Path.Combine(source, "Global.asax"), Path.Combine(appRoot, "Global.asax"));
            File.Copy(Path.Combine(source, "Web.config"), Path.Combine(appRoot, "Web.config"));

            // Chosen before the script starts, since both the script argument and the client's
            // base address use it.
            Port = FreePort();
            var start = new ProcessStartInfo("bash", Path.Combine(RepositoryRoot, "start.sh") + " " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Set before Process.Start, which reads the environment at launch; the script learns
            // where the copy lives from this variable.
            start.EnvironmentVariables["APP_ROOT"] = appRoot;
            process = Process.Start(start);
            // Attaching handlers and starting the reads consumes the redirected streams, so the
            // script cannot block on a full output pipe.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + Port + "/"), Timeout = TimeSpan.FromMinutes(2) };
            // The constructor returns only once the program answers; an exited script or a
            // two-minute wait raises an exception instead.
            WaitUntilServing();
        }

        public int Port { get; private set; }

        public HttpClient Client { get; private set; }

        public string AppData => Path.Combine(appRoot, "App_Data");

        /// <summary>
        /// Blocks on the task, so transport failures arrive wrapped in an AggregateException, which
        /// WaitUntilServing catches.
        /// </summary>
        public HttpResponseMessage Get(string path) => Client.GetAsync(path).Result;

        public HttpResponseMessage Post(string path, object body) =>
            Client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;

        public static JToken Json(HttpResponseMessage response) =>
            JToken.Parse(response.Content.ReadAsStringAsync().Result);

        /// <summary>
        /// Signs in through api/token/post and sends the token with every later request.
        /// </summary>
        public void SignIn(string username = "admin", string password = "admin")
        {
            // The response body must be a single JSON string; the explicit cast fails on an
            // object.
            var token = (string)Json(Post("api/token/post", new { username, password }));
            // The default header goes with every later call through Client until it is replaced or
            // cleared.
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        /// <summary>
        /// Posts files as a multipart form, as a browser's file upload does.
        /// </summary>
        public HttpResponseMessage Upload(string path, params (string name, byte[] content)[] files)
        {
            // Every part is named "file"; the tuple's name becomes only the part's file name. With
            // no files, an empty form is posted.
            var form = new MultipartFormDataContent();
            foreach (var file in files)
                form.Add(new ByteArrayContent(file.content), "file", file.name);
            return Client.PostAsync(path, form).Result;
        }

        /// <summary>
        /// The status of a request sent without the signed-in user's token: a GET, or a POST of body.
        /// </summary>
        public HttpStatusCode Anonymous(string path, object body = null)
        {
            // A separate client leaves out the signed-in Authorization header; it is disposed
            // after the one call.
            using (var client = new HttpClient { BaseAddress = Client.BaseAddress })
            {
                var content = body as HttpContent ?? new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                // A null body means GET, so the content built above goes unused. The status is
                // returned without throwing on failure codes.
                return (body == null ? client.GetAsync(path) : client.PostAsync(path, content)).Result.StatusCode;
            }
        }

        public JToken GetOk(string path) => Ok(Get(path));

        /// <summary>
        /// When any file is given, the request is a multipart upload and body is ignored; with
        /// none, body is posted as JSON.
        /// </summary>
        public JToken PostOk(string path, object body, params (string name, byte[] content)[] files) =>
            Ok(files.Length > 0 ? Upload(path, files) : Post(path, body));

        private static JToken Ok(HttpResponseMessage response)
        {
            var text = response.Content.ReadAsStringAsync().Result;
            // Only 200 passes; any other code, 204 included, throws with the status, URI and
            // response text.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new InvalidOperationException((int)response.StatusCode + " " + response.RequestMessage.RequestUri + ": " + text);
            // An empty 200 body yields null rather than a parse error.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// Runs SQL on the program's database, for rows that come from outside this program.
        /// </summary>
        public void Sql(string sql) => TestDatabase.Run(Path.Combine(AppData, "ROSEDB.db"), sql);

        public void Dispose()
        {
            Client.Dispose();
            // Stopping goes through the same script with "stop" and the port, and this waits for
            // that command to finish.
            using (var stop = Process.Start(new ProcessStartInfo("bash", Path.Combine(RepositoryRoot, "start.sh") + " stop " + Port) { UseShellExecute = false }))
                stop.WaitForExit();
            // Waits at most 30 seconds for the start process and does not kill it if it is still
            // running.
            process.WaitForExit(30000);
            // An IOException, such as from a file still held open, is ignored; other exceptions
            // propagate.
            try { Directory.Delete(appRoot, true); } catch (IOException) { }
        }

        private void WaitUntilServing()
        {
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (DateTime.UtcNow < deadline)
            {
                // An early exit of the script ends the wait at once with its exit code, instead of
                // polling for the full two minutes.
                if (process.HasExited)
                    throw new InvalidOperationException("start.sh ended with code " + process.ExitCode);
                try
                {
                    // Any status except 502 Bad Gateway counts as serving, so even 404 or 401 for
                    // the bare api path ends the wait.
                    if (Get("api").StatusCode != HttpStatusCode.BadGateway)
                        return;
                }
                catch (HttpRequestException) { }
                catch (AggregateException) { }
                Thread.Sleep(500);
            }
            throw new TimeoutException("The program did not answer on port " + Port);
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped right away
            // so the program can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void CopyFolder(string from, string to, string pattern)
        {
            Directory.CreateDirectory(to);
            if (!Directory.Exists(from))
                return;
            foreach (var file in Directory.GetFiles(from, pattern, SearchOption.AllDirectories))
            {
                // Cuts the source folder and its separator from the path: from "/r/bin", the file
                // "/r/bin/x/a.dll" becomes "x/a.dll" under the target.
                var target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        private static string FindRepositoryRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
