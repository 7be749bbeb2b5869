/*
 * Gives the service tests a running braneVel host to reach over HTTP. The constructor starts a
 * SqlServerStandIn and picks a free port. It copies the host program into a temporary folder named
 * after that port, writes a config whose Port setting and database address point at those ports,
 * then launches the host under mono. Send issues single requests against the resulting base
 * address. Dispose stops the host, disposes the SqlServerStandIn and removes the folder, and it
 * also runs if the launch throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Xeml.Tests.BraneVel
{
    /// <summary>
    /// Starts the SQL Server stand-in and the braneVel self-host on free ports, each as a process
    /// of its own, the host with a copy of its App.config pointed at those ports.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        readonly SqlServerStandIn sql;
        readonly Process host;
        readonly string hostFolder;
        readonly string baseAddress;

        public ServiceFixture()
        {
            string tests = AppDomain.CurrentDomain.BaseDirectory;
            sql = new SqlServerStandIn();

            int port = FreePort();
            hostFolder = Path.Combine(Path.GetTempPath(), "braneVel-host-" + port);
            Directory.CreateDirectory(hostFolder);
            foreach (string file in new[] { "braneVelHost.exe", "braneVel.dll" })
                File.Copy(Path.Combine(tests, file), Path.Combine(hostFolder, file), true);
            string config = File.ReadAllText(Path.Combine(tests, "braneVelHost.exe.config"));
            config = Regex.Replace(config, "key=\"Port\" value=\"\\d+\"", "key=\"Port\" value=\"" + port + "\"");
            config = Regex.Replace(config, "127\\.0\\.0\\.1,\\d+", "127.0.0.1," + sql.Port);
            File.WriteAllText(Path.Combine(hostFolder, "braneVelHost.exe.config"), config);

            try
            {
                host = SqlServerStandIn.Start("mono", "braneVelHost.exe", hostFolder, out _);
            }
            catch
            {
                // host is still null here, so Dispose only disposes the database process and
                // deletes the folder.
                Dispose();
                throw;
            }
            // Set only after a successful launch.
            baseAddress = "http://127.0.0.1:" + port + "/braneVel/";
        }

        /// <summary>
        /// The stand-in's GMD catalog, as the host's settings name it.
        /// </summary>
        public string ConnectionString
        {
            get { return "Data Source=127.0.0.1," + sql.Port + ";Initial Catalog=GMD;User ID=braneVel;Password=braneVel"; }
        }

        /// <summary>
        /// Sends one request; the status and body of an error reply are returned like any other.
        /// </summary>
        public HttpStatusCode Send(string method, string path, string contentType, string body, out string reply, string soapAction = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseAddress + path);
            request.Method = method;
            request.Proxy = null;
            request.Timeout = 30000;
            if (soapAction != null)
                request.Headers["SOAPAction"] = "\"http://profiles.example/IBraneVel/" + soapAction + "\"";
            // A null body sends no content and no content type.
            if (body != null)
            {
                request.ContentType = contentType;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                reply = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        static int FreePort()
        {
            // Port 0 makes the system choose a free loopback port, which is read back and released
            // for the host to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Dispose can run from the constructor before the host started, so host may be null.
            if (host != null && !host.HasExited)
                host.Kill();
            sql.Dispose();
            // Deletion failures are ignored so teardown does not throw.
            try { Directory.Delete(hostFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
