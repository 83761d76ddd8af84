/*
 * Starts the built EP program under mono and polls its log file every half second. Polling stops
 * when an error line appears, when the program exits, or after 90 seconds. The test then checks
 * three things: the program printed its owner line to standard output, it was still running, and
 * the text it added to the log holds a SqlException entry.
 */
using System.Diagnostics;
using Xunit;

namespace EvbeLio.Tests.EP
{
    public class ArranqueEPTests
    {
        // The README's start command: mono EvbeLio.EP.exe. Main reads its App.config, builds the certificate, starts its
        // loop and, on the first poll of Proceso_TH, reports the missing SQL Server (127.0.0.1) in its own log.
        [Fact]
        public void El_EP_arranca_lee_su_config_y_registra_la_BD_ausente_en_su_log()
        {
            // Climbs parent folders from the test's base directory until one holds
            // build/EvbeLio.sln. Above the root, GetDirectoryName gives null and Path.Combine
            // throws.
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string carpeta = Path.Combine(raiz, "build", "EvbeLio.EP", "bin", "Debug", "net48");
            string log = Path.Combine(carpeta, "logs", "EvbeLio.EP.log");
            // Takes the log's current length so that only text added by this run is read back; the
            // length is 0 when no log exists yet.
            long inicioLog = File.Exists(log) ? new FileInfo(log).Length : 0;

            var inicio = new ProcessStartInfo("mono") { WorkingDirectory = carpeta, RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.ArgumentList.Add("EvbeLio.EP.exe");
            var salida = new System.Text.StringBuilder();
            using (var proceso = Process.Start(inicio)!)
            {
                proceso.OutputDataReceived += (s, e) => { lock (salida) salida.AppendLine(e.Data); };
                proceso.BeginOutputReadLine();
                // Standard error is read but has no handler, which only keeps that pipe drained.
                proceso.BeginErrorReadLine();
                string nuevo = "";
                var limite = DateTime.Now.AddSeconds(90);
                while (DateTime.Now < limite && !proceso.HasExited && !nuevo.Contains("ERROR EvbeLio"))
                {
                    Thread.Sleep(500);
                    if (File.Exists(log))
                        using (var lector = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            lector.Seek(inicioLog, SeekOrigin.Begin);
                            nuevo = new StreamReader(lector).ReadToEnd();
                        }
                }
                // Checked before Kill, so the assertion reflects whether the EP stayed up on its
                // own.
                bool seguiaVivo = !proceso.HasExited;
                if (seguiaVivo) proceso.Kill();
                // The lock is needed because the output handler appends from another thread.
                lock (salida) Assert.Contains("Propietario =", salida.ToString());
                Assert.True(seguiaVivo, "el EP termino antes de registrar el error");
                Assert.Contains("ERROR EvbeLio - System.Data.SqlClient.SqlException", nuevo);
            }
        }
    }
}
