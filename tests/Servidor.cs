using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KNmItranBD.Tests
{
    /// <summary>
    /// Runs stubs/AppServer as a child process (mono AppServer.exe PORT) on a free port and keeps
    /// the lines it prints, one for each call it receives.
    /// </summary>
    public sealed class Servidor : IDisposable
    {
        public readonly String Puerto;
        private Process proceso;
        private readonly List<String> lineas = new List<String>();

        public Servidor()
        {
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            Iniciar();
        }

        private void Iniciar()
        {
            var inicio = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppServer.exe") + "\" " + Puerto)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            proceso = Process.Start(inicio);
            proceso.OutputDataReceived += (sender, e) => { lock (lineas) { if (e.Data != null) lineas.Add(e.Data); } };
            proceso.BeginOutputReadLine();
            Assert.True(Recibio("Servidor de aplicaciones escuchando en net.tcp://localhost:" + Puerto + "/IKNmItranWCF"));
        }

        /// <summary>
        /// Ends the process and starts a new one on the same port, which drops every session.
        /// </summary>
        public void Reiniciar()
        {
            Dispose();
            lock (lineas) { lineas.Clear(); }
            Iniciar();
        }

        /// <summary>
        /// Waits up to 20 seconds for the server to print the line.
        /// </summary>
        public bool Recibio(String linea)
        {
            for (var i = 0; i < 200; i++)
            {
                lock (lineas) { if (lineas.Contains(linea)) return true; }
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            proceso.Kill();
            proceso.WaitForExit();
        }
    }
}
