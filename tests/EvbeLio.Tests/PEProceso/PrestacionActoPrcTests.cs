using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // The older act-and-response flow of severance claims (PrestacionActoPrc, RespuestaPrestacionPrc), as the PE screens
    // (PE/PrestacionActo, PE/RespuestaPrestacionUC), the EL act screen (GALBEDEX/PrestacionActo), the FM rebuild screen
    // (FM/Recrear) and EvbeLio.EP's automatic process (ActoDisponiblePrc, loaded by class name) call it. No SQL Server
    // listens on 127.0.0.1, so each runs to its first database call.
    public class PrestacionActoPrcTests
    {
        private static readonly Dictionary<string, Action<Motor>> Procesos = new Dictionary<string, Action<Motor>>
        {
            ["PrestacionActoPrc.CargarPrestacionActo"] = m => { using (var p = new PrestacionActoPrc(m)) p.CargarPrestacionActo(5m); },
            ["PrestacionActoPrc.CargarPrestacionActoEL"] = m => { using (var p = new PrestacionActoPrc(m)) p.CargarPrestacionActoEL(5m); },
            ["PrestacionActoPrc.CargarPrestacionPeticion"] = m => { using (var p = new PrestacionActoPrc(m)) p.CargarPrestacionPeticion(5m); },
            ["RespuestaPrestacionPrc.Seleccionar"] = m => { using (var p = new RespuestaPrestacionPrc(m)) p.Seleccionar(5m); },
            ["RecrearPrc.BuscarPrestacion"] = m => { using (var p = new EvbeLio.FM.Proceso.RecrearPrc(m)) p.BuscarPrestacion(5m); },
            ["ActoDisponiblePrc"] = m =>
            {
                // built the way ProcesoContinuoPrc builds it: by class name, with the Motor
                var tipo = typeof(PrestacionActoPrc).Assembly.GetType("EvbeLio.PE.Proceso.ActoDisponiblePrc", true);
                ((IProcesoContinuo)Activator.CreateInstance(tipo, m)).Ejecutar();
            },
        };

        // The screens' loads check the user's permission first (security settings), the rest read their tables first; the
        // program's own error handling words the missing server where it has one.
        [Theory]
        [InlineData("PrestacionActoPrc.CargarPrestacionActo", "Error en leerConfiguracionSeguridad")]
        [InlineData("RespuestaPrestacionPrc.Seleccionar", "Error en leerConfiguracionSeguridad")]
        [InlineData("PrestacionActoPrc.CargarPrestacionActoEL", null)]
        [InlineData("PrestacionActoPrc.CargarPrestacionPeticion", null)]
        [InlineData("RecrearPrc.BuscarPrestacion", null)]
        [InlineData("ActoDisponiblePrc", null)]
        public void El_trabajo_llega_a_la_BD(string trabajo, string mensaje)
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => Procesos[trabajo](SinServidor.NuevoMotor()));
            if (mensaje != null)
            {
                Assert.IsType<ApplicationException>(ex);
                Assert.StartsWith(mensaje, ex.Message);
                return;
            }
            bool sinServidor = false;
            for (Exception e = ex; e != null; e = e.InnerException)
                sinServidor |= e is System.Data.SqlClient.SqlException;
            Assert.True(sinServidor, ex.ToString());
        }

        [Fact]
        public void Los_documentos_del_acto_se_renombran_con_la_prestacion_y_la_hora()
        {
            using (var acto = new PrestacionActoPrc(SinServidor.NuevoMotor()))
            {
                Assert.Matches(@"^PRE-PE12-AA\d{14}\.pdf$", acto.ObtenerNuevoNombreArchivo("acta.final.pdf", 12m));
                Assert.Matches(@"^PRE-PE12-RE\d{14}\.PDF$", acto.ObtenerNuevoNombreArchivoRecurso("recurso.PDF", 12m));
                Assert.Matches(@"^PRE-PE12-OD\d{14}\.docx$", acto.ObtenerNuevoNombreOtroDocumento("otro.docx", 12m));
            }
        }
    }
}
