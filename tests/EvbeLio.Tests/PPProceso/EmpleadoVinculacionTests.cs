using System.Net.Sockets;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// The employee, pensioner, teacher and certification processes of 017 that the EL sign-in, the PP screens and the
    /// PP API use. No SQL Server listens on 127.0.0.1, so each job runs up to its first database call and stops there.
    /// </summary>
    public class EmpleadoVinculacionTests
    {
        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return;
                if (e is System.Data.SqlClient.SqlException) return;
                if (e.Message.Contains("connection to SQL Server")) return;
            }
            Assert.Fail(ex.ToString());
        }

        [Fact]
        public void Ingreso_por_SSO_valida_al_empleado_contra_la_BD()
        {
            using (var prc = new EmpleadoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.ValidarEmpleadoSSO(10412m));
        }

        [Fact]
        public void Pensionado_se_lee_del_esquema_de_pensionados()
        {
            using (var prc = new PensionadoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.SeleccionarPensionado(5m));
        }

        [Fact]
        public void Consulta_de_pensionados_comprueba_el_permiso_en_la_BD()
        {
            // 055 PensionadoConsultaController.Filtro: the search first checks the user's permission (Motor.Seguridad).
            using (var prc = new PensionadoConsultaPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarFiltro(new EvbeLio.PP.Modelo.PensionadoConsultaFiltro { NumeroDocumento = "123" }));
        }

        [Fact]
        public void Accion_del_API_de_consulta_de_pensionados_lee_la_BD_de_la_entidad()
        {
            // 008 PensionController.PensionadoConsultaAccion -> 023 PensionService -> PensionadoConsultaPrc.PensionadoConsultaAccion.
            using (var prc = new PensionadoConsultaPrc(NuevoMotor()))
                LlegaALaBD(() => prc.PensionadoConsultaAccion(NuevoMotor(), new EvbeLio.PP.Modelo.PensionadoConsultaApiRequest_M
                { AccionApiTipo = EvbeLio.PP.Modelo.AccionApiTipo.CargarPensionActoLista, CodPrestacion = 7m }));
        }

        [Fact]
        public void Docente_de_la_vinculacion_se_lee_de_la_BD()
        {
            using (var prc = new DocentePrc(NuevoMotor()))
                LlegaALaBD(() => prc.SeleccionarDocente(5m));
        }

        [Fact]
        public void Filtro_de_docentes_por_columnas_lleva_el_regimen_de_cesantias_GALBEDEX()
        {
            // The user "humano" holds every right, so the command is built without reading the BD.
            Motor motor = NuevoMotor();
            motor.Certificado.Usuario = "humano";
            using (var prc = new DocentePrc(motor))
            using (var comando = prc.CargarFiltro("D.NumVinculacion", "D.NumVinculacion", "", "", "", null, "3"))
                Assert.Contains(" and D.CodRegimenCesantiasFG=", comando.CommandText);
        }

        [Fact]
        public void Certificaciones_del_documento_se_filtran_en_la_BD()
        {
            using (var prc = new ProcesoCertificacionPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarProcesoCertificacionFiltro(new FendaNo.Modelo.PP.TO.ProcesoCertificacionFiltroViewModel_TO { NumeroDocumento = "123" }));
        }

        [Theory]
        // The uploaded name keeps only the text after its last dot as extension.
        [InlineData("acta.final.pdf", "NUM-CN120-TD4.pdf")]
        [InlineData("acta", "NUM-CN120-TD4.acta")]
        public void El_documento_del_origen_de_vinculacion_se_renombra(string nombre, string esperado)
        {
            using (var prc = new DocentePrc(NuevoMotor()))
                Assert.Equal(esperado, prc.ObtenerNuevoNombreArchivo(nombre, 120m, 4m));
        }
    }
}
