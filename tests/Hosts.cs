using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel.Web;
using System.Threading;
using BraveTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-ins in stubs/ on the ports that App.config names, keeping the lines they
    /// print, and hosts Service1 with the webHttp binding that Web.config gives it.
    /// </summary>
    public class Hosts : IDisposable
    {
        public const string ServiceUrl = "http://127.0.0.1:18082/Service1.svc";
        readonly List<string> lines = new List<string>();
        readonly List<Process> stubs = new List<Process>();
        readonly WebServiceHost host;

        public Hosts()
        {
            Start("sqlserver.py", "14331");
            Start("backend.py", "18081");
            host = new WebServiceHost(typeof(Service1), new Uri(ServiceUrl));
            host.Open();
        }

        void Start(string script, string port, [CallerFilePath] string here = "")
        {
            Process stub = new Process();
            stub.StartInfo = new ProcessStartInfo("python3", Path.Combine(Path.GetDirectoryName(here), "..", "stubs", script) + " " + port);
            stub.StartInfo.UseShellExecute = false;
            stub.StartInfo.RedirectStandardOutput = true;
            stub.StartInfo.RedirectStandardError = true;
            stub.OutputDataReceived += (s, e) => { lock (lines) lines.Add(e.Data); };
            stub.ErrorDataReceived += (s, e) => { lock (lines) lines.Add(e.Data); };
            stub.Start();
            stub.BeginOutputReadLine();
            stub.BeginErrorReadLine();
            stubs.Add(stub);
            WaitFor("listening on 127.0.0.1:" + port);
        }

        /// <summary>Forgets the lines printed so far, so that WaitFor sees only later ones.</summary>
        public void Forget()
        {
            lock (lines) lines.Clear();
        }

        /// <summary>The first line that holds every one of texts, waiting up to ten seconds for it.</summary>
        public string WaitFor(params string[] texts)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (lines)
                {
                    string line = lines.FirstOrDefault(l => l != null && texts.All(l.Contains));
                    if (line != null)
                        return line;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("No line with " + string.Join(", ", texts));
        }

        public void Dispose()
        {
            host.Close();
            foreach (Process stub in stubs)
                stub.Kill();
        }
    }

    [CollectionDefinition("hosts")]
    public class HostsCollection : ICollectionFixture<Hosts>
    {
    }
}
