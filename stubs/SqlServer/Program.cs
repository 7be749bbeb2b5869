// A stand-in for SQL Server written for this project: a small TDS server on 127.0.0.1 that the
// System.Data.SqlClient of the data providers and the web service can talk to. Each catalog is a
// SQLite database filled at start from a plain SQL script.
//   dotnet SqlServerStandIn.dll --port 14330 --catalog GMD=GMD.sql --catalog EnzymeLab=EnzymeLab.sql
// Port 0 (or none) takes a free port. Once ready it prints "listening on 127.0.0.1:PORT".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            List<string[]> scripts = new List<string[]>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--catalog" && args[i + 1].Contains("="))
                    scripts.Add(args[i + 1].Split(new[] { '=' }, 2));
                else
                    return Usage();
            }
            if (scripts.Count == 0 || args.Length % 2 != 0)
                return Usage();

            // Folders left by a stand-in that was killed are removed.
            foreach (string old in Directory.GetDirectories(Path.GetTempPath(), "sqlserver-standin-*"))
            {
                int pid;
                if (int.TryParse(Path.GetFileName(old).Substring(18), out pid) && !Running(pid))
                    Cleanup(old);
            }
            string folder = Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Environment.ProcessId);
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Cleanup(folder);
            Console.CancelKeyPress += (s, e) => Cleanup(folder);
            using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => Cleanup(folder));

            Dictionary<string, Catalog> catalogs = new Dictionary<string, Catalog>(StringComparer.OrdinalIgnoreCase);
            Catalog first = null;
            foreach (string[] s in scripts)
            {
                Catalog c = new Catalog(s[0], s[1], folder);
                catalogs[c.Name] = c;
                first = first ?? c;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Session session = new Session(client, catalogs, first);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: SqlServerStandIn [--port N] --catalog NAME=SCRIPT.sql [--catalog NAME=SCRIPT.sql ...]");
            return 2;
        }

        static bool Running(int pid)
        {
            try { Process.GetProcessById(pid).Dispose(); return true; } catch (ArgumentException) { return false; }
        }

        static void Cleanup(string folder)
        {
            try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
