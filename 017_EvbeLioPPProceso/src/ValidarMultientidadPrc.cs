using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Wraps ValidarMultientidadBD for one Motor. Callers create one per connection, inside a using
    /// block, so the database object is released with it.
    /// </summary>
    public class ValidarMultientidadPrc : BasePrc
    {
        private ValidarMultientidadBD _validarMultientidadBD = null;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Objeto que lleva la cadena de conexion</param>
        public ValidarMultientidadPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _validarMultientidadBD = new ValidarMultientidadBD(this.Motor);
        }

        /// <summary>
        /// Libera los recursos no administrados utilizados por el servicio y opcionalmente libera los recursos administrados.
        /// </summary>
        /// <param name="disposing"><c>true</c> para liberar los recursos administrados y no administrados; <c>false</c> para liberar solo los recursos no administrados.</param>
        protected override void Dispose(bool disposing)
        {
            // The database object is disposed only on the managed path. The reference is cleared
            // either way, so any call after disposal fails.
            if (disposing)
            {
                _validarMultientidadBD.Dispose();
            }
            _validarMultientidadBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lista de entidades para revisión de conexiones
        /// </summary>
        /// <returns>Lista de entidades existentes y que tienen conexiones configuradas</returns>
        public List<Entidad_MH> CargarEntidades()
        {
            return _validarMultientidadBD.SeleccionarEntidades();
        }

        /// <summary>
        /// Selecciona un registro de conexiones por medio del código de la conexión
        /// </summary>
        /// <param name="codConexion">Código de la conexión a seleccionar</param>
        /// <returns>Filtra un elemento de la tabla</returns>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _validarMultientidadBD.SeleccionarConexion(codConexion);
        }

        /// <summary>
        /// Muestra la lista de conexiones que tienen activo el flag de consulta
        /// </summary>
        /// <returns>Lista de conexiones activas para consulta</returns>
        public List<Conexion_MH> CargarConexiones()
        {
            return _validarMultientidadBD.SeleccionarConexiones();
        }

        /// <summary>
        /// Busca la vinculación entre un funcionario y una entidad dentro del sistema de conexiones
        /// </summary>
        /// <param name="codEmpleado">Codigo del empelado</param>
        /// <returns>Retorna si se encontró una vinculación activa para un empleado determinado</returns>
        public EmpleadoEntidadActiva VinculacionActiva(decimal codEmpleado)
        {
            // ValidarContinuidadPrc treats a null return as no active appointment in this
            // connection and skips the entity.
            return _validarMultientidadBD.VinculacionActiva(codEmpleado);
        }

        /// <summary>
        /// Busca la última vinculación entre un funcionario y una entidad dentro del sistema de conexiones
        /// </summary>
        /// <param name="codEmpleado">Codigo del empelado</param>
        /// <returns>Retorna si se encontró una vinculación activa para un empleado determinado</returns>
        public EmpleadoEntidadActiva UltimaVinculacion(decimal codEmpleado)
        {
            // ValidarContinuidadPrc treats a null return as no appointment in this connection. A
            // non-null result is modified and returned by the caller.
            return _validarMultientidadBD.UltimaVinculacion(codEmpleado);
        }

        /// <summary>
        /// Selecciona un registro de entidades por medio del código de la entidad
        /// </summary>
        /// <param name="codEntidad">Código de la entidad a seleccionar</param>
        /// <returns>Retorna un registro de entidades por medio del código de la entidad</returns>
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _validarMultientidadBD.SeleccionarEntidad(codEntidad);
        }
    }
}
