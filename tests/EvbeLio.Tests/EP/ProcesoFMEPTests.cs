/*
 * Writes a small C# program to a temp folder, compiles it with mcs against the EP's EvbeLio.dll
 * and Newtonsoft.Json.dll, and runs it under mono with the EP's build folder as its argument. The
 * program restarts itself in a new AppDomain whose base directory and config file are the EP's. It
 * then deserializes one PFM and one AFM JSON request and gets each class from
 * GestionarInstanciaPrc. For each, it prints the class's type name, then the type of the exception
 * its run ends with. Ejecutar runs both tools and fails the test on a hang or a nonzero exit code.
 */
using System.Diagnostics;
using Xunit;

namespace EvbeLio.Tests.EP
{
    public class ProcesoFMEPTests
    {
        // What the EP does for a 'PFM' (Proceso_TH) and an 'AFM' (Peticion_TH) record, run under mono with the EP's
        // output folder as base directory and its config: the JSON gives the class, 010's GestionarInstanciaPrc loads it
        // from EvbeLio.FM.Proceso.dll beside the program, and the job runs up to the missing SQL Server (127.0.0.1).
        private const string Corredor = @"
using System;
using System.IO;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Newtonsoft.Json;

public static class CorredorFM
{
    public static int Main(string[] a)
    {
        if (a.Length == 1)
        {
            var ajuste = new AppDomainSetup { ApplicationBase = a[0], ConfigurationFile = Path.Combine(a[0], ""EvbeLio.EP.exe.config"") };
            return AppDomain.CreateDomain(""EP"", null, ajuste).ExecuteAssembly(typeof(CorredorFM).Assembly.Location, new[] { a[0], ""EP"" });
        }
        return EnElEP();
    }

    private static int EnElEP()
    {
        var motor = new Motor(new Certificado(""humano"", """", ""Data Source=127.0.0.1,1433;Connect Timeout=3"", EnumProveedorBD.SqlClient, EnumTipoBD.SqlServer, ""humano"", ""localhost"", ""N"", ""127.0.0.1"", ""127.0.0.1""));
        var gestor = new GestionarInstanciaPrc();
        var procesoFM = JsonConvert.DeserializeObject<ProcesoFM>(""{'Clase':'AsignacionPagoPrestacionPrc','Parametros':[{'Posicion':0,'Tipo':'C','Valor':'202403AB1'}]}"");
        IProcesoFM proceso = gestor.ObtenerInstanciaProceso(procesoFM.Clase, motor);
        Console.WriteLine(""PFM "" + proceso.GetType().FullName);
        try { proceso.Inicializar(7, procesoFM.Parametros); proceso.Ejecutar(); }
        catch (Exception ex) { Console.WriteLine(""PFM "" + ex.GetType().FullName); }
        var peticionFM = JsonConvert.DeserializeObject<PeticionFM>(""{'Clase':'ConsultaArchivoPrc','Parametros':[{'Posicion':0,'Tipo':'N','Valor':'1'}]}"");
        IArchivoFM archivo = gestor.ObtenerInstanciaArchivo(peticionFM.Clase, motor);
        Console.WriteLine(""AFM "" + archivo.GetType().FullName);
        try { archivo.Inicializar(8, peticionFM.Parametros, peticionFM.CterEspeciales, peticionFM.ArchivoBase); archivo.Ejecutar(); }
        catch (Exception ex) { Console.WriteLine(""AFM "" + ex.GetType().FullName); }
        return 0;
    }
}";

        /// <summary>
        /// Runs a program in the given folder and returns its standard output. It fails the test if
        /// the program does not end in time or exits with a code other than 0.
        /// </summary>
        private static string Ejecutar(string programa, string argumentos, string carpeta)
        {
            var inicio = new ProcessStartInfo(programa, argumentos) { WorkingDirectory = carpeta, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var proceso = Process.Start(inicio)!)
            {
                // Standard error is collected by a task while standard output is read to its end,
                // so neither pipe can fill up and stall the child. The error text is used only in
                // the failure message.
                var error = proceso.StandardError.ReadToEndAsync();
                string salida = proceso.StandardOutput.ReadToEnd();
                // Waits up to 120000 ms, that is two minutes.
                Assert.True(proceso.WaitForExit(120000), programa + " no termino");
                Assert.True(proceso.ExitCode == 0, salida + error.Result);
                return salida;
            }
        }

        [Fact]
        public void PFM_y_AFM_crean_su_clase_FM_en_la_carpeta_del_EP_y_llegan_a_la_BD_ausente()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string carpetaEP = Path.Combine(raiz, "build", "EvbeLio.EP", "bin", "Debug", "net48");
            // Each run gets its own new temp folder, and the finally block deletes it with all its
            // contents even when an assertion fails.
            string temporal = Directory.CreateTempSubdirectory("ProcesoFMEP").FullName;
            try
            {
                File.WriteAllText(Path.Combine(temporal, "CorredorFM.cs"), Corredor);
                // The -r paths are quoted so an EP folder path with spaces stays one argument.
                Ejecutar("mcs", "-nologo -r:System.Configuration \"-r:" + Path.Combine(carpetaEP, "EvbeLio.dll") + "\" \"-r:" +
                    Path.Combine(carpetaEP, "Newtonsoft.Json.dll") + "\" -out:CorredorFM.exe CorredorFM.cs", temporal);

                // With its single argument, the program takes its one-argument branch and starts
                // the second AppDomain. The inner call passes two arguments, so that call runs
                // EnElEP.
                string salida = Ejecutar("mono", "CorredorFM.exe \"" + carpetaEP + "\"", temporal);

                // Each job needs both of its lines: the type line shows the class was found, and
                // the SqlException line shows the run then stopped at the database and not
                // somewhere else.
                Assert.Contains("PFM EvbeLio.FM.Proceso.AsignacionPagoPrestacionPrc", salida);
                Assert.Contains("PFM System.Data.SqlClient.SqlException", salida);
                Assert.Contains("AFM EvbeLio.FM.Proceso.ConsultaArchivoPrc", salida);
                Assert.Contains("AFM System.Data.SqlClient.SqlException", salida);
            }
            finally { Directory.Delete(temporal, true); }
        }
    }
}
