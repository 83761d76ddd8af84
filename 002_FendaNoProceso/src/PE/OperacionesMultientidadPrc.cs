/*
 * Thin process-layer wrapper over OperacionesMultientidadBD for entity and connection lookups.
 * Each method passes its arguments straight through and returns the data layer's result unchanged.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.BD.PE;
using System.Collections.Generic;
using FendaNo.Proceso.Particular;

namespace FendaNo.Proceso.PE
{
    internal class OperacionesMultientidadPrc : BasePrc
    {
        private readonly OperacionesMultientidadBD _operacionesMultientidadBD;

        public OperacionesMultientidadPrc(Motor motor) : base(motor)
        {
            _operacionesMultientidadBD = new OperacionesMultientidadBD(motor);

        }

        /// <summary>
        /// NombramientoPrc calls this with the search filter's CodEntidad, which may be null.
        /// </summary>
        public List<Entidad_MH> CargarEntidades(decimal? codEntidad)
        {
            return _operacionesMultientidadBD.SeleccionarEntidades(codEntidad);
        }

        public List<Entidad_MH> ObtenerEntidades()
        {
            return _operacionesMultientidadBD.SeleccionarEntidades();
        }

        /// <summary>
        /// Looks up one connection by its string code, unlike the entity lookups, which use decimal
        /// codes.
        /// </summary>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _operacionesMultientidadBD.SeleccionarConexion(codConexion);
        }

        public List<Conexion_MH> CargarConexiones()
        {
            return _operacionesMultientidadBD.SeleccionarConexiones();
        }
    }
}
