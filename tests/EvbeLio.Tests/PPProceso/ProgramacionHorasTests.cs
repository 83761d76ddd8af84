/*
 * Every test builds a process on a fresh engine from NuevoMotor and expects one of two outcomes.
 * The first is an ApplicationException with an exact message, which means the input was rejected
 * before any read. The second goes through LlegaALaBD and shows the job got as far as its first
 * database call. Most tests dispose the process through a using block. The theories put each input
 * case in its own data row.
 */
using System.Net.Sockets;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// Working-hours scheduling of 017 (EL area Gestion, PP screen AutorizacionProgramacion, EP continuous
    /// process ValidarProgramacionHorasPrc): the checks that run before any read, and each job up to its first
    /// database call (no SQL Server listens on 127.0.0.1).
    /// </summary>
    public class ProgramacionHorasTests
    {
        /// <summary>
        /// The test passes only when the thrown exception, or one it wraps, shows a refused TCP
        /// connection, a SqlException or a message about connecting to SQL Server. Any other
        /// exception, such as a validation error raised before the read, fails the test and reports
        /// the whole exception text.
        /// </summary>
        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            // The database error can arrive wrapped by the process layer, so the InnerException
            // chain is walked until it ends in null.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return;
                if (e is System.Data.SqlClient.SqlException) return;
                if (e.Message.Contains("connection to SQL Server")) return;
            }
            Assert.Fail(ex.ToString());
        }

        [Fact]
        public void Detalle_de_programacion_se_filtra_en_la_BD()
        {
            using (var prc = new ProgramacionHorasDetPrc(NuevoMotor()))
                LlegaALaBD(() => prc.Filtrar(new ProgramacionHorasDet_MPP { CODPROGRAMACION = 3m }));
        }

        [Fact]
        public void Rango_valido_se_valida_contra_lo_programado_en_la_BD()
        {
            // A same-day range from 18 to 20 passes every check in the theory below, so the call
            // goes on to read what is already scheduled.
            var filtro = new ProgramacionHorasDetFiltro { NUMVINCULACION = 7m, FECHAINICAL = new DateTime(2026, 3, 2), FECHAFINCAL = new DateTime(2026, 3, 2), HORAINI = 18, HORAFIN = 20 };
            using (var prc = new ProgramacionHorasDetPrc(NuevoMotor()))
                LlegaALaBD(() => prc.ValidacionHoras(filtro));
        }

        /// <summary>
        /// Each row breaks one rule. In row 1 the start date is MinValue, in row 2 the end date is
        /// MinValue, and in row 3 both dates are equal but the hours run from 20 back to 18.
        /// </summary>
        [Theory]
        [InlineData(1, 2, 18, 20, "Fecha y hora de inicio no validos.")]
        [InlineData(2, 1, 18, 20, "Fecha y hora de fin no validos.")]
        [InlineData(2, 2, 20, 18, "La fecha y hora final deben ser mayores a la fecha y hora inicial.")]
        public void Rango_invalido_se_rechaza_sin_leer(int conInicio, int conFin, int horaIni, int horaFin, string mensaje)
        {
            // 1 = fecha sin dar (MinValue), 2 = 2 de marzo de 2026
            var filtro = new ProgramacionHorasDetFiltro
            {
                FECHAINICAL = conInicio == 1 ? DateTime.MinValue : new DateTime(2026, 3, 2),
                FECHAFINCAL = conFin == 1 ? DateTime.MinValue : new DateTime(2026, 3, 2),
                HORAINI = horaIni,
                HORAFIN = horaFin
            };
            using (var prc = new ProgramacionHorasDetPrc(NuevoMotor()))
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(() => prc.ValidacionHoras(filtro)).Message);
        }

        /// <summary>
        /// The rows show that entries are matched exactly as written. In "1, 2" the item is " 2",
        /// which does not match "2", and an empty cargo type matches nothing.
        /// </summary>
        [Theory]
        [InlineData("1,2", "2", true)]
        [InlineData("1, 2", "2", false)]
        [InlineData("3", "3", true)]
        [InlineData("3", "", false)]
        public void Tipo_de_cargo_se_busca_en_la_lista_configurada(string lista, string cargoTipo, bool esperado)
        {
            using (var prc = new ProgramacionHorasDetPrc(NuevoMotor()))
                Assert.Equal(esperado, prc.ValidarCargoTipo(lista, cargoTipo));
        }

        /// <summary>
        /// Each row keeps a 2-hour range, 18 to 20, except where the hour is zeroed. Row 3 assigns
        /// only 1 hour to that range. Row 4 has 7 hours already accepted, and 7 plus the 2 new
        /// hours exceeds the 8 assigned.
        /// </summary>
        [Theory]
        [InlineData(0, 10, 18, 20, 8, 0, "La fecha inicial es obligatoria")]
        [InlineData(10, 10, 0, 20, 8, 0, "La hora inicial es obligatoria")]
        [InlineData(10, 10, 18, 20, 1, 0, "Las horas parciales registradas no deben ser mayores al total de horas asignadas")]
        [InlineData(10, 10, 18, 20, 8, 7, "Las horas parciales a registrar supera el total asignado")]
        public void Ejecucion_parcial_invalida_se_rechaza_sin_leer(int diaIni, int diaFin, int horaIni, int horaFin, int horasAsignadas, int horasAceptadas, string mensaje)
        {
            // When diaIni is 0 the start is null, and HORAINI still carries the hour so that only
            // the date check fails.
            var filtro = new ProgramacionHorasDetFiltro
            {
                FECHAHORAINI = diaIni == 0 ? (DateTime?)null : new DateTime(2026, 3, diaIni, horaIni, 0, 0),
                FECHAHORAFIN = new DateTime(2026, 3, diaFin, horaFin, 0, 0),
                HORAINI = horaIni,
                HORAFIN = horaFin,
                HORAS = horasAsignadas,
                HORASACEPTADAS = horasAceptadas
            };
            using (var prc = new ProgramacionHorasPrc(NuevoMotor()))
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(() => prc.EjecutarParcial(filtro)).Message);
        }

        [Fact]
        public void Ejecucion_parcial_valida_busca_cruces_en_la_BD()
        {
            // Here 4 assigned hours cover the 2-hour range with nothing yet accepted, so the
            // checks pass and the search for overlapping schedules reaches the database.
            var filtro = new ProgramacionHorasDetFiltro
            {
                CODPROGRAMACION = 3m, CODPROGRAMACIONDET = 1m, NUMVINCULACION = 7m,
                FECHAHORAINI = new DateTime(2026, 3, 10, 18, 0, 0), FECHAHORAFIN = new DateTime(2026, 3, 10, 20, 0, 0),
                HORAINI = 18, HORAFIN = 20, HORAS = 4
            };
            using (var prc = new ProgramacionHorasPrc(NuevoMotor()))
                LlegaALaBD(() => prc.EjecutarParcial(filtro));
        }

        [Fact]
        public void Jornada_sin_descripcion_se_rechaza_antes_de_cerrar_la_vigente()
        {
            // PP JornadaLaboral/Crear: the schedule in force is read and closed only after the new one is valid.
            var modelo = new JornadaLaboral_MPP { JORNADALABORAL = "", HORAS = 8m, FECHAINI = new DateTime(2026, 3, 10) };
            using (var prc = new JornadaLaboralPrc(NuevoMotor()))
                Assert.Equal("La descripcion de la jornada laboral es obligatoria.", Assert.Throws<ApplicationException>(() => prc.Insertar(modelo)).Message);
        }

        [Fact]
        public void Rechazo_automatico_del_EP_lee_su_configuracion_en_la_BD()
        {
            // The continuous process is built and run in a single expression.
            LlegaALaBD(() => new ValidarProgramacionHorasPrc(NuevoMotor()).Ejecutar());
        }

        [Fact]
        public void Alerta_de_reporte_se_lee_de_la_BD()
        {
            // The alert is looked up by the key "REPORTEPROGRAMACION", and that read is the first
            // database call.
            using (var prc = new AlertaPrc(NuevoMotor()))
                LlegaALaBD(() => prc.SeleccionarAlertaTL("REPORTEPROGRAMACION"));
        }
    }
}
