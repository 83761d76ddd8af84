using System.Net.Sockets;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPBD
{
    /// <summary>
    /// EvbeLio.PP.BD (043): the employee record read behind the EL sign-in and the PP screens, the
    /// employment link, the labour-history inconsistencies and the staff-plant purge (ADO.NET jobs;
    /// the EF6 contexts cannot be built on .NET 10, whose Oracle provider lacks the EF6 connection
    /// factory). No SQL Server listens on 127.0.0.1: every job stops at its first database call.
    /// </summary>
    public class PPBDTests
    {
        private static bool ConexionRechazada(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return true;
                if (e is System.Data.SqlClient.SqlException) return true;
                // The permission check wraps the failed connection in its own message.
                if (e.Message.Contains("connection to SQL Server")) return true;
            }
            return false;
        }

        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        [Fact]
        public void Lectura_del_empleado_llega_a_la_BD()
        {
            using (var bd = new EmpleadoBD(NuevoMotor()))
                LlegaALaBD(() => bd.Seleccionar(10412m));
        }

        [Fact]
        public void Lectura_de_la_vinculacion_llega_a_la_BD()
        {
            using (var bd = new VinculacionBD(NuevoMotor()))
                LlegaALaBD(() => bd.Seleccionar(7m));
        }

        [Fact]
        public void Filtro_de_inconsistencias_de_historia_laboral_llega_a_la_BD()
        {
            using (var bd = new InconsistenciaHistLabBD(NuevoMotor()))
                LlegaALaBD(() => bd.CargarFiltro("P1", "10412", "", "%", "(todo)", ""));
        }

        [Fact]
        public void Proceso_de_depuracion_de_planta_llega_a_la_BD()
        {
            using (var bd = new DepuracionPlantaProcesoBD(NuevoMotor()))
                LlegaALaBD(() => bd.Seleccionar("P1"));
        }

        [Fact]
        public void Actualizar_proceso_de_depuracion_tras_su_cronograma_llega_a_la_BD()
        {
            // The schedule update used to replace the prepared process update with its own
            // command, so the later process update found none of its parameters.
            using (var bd = new DepuracionPlantaBD(NuevoMotor()))
            {
                DateTime dia = new DateTime(2024, 3, 1);
                LlegaALaBD(() => bd.ActualizarCronograma("P1", dia, dia, dia, dia));
                LlegaALaBD(() => bd.ActualizarProceso("P1", "Depuracion 2024", dia, "1", "1",
                    new DepuracionPlantaBD.CampoCl[0], "", "N", "", ""));
            }
        }

        [Fact]
        public void Tras_validar_el_cargo_la_dependencia_del_rector_sigue_llegando_a_la_BD()
        {
            // The role check must not leave the instance's shared connection disposed.
            using (var bd = new ProgramacionHorasBD(NuevoMotor()))
            {
                LlegaALaBD(() => bd.ValidarCargoProgramacion("10412", "1"));
                LlegaALaBD(() => bd.ObtenerCodDependenciaRector(10412m));
            }
        }

        [Fact]
        public void Tras_validar_el_cargo_y_el_jefe_la_validacion_del_empleado_sigue_llegando_a_la_BD()
        {
            using (var bd = new ReporteNovedadBD(NuevoMotor()))
            {
                LlegaALaBD(() => bd.ValidarCargoReporteNovedad("10412", "1"));
                LlegaALaBD(() => bd.ConsultaEsJefeEqupoTrabajo("10412"));
                LlegaALaBD(() => bd.ValidaEmpleado(10412m, "01", 7m));
            }
        }

        [Fact]
        public void Descargar_un_archivo_por_su_codigo_pide_el_permiso_antes_de_escribir_en_disco()
        {
            // A user who is not the super user: the DATODIGITAL "S" check comes first and reaches the
            // database, so nothing is written in the folder.
            string carpeta = Path.Combine(Path.GetTempPath(), "datodigital-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(carpeta);
            try
            {
                Motor motor = NuevoMotor();
                motor.Certificado.Usuario = "analista";
                using (var bd = new DatoDigitalEmpleadoBD(motor))
                    LlegaALaBD(() => bd.DescargarArchivoEmpleado(15L, carpeta));
                Assert.Empty(Directory.GetFiles(carpeta));
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }
    }
}
