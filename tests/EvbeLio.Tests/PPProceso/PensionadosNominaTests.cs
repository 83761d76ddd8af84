/*
 * Checks pensioner payroll and appointment processes in two ways. Database-bound jobs go through
 * LlegaALaBD, which accepts only a connection failure found in the exception chain. The
 * ValidarFormulario checks of NombramientosPrc and PermutaPrc are compared by their exact
 * ApplicationException message. In each validation row exactly one field is invalid.
 */
using System.Net.Sockets;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// Pensioner payroll and appointment processes of 017 that the PP screens (055) use: bank accounts, increases
    /// (acrecimientos), suspension/activation, appointment act change and job swap. No SQL Server listens on 127.0.0.1,
    /// so each job runs up to its first database call; the form checks that come before it are tested on their own.
    /// </summary>
    public class PensionadosNominaTests
    {
        /// <summary>
        /// A refused socket, a SqlException, or a message about the connection to SQL Server at any
        /// depth of the InnerException chain counts as reaching the database. Any other failure is
        /// reported through its full ToString.
        /// </summary>
        private static void LlegaALaBD(Action trabajo)
        {
            // ThrowsAny also accepts derived types, so any wrapping the process layer adds around
            // the failure does not matter.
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
        public void Cuentas_bancarias_se_filtran_en_la_BD()
        {
            using (var prc = new CuentaBancariaPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarFiltro(new CuentaBancariaFiltro_M { NumeroDocumento = "123" }));
        }

        [Fact]
        public void Acrecimientos_comprueban_el_permiso_en_la_BD()
        {
            using (var prc = new PensionadoAcrecimientoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarFiltro(new FiltroAcrecimientoViewModel { NumDocumentoCausante = "123" }));
        }

        [Fact]
        public void Suspension_o_activacion_carga_la_vinculacion_de_la_BD()
        {
            using (var prc = new PensionadoActivacionSuspensionPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarParaEditar(5m));
        }

        [Fact]
        public void Cambio_de_acto_del_nombramiento_lee_las_vinculaciones_de_la_BD()
        {
            // Only the previous act's type and number are set on the model.
            using (var prc = new NombramientosPrc(NuevoMotor()))
                LlegaALaBD(() => prc.ObtenerVinculaciones(new ActualizarNombramiento_E { CODACTOADMINTIPOANTERIOR = 3m, CODACTOADMINNUMEROANTERIOR = "12" }));
        }

        [Theory]
        // 055 CertificacionController / 023 CertificacionService: the labour and salary history reviews read their record first.
        [InlineData("Laboral")]
        [InlineData("Salarial")]
        public void La_gestion_de_la_historia_consolidada_lee_el_registro_de_la_BD(string historia)
        {
            // The row value chooses the process, and each branch disposes its own instance.
            if (historia == "Laboral")
                using (var prc = new HistoriaLabConsolidadaPrc(NuevoMotor()))
                    LlegaALaBD(() => prc.GestionarHistoriaLabSolicitud(9m, 1m));
            else
                using (var prc = new HistoriaSalConsolidadaPrc(NuevoMotor()))
                    LlegaALaBD(() => prc.GestionarHistoriaSalSolicitud(9m, 1m));
        }

        [Theory]
        // 055 GestionNovedades/ActualizarActo: the current act number and date and the new act type, number and date are required.
        [InlineData("", 1, 2, "20", 1, "El Acto Administrativo Numero Actual NO es valido")]
        [InlineData("10", 0, 2, "20", 1, "La Fecha Acto Administrativo Actual NO es valida")]
        [InlineData("10", 1, 0, "20", 1, "El Nuevo Acto Administrativo Seleccionado NO es valido")]
        [InlineData("10", 1, 2, " ", 1, "El Nuevo Acto Administrativo Numero NO es valido")]
        [InlineData("10", 1, 2, "20", 0, "La Nueva Fecha Acto Administrativo NO es valida")]
        public void El_cambio_de_acto_exige_los_dos_actos_completos(string numeroAnterior, int conFechaAnterior, decimal tipoNuevo, string numeroNuevo, int conFechaNueva, string mensaje)
        {
            // A flag of 1 gives a fixed date, while 0 leaves default(DateTime), which the
            // validation rejects. For example, the row "10", 0, 2, "20", 1 leaves only the current
            // act date empty and expects "La Fecha Acto Administrativo Actual NO es valida". The "
            // " row shows that a whitespace-only new number is rejected, and a new type of 0 is
            // rejected too.
            var modelo = new ActualizarNombramiento_E
            {
                CODACTOADMINNUMEROANTERIOR = numeroAnterior,
                FECHAACTOADMINANTERIOR = conFechaAnterior == 1 ? new DateTime(2024, 3, 1) : default(DateTime),
                CODACTOADMINTIPONUEVO = tipoNuevo,
                CODACTOADMINNUMERONUEVO = numeroNuevo,
                FECHAACTOADMINNUEVO = conFechaNueva == 1 ? new DateTime(2025, 3, 1) : default(DateTime)
            };
            // Each row breaks only one field, so these rows do not fix the order in which the
            // checks run.
            using (var prc = new NombramientosPrc(NuevoMotor()))
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(() => prc.ValidarFormulario(modelo)).Message);
        }

        [Theory]
        // Both people must hold their posts "en propiedad" (level 1) and have no encargo before any database check.
        [InlineData(2, 1, null, "No es posible realizar la premuta, el CODEMPLEADO 11 no se encuentra en propiedad.")]
        [InlineData(1, 2, null, "No es posible realizar la premuta, el CODEMPLEADO 22 no se encuentra en propiedad.")]
        [InlineData(1, 1, "E-5", "No es posible realizar la premuta, el CODEMPLEADO 11 se encuentra en encargo.")]
        public void La_permuta_exige_cargos_en_propiedad_sin_encargo(decimal nivelNombrado, decimal nivelTercero, string encargo, string mensaje)
        {
            // The appointee is 11 and the third party is 22. In the third row both are at level 1,
            // yet NOM_ENCARGO "E-5" still gives the encargo message naming 11. The expected texts
            // spell "premuta" exactly as the code returns it.
            var modelo = new Permuta_E
            {
                NOM_CODEMPLEADO = "11",
                TER_CODEMPLEADO = "22",
                NOM_CODNIVELCONTRATACION = nivelNombrado,
                TER_CODNIVELCONTRATACION = nivelTercero,
                NOM_ENCARGO = encargo
            };
            // The expected result is the validation message itself, so an exception from reaching
            // the connection would fail this assertion.
            using (var prc = new PermutaPrc(NuevoMotor()))
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(() => prc.ValidarFormulario(modelo)).Message);
        }
    }
}
