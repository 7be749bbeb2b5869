using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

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

        public string BaseAddress { get; private set; }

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
                host = Start("mono", "braneVelHost.exe", hostFolder);
            }
            catch
            {
                Dispose();
                throw;
            }
            BaseAddress = "http://127.0.0.1:" + port + "/braneVel/";
        }

        /// <summary>
        /// Sends one request; the status and body of an error reply are returned like any other.
        /// </summary>
        public HttpStatusCode Send(string method, string path, string contentType, string body, out string reply, string soapAction = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseAddress + path);
            request.Method = method;
            request.Proxy = null;
            request.Timeout = 30000;
            if (soapAction != null)
                request.Headers["SOAPAction"] = "\"http://profiles.example/IBraneVel/" + soapAction + "\"";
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

        /// <summary>
        /// Starts a program and waits for its "listening" line.
        /// </summary>
        static Process Start(string program, string arguments, string folder)
        {
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder ?? Environment.CurrentDirectory
            };
            string line = null;
            StringBuilder output = new StringBuilder();
            ManualResetEvent ready = new ManualResetEvent(false);
            process.OutputDataReceived += (s, e) =>
            {
                output.AppendLine(e.Data);
                if (e.Data == null || e.Data.StartsWith("listening"))
                {
                    line = line ?? e.Data;
                    ready.Set();
                }
            };
            process.ErrorDataReceived += (s, e) => output.AppendLine(e.Data);
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!ready.WaitOne(60000) || line == null)
            {
                if (!process.HasExited)
                    process.Kill();
                throw new InvalidOperationException(program + " " + arguments + " did not start:\n" + output);
            }
            return process;
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (host != null && !host.HasExited)
                host.Kill();
            sql.Dispose();
            try { Directory.Delete(hostFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
