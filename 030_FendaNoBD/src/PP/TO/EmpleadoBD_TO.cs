/*
 * Reads employee and entity data from a database chosen at call time. Each method opens its own
 * context on the given connection string with the Motor's settings, runs one query and disposes
 * the context before returning.
 */
using FendaNo.Modelo.PE.PEParticular;
using System.Linq;
using FendaNo.BD.Contexto.TO;
using FendaNo.BD.Contexto;

namespace FendaNo.BD.PP.TO
{
    public class EmpleadoBD_TO : BaseBD
    {
        private readonly PPContexto_TO _contexto;
        public EmpleadoBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PPContexto_TO;
        }

        public Modelo.PE.PEParticular.Empleado_M SeleccionarModelo(decimal CodEmpleado, string cadenaConexion)
        {
            using (var contextoPPArticulacion = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // FirstOrDefault runs the query before the context is disposed, and returns null
                // when no employee matches the code.
                var modelo = contextoPPArticulacion.Empleado_M.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado);
                return modelo;
            }
        }

        public Modelo.PE.ValidacionEmpleado_MVPP SeleccionarEmpleadoValidacion(decimal CodEmpleado, string cadenaConexion)
        {
            using (var contextoPPArticulacion = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var modelo = contextoPPArticulacion.ValidacionEmpleado_MVPP.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado);
                return modelo;
            }
        }

        public System.Collections.Generic.List<Modelo.PE.Entidad_MH> SeleccionarEntidadLista(string cadenaConexion)
        {
            using (var contextoPPArticulacion = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // ToList loads every entity row while the context is still open, so the list stays
                // usable after disposal.
                var modelo = contextoPPArticulacion.Entidad_MH.ToList();
                return modelo;
            }
        }
    }
}
