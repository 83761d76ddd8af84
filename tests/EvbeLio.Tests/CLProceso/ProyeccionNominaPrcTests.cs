/*
 * Checks that ValidacionesProyeccionProcesoNomina rejects a projection request with one field
 * blanked or zeroed, each case with its own ApplicationException message. Valido builds the
 * baseline request, Incompletos supplies one change per case, and the theory applies that change
 * before it validates.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // ProyeccionNominaPrc runs the payroll projection (ProyeccionNomina screens). Before it reads the
    // stored process, ValidacionesProyeccionProcesoNomina turns down an incomplete request.
    public class ProyeccionNominaPrcTests
    {
        /// <summary>
        /// Baseline request; because each case changes a single field of it, only that field can
        /// cause the expected message.
        /// </summary>
        private static ProyeccionNominaProceso Valido() => new ProyeccionNominaProceso
        {
            CODPROYECCIONPROCESO = "P1", TIPO = "Prima", PERIODOS = 1, SELECCION = "Cargo", CODPROYECCIONTIPO = 1
        };

        /// <summary>
        /// Each entry pairs a change with the exact message expected; types 2 and 3 each need their
        /// own field, and a zero NUMAMPLIACION or PORCENTAJE fails.
        /// </summary>
        public static TheoryData<Action<ProyeccionNominaProceso>, string> Incompletos => new TheoryData<Action<ProyeccionNominaProceso>, string>
        {
            { m => m.CODPROYECCIONPROCESO = null, "El codigo de proceso de proyeccion no es valido." },
            { m => m.TIPO = null, "El tipo de proyeccion no es valido" },
            { m => m.PERIODOS = 0, "El numero de periodos seleccionados no son validos." },
            { m => m.SELECCION = null, "El proceso de proyeccion seleccionado no es valido." },
            { m => { m.CODPROYECCIONTIPO = 2; m.NUMAMPLIACION = 0; }, "El numero de ampliacion de planta seleccionado no es valido." },  // plant extension
            { m => { m.CODPROYECCIONTIPO = 3; m.PORCENTAJE = 0; }, "El porcentaje seleccionado no es valido." },                        // salary increase
        };

        [Theory]
        [MemberData(nameof(Incompletos))]
        public void ValidacionesProyeccionProcesoNomina_rechaza_la_solicitud_incompleta(Action<ProyeccionNominaProceso> cambio, string mensaje)
        {
            var modelo = Valido();
            cambio(modelo);
            // A null Motor is enough here, since the validation throws before the process reads
            // any stored data.
            using (var prc = new ProyeccionNominaPrc((Motor)null))
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(() => prc.ValidacionesProyeccionProcesoNomina(modelo)).Message);
        }
    }
}
