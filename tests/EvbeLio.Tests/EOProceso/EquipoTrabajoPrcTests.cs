using EVROLIN.HG.Comun;
using Xunit;

namespace EvbeLio.Tests.EOProceso
{
    public class EquipoTrabajoPrcTests
    {
        [Theory]
        [InlineData(0, 7, "Campo 'CODEMPLEADO': Campo requerido.  ")]
        [InlineData(7, 0, "Campo 'CODEMPLEADOPADRE': Campo requerido.  ")]
        // an employee cannot be his own boss
        [InlineData(7, 7, "Campo 'CODEMPLEADOPADRE': Existe una relación con este empleado  ")]
        // a work-team link (EquipoTrabajoController) is checked for its two codes before any query
        public void Un_vinculo_de_equipo_sin_empleado_o_jefe_validos_se_rechaza(int empleado, int jefe, string mensaje)
        {
            var prc = new global::EvbeLio.EO.Proceso.EquipoTrabajoPrc(null, false);
            var modelo = new global::EvbeLio.EO.Modelo.EquipoTrabajo_MEO { CODEMPLEADO = empleado, CODEMPLEADOPADRE = jefe };
            var error = Assert.Throws<ExcepcionGeneral>(() => prc.Validar(modelo));
            Assert.Equal(mensaje, error.ObtenerMensajesTexto());
        }
    }
}
