using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;


namespace EvbeLio.CL.Proceso
{   
    /// <summary>
    /// ValidarMultientidadPrc: proceso de negocio para validación multientidad
    /// </summary>
    public class ValidarMultientidadPrc : BasePrc
    {
        #region declaraciones
        /// <summary>
        /// Objeto que acceden a la base de datos
        /// </summary>
        private ValidarMultientidadBD _validarMultientidadBD; 

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ValidarMultientidadPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // The access object is built on Motor, the member inherited from BasePrc, not on the
            // MotorBD argument, so it works on whatever motor the base class holds.
            _validarMultientidadBD = new ValidarMultientidadBD(Motor);
        } // Fin ValidarMultientidadPrc

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Se verifica si se debe ejecutar disposing
            if (disposing)
            {
                //Se liberan recursos bd
                _validarMultientidadBD.Dispose();
            } //Fin Disposing
            //Se liberan recursos bd
            _validarMultientidadBD = null;
            //Se ejecuta lógica en el padre
            base.Dispose(disposing);
        } //Fin Dispose

        #region métodos Públicos

        /// <summary>
        /// CargarEntidades
        /// Seleccionar la lista de entidades en los diferentes proyectos.
        /// </summary>
        /// <returns>List<Entidad_MH></returns>
        public List<Entidad_MH> CargarEntidades()
        {
            //Retorna la lista.
            return _validarMultientidadBD.SeleccionarEntidades();
        } // Fin CargarEntidades

        /// <summary>
        /// SeleccionarConexion
        /// Seleccionar el objeto de conexión por el CodConexion 
        /// </summary>
        /// <param name="codConexion">CodConexion Entidad_MH</param>
        /// <returns>Conexion_MH</returns>
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            //Retorna la conexión
            return _validarMultientidadBD.SeleccionarConexion(codConexion);
        } // Fin SeleccionarConexion

        /// <summary>
        /// CargarConexiones
        /// Seleccionar la lista de conexiones.
        /// </summary>
        /// <returns>List<Conexion_MH></returns>
        public List<Conexion_MH> CargarConexiones()
        {
            //Retorna la lista
            return _validarMultientidadBD.SeleccionarConexiones();
        } // Fin CargarConexiones

        /// <summary>
        /// VinculacionActiva
        /// Verifica si el precontratado esta activo y retorna su vinculacion
        /// </summary>
        /// <param name="codEmpleado">codEmpleado</param>
        /// <returns>EmpleadoEntidadActiva</returns>
        public EmpleadoEntidadActiva VinculacionActiva(decimal codEmpleado)
        {
            //Retorna la vinculación
            return _validarMultientidadBD.VinculacionActiva(codEmpleado);
        } // Fin VinculacionActiva
         
        /// <summary>
        /// UltimaVinculacion
        /// Seleccionar la ultima vinculacion del pre contratado por el codEmpledo
        /// </summary>
        /// <param name="codEmpleado">codEmpleado EmpleadoEntidadActiva</param>
        /// <returns>EmpleadoEntidadActiva</returns>
        public EmpleadoEntidadActiva UltimaVinculacion(decimal codEmpleado)
        {
            //Retorna la vinculación
            return _validarMultientidadBD.UltimaVinculacion(codEmpleado);
        } // Fin UltimaVinculacion

        /// <summary>
        /// ListaUltimaVinculacion
        /// Seleccionar la ultima vinculacion de la lista de empleados pasados por parametros
        /// </summary>
        /// <param name="resquest">RequestListaVinculaciones</param>
        /// <param name="motor">Motor</param>
        /// <returns>List<EmpleadoEntidadActiva></returns>
        public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(RequestListaVinculaciones resquest, Motor motor = null)
        {
            //Instanciamos el BD
            InteresesCesantiasBD interesesCesantiasBD = new InteresesCesantiasBD(Motor); 
            //Retorna la lista
            return interesesCesantiasBD.ListaUltimaVinculacion(resquest.ListaCodEmpleado, resquest.CodEntidad, resquest.Entidad);
        } // Fin ListaUltimaVinculacion

        /// <summary>
        /// SeleccionarEntidad
        /// Seleccionar la entidad por el ID.
        /// </summary>
        /// <param name="codEntidad">codEntidad</param>
        /// <returns>Entidad_MH</returns>
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            //Retorna la entidad.
            return _validarMultientidadBD.SeleccionarEntidad(codEntidad);
        } // Fin SeleccionarEntidad

        /// <summary>
        /// ObtenerPagoCensatiaEmpelados
        /// Seleccionar los registros de pago de cesantias de los empleados
        /// </summary>
        /// <param name="resquest">ListaCodEmpleado</param>
        /// <param name="motor">Motor</param>
        /// <returns>List<PagoCesantia_MCL></returns>
        public List<PagoCesantia_MCL> ObtenerPagoCensatiaEmpelados(RequestPagoCesantias resquest, Motor motor = null)
        {
            //Instanciamos el BD
            InteresesCesantiasBD interesesCesantiasBD = new InteresesCesantiasBD(Motor);
            //Retorna la lista
            return interesesCesantiasBD.ObtenerPagoCensatiaEmpelados(resquest.ListaCodEmpleado);
        } // Fin ObtenerPagoCensatiaEmpelados

        /// <summary>
        /// ObtenerValoresCensatiasEmpelados
        /// Seleccionar los registros de valores de las cesantias de los empleados
        /// </summary>
        /// <param name="resquest">ListaCodEmpleado</param>
        /// <param name="motor">Motor</param>
        /// <returns>List<ValoresCesantias_MPE></returns>
        public List<ValoresCesantias_MPE> ObtenerValoresCensatiasEmpelados(RequestPagoCesantias resquest, Motor motor = null)
        {
            //Instanciamos el BD
            InteresesCesantiasBD interesesCesantiasBD = new InteresesCesantiasBD(Motor);
            //Retorna la lista
            return interesesCesantiasBD.ObtenerValoresCensatiasEmpelados(resquest.ListaCodEmpleado);
        } // Fin ObtenerValoresCensatiasEmpelados
        #endregion
    } // Fin ValidarMultientidadPrc
} // Fin namespace
