using Newtonsoft.Json;
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EvbeLio.FM.Modelo;
using System.Configuration;
using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;

using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Valida continuidad con cesantias para traer información desde otras 
    /// bases de datos diferentes a la conectada
    /// </summary>
    public class ValidarContinuidadPrc : BasePrc
    {
        private ValidarMultientidadBD _validarMultientidadBD = null;
        private ValidarContinuidadBD _validarContinuidadBD = null;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Objeto que lleva la cadena de conexion</param>
        public ValidarContinuidadPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _validarMultientidadBD = new ValidarMultientidadBD(this.Motor);
            _validarContinuidadBD = new ValidarContinuidadBD(this.Motor);
        }

        /// <summary>
        /// Libera los recursos no administrados utilizados por el servicio y opcionalmente libera los recursos administrados.
        /// </summary>
        /// <param name="disposing"><c>true</c> para liberar los recursos administrados y no administrados; <c>false</c> para liberar solo los recursos no administrados.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _validarMultientidadBD.Dispose();
            }
            // The reference is cleared even when disposing is false, so no method may be called
            // after disposal.
            _validarMultientidadBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Busca la continuidad de un empleado con cesantias pagas dentro de todas las conexiones activas
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado a buscar</param>
        /// <param name="fechaIngreso">Fecha de ingreso que tiene la nueva vinculacion para buscar continuidad</param>
        /// <param name="traerInformacionDocente">Traer lista de datos complementarios de docentes de la vinculación encontrada</param>
        /// <returns>Información de la vinculación en la entidad anterior. Si no tiene continuidad retorna null</returns>
        public EmpleadoEntidadActiva ContinuidadConCesantiasApi(decimal codEmpleado, DateTime fechaIngreso, bool traerInformacionDocente = false)
        {
            // Local databases are read first, then API results are appended, so one list covers
            // both kinds of entity.
            List<EmpleadoEntidadActiva> listaVinculaciones = ContinuidadConCesantias(codEmpleado, traerInformacionDocente, Motor.Certificado.Entidad);

            // The setting defaults to "S", so the API is queried unless it is explicitly set
            // otherwise.
            if (Motor.LeerConfiguracion2EF("PPEMPCONCES_APL", "S") == "S")
            {
                var conexionAPI = ClienteApiGALBEDEX.ConexionApi(Motor);
                // When the API is enabled, a missing API connection is an error rather than being
                // treated as an empty result.
                if (conexionAPI == null) throw new ApplicationException("No se encontró conexión para usar API");

                var urlBase = ConfigurationManager.AppSettings["ApiFMUrl"];

                List<EmpleadoEntidadActiva> response = null;
                // Running on the thread pool and blocking with GetAwaiter().GetResult() keeps the
                // method synchronous, lets exceptions surface unwrapped, and avoids resuming on a
                // captured synchronization context.
                Task.Run(async () =>
                {
                    response = await ClienteApiGALBEDEX.ConsumirApiFMConfigurada<List<EmpleadoEntidadActiva>, string>(
                                            Motor,
                                            conexionAPI,
                                            MetodosHttpEnum.Get,
                                            "",
                                            urlBase,
                                            "APIFM_CONCES",
                                            null,
                                            $"codEmpleado={codEmpleado}&traerInformacionDocente={traerInformacionDocente}&entidad={Motor.Certificado.Entidad}",
                                            ""
                                            );

                }).GetAwaiter().GetResult();

                // A null response adds nothing, and the local results are kept.
                if (response != null)
                {
                    listaVinculaciones.AddRange(response);

                }
            }

            int cont = 1;
            EmpleadoEntidadActiva datosVinculacion = null;
            EmpleadoEntidadActiva result = null;
            DateTime fechaAnteriorPosesion = new DateTime();
            if (listaVinculaciones.Count > 1)
            {
                // Ordering by retirement date makes each step compare an appointment with the one
                // that ended just before it.
                foreach (
                    EmpleadoEntidadActiva datos
                        in
                        listaVinculaciones.OrderBy(x => x.RETIROFECHA).ToList()
                    )
                {
                    // On the first pass datos and datosVinculacion are the same object, so it is
                    // compared with its own retirement date.
                    if (cont == 1)
                        datosVinculacion = datos;

                    if (datosVinculacion.RETIROFECHA != null)
                    {
                        // Open appointments sort first, because OrderBy places a null RETIROFECHA
                        // before any date. Once the first element is open, this branch never runs
                        // again and the method returns null. Otherwise each later appointment
                        // continues the chain when it starts before the limit SumaDiasHabiles
                        // derives from the previous retirement date and 15.
                        if ((datos.FECHAINGRESOEMPRESA) < new UtilHGBD(this.Motor).SumaDiasHabiles(1, Fecha.ParseFecha(datosVinculacion.RETIROFECHA.Value.ToShortDateString()), 15))
                        {

                            // Carry the possession date of the earliest appointment in the chain
                            // onto the later one, so the returned appointment keeps the start of
                            // the continuous service. This changes the object inside
                            // listaVinculaciones.
                            fechaAnteriorPosesion = Fecha.ParseFecha(datosVinculacion.POSESIONFECHA.Value.ToShortDateString());
                            datosVinculacion = datos;
                            datosVinculacion.POSESIONFECHA = fechaAnteriorPosesion;
                        }
                        else
                        {
                            datosVinculacion = datos;
                        }

                    }
                    cont++;
                }

                // Only a chain whose last appointment has ended, and whose retirement limit is not
                // earlier than the new start date, counts as continuity; the appointment ending
                // last is returned with the first possession date.
                result = (datosVinculacion.RETIROFECHA == null)
                    ? null
                    : ((fechaIngreso) > new UtilHGBD(this.Motor).SumaDiasHabiles(1, Fecha.ParseFecha(datosVinculacion.RETIROFECHA.Value.ToShortDateString()), 15))
                    ? null
                        : datosVinculacion;
            }
            else if (listaVinculaciones.Count == 1)
            {
                datosVinculacion = listaVinculaciones.FirstOrDefault();
                // A single appointment counts only if it has ended and the new start date is not
                // later than the limit derived from its retirement date.
                result = (datosVinculacion.RETIROFECHA == null)
                    ? null
                    : ((fechaIngreso) > new UtilHGBD(this.Motor).SumaDiasHabiles(1, Fecha.ParseFecha(datosVinculacion.RETIROFECHA.Value.ToShortDateString()), 15))
                    ? null
                        : datosVinculacion;
            }
            else
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Busca la continuidad de un empleado con cesantias pagas dentro de todas las conexiones activas
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado a buscar</param>
        /// <param name="traerInformacionDocente">Traer lista de datos complementarios de docentes de la vinculación encontrada</param>
        /// <param name="entidad">Entidad desde donde se requiere la consulta</param>
        /// <returns>Información de la vinculación en la entidad anterior</returns>
        public List<EmpleadoEntidadActiva> ContinuidadConCesantias(decimal codEmpleado, bool traerInformacionDocente, string entidad)
        {
            List<EmpleadoEntidadActiva> listaResultado = new List<EmpleadoEntidadActiva>();
            // This instance is overwritten by UltimaVinculacion on every pass.
            EmpleadoEntidadActiva result = new EmpleadoEntidadActiva();
            List<Entidad_MH> listaEntidades;
            List<Conexion_MH> listaConexiones;
            string constantes;
            decimal[] listaNivelesContratacion;

            using (var prcValidacion = new ValidarMultientidadPrc(this.Motor))
            {
                listaEntidades = prcValidacion.CargarEntidades();
                listaConexiones = prcValidacion.CargarConexiones();
            }

            var claveConexion = "CLAVE_CONEXION_PLACEHOLDER";

            // Entities flagged USARAPI are skipped here because the API call in
            // ContinuidadConCesantiasApi covers them.
            foreach (var item in listaEntidades.Where(x => x.USARAPI != "S"))
            {
                // An entity without an active connection is skipped silently.
                var conexion = listaConexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                if (conexion == null)
                {
                    continue;
                }

                string usuario = conexion.USUARIOBD;
                string clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, claveConexion);
                string cadena = conexion.CADENACONEXION;
                int tipo = Convert.ToInt32(conexion.TIPOBD);
                int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                var Certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION);
                // Each entity gets its own Motor. The caller's user is copied onto it so queries
                // run on that user's behalf.
                var Motor = new Motor(Certificado);
                Motor.Certificado.Usuario = this.Motor.Certificado.Usuario;

                var existeEmpleadoEnEntidad = false;

                using (var prcValidacionEntidad = new ValidarMultientidadPrc(Motor))
                {
                    result = prcValidacionEntidad.UltimaVinculacion(codEmpleado);

                    if (result != null)
                    {
                        using (var daoEntidad = new ValidarContinuidadBD(Motor))
                        {
                            // NIVELCONTCONF holds a comma-separated list of hiring levels. When no
                            // row exists, "-1" gives a one-element list. decimal.Parse throws on
                            // any non-numeric entry.
                            constantes = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("NIVELCONTCONF")
                                                           + " AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1").ToString();

                            listaNivelesContratacion = constantes.Split(',').Select(decimal.Parse).ToArray();

                            // An appointment still open is never checked for paid severance, so it
                            // stays a candidate.
                            if (result.RETIROFECHA != null)
                            {
                                // True means severance was already paid, and paid appointments are
                                // excluded from the result and get no teacher data.
                                existeEmpleadoEnEntidad = daoEntidad.TieneCesantiasPagas(codEmpleado,
                                    new UtilHGBD(Motor).SumaDiasHabiles(1, Fecha.ParseFecha(result.RETIROFECHA.Value.ToShortDateString()), 15),
                                    result.RETIROFECHA.Value);
                            }

                            EmpresaDirectorio_MH infoEmpresa = daoEntidad.TraerInfoEmpresa(item.CODENTIDAD);

                            if (infoEmpresa != null)
                            {
                                result.CODEMPRESACONTINUIDAD = infoEmpresa.CODEMPRESA;
                                result.CONTINUIDADEMPRESA = infoEmpresa.EMPRESA;
                            }

                            if (traerInformacionDocente && !existeEmpleadoEnEntidad)
                            {
                                var informacionDocenteEntidad = this.informacionDocenteEntidad(Motor, result.NUMVINCULACION);
                                result.InformacionDocente = informacionDocenteEntidad;
                            }

                            result.CODEMPLEADO = codEmpleado;
                            result.CODENTIDAD = item.CODENTIDAD;
                            result.ENTIDAD = item.ENTIDAD;

                            // Appointments in other entities count only for the configured hiring
                            // levels. An appointment in the requesting entity counts whatever its
                            // level.
                            if ((entidad != item.CODCONEXION) && listaNivelesContratacion.Contains(result.CODNIVELCONTRATACION) && !existeEmpleadoEnEntidad)
                                listaResultado.Add(result);
                            else if (entidad == item.CODCONEXION && !existeEmpleadoEnEntidad)
                                listaResultado.Add(result);
                        }
                    }
                }
            }

            return listaResultado;
        }

        /// <summary>
        /// Obtiene la última vinculación activa de un empleado en todo el sistema
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a consultar</param>
        /// <param name="numVinculacion">Número de la vinculación actual del empleado</param>
        /// <returns>Lista de vinculaciones activas del empleado</returns>
        public List<EmpleadoEntidadActiva> EmpleadoActivoListaEntidadApi(decimal codEmpleado, decimal numVinculacion)
        {
            List<EmpleadoEntidadActiva> listaVinculaciones = EmpleadoActivoListaEntidad(codEmpleado, numVinculacion, Motor.Certificado.Entidad);

            // As in ContinuidadConCesantiasApi, local results come first and the API is used
            // unless the setting is changed from its default of "S".
            if (Motor.LeerConfiguracion2EF("PPEMPACTENT_APL", "S") == "S")
            {
                var conexionAPI = ClienteApiGALBEDEX.ConexionApi(Motor);
                if (conexionAPI == null) throw new ApplicationException("No se encontró conexión para usar API");

                var urlBase = ConfigurationManager.AppSettings["ApiFMUrl"];

                List<EmpleadoEntidadActiva> response = null;
                Task.Run(async () =>
                {
                    response = await ClienteApiGALBEDEX.ConsumirApiFMConfigurada<List<EmpleadoEntidadActiva>, string>(
                                            Motor,
                                            conexionAPI,
                                            MetodosHttpEnum.Get,
                                            "",
                                            urlBase,
                                            "APIFM_EMPACTENT",
                                            null,
                                            $"codEmpleado={codEmpleado}&numVinculacion={numVinculacion}&entidad={Motor.Certificado.Entidad}",
                                            ""
                                            );

                }).GetAwaiter().GetResult();

                if (response != null)
                {
                    listaVinculaciones.AddRange(response);

                }
            }

            return listaVinculaciones;
        }

        /// <summary>
        /// Obtiene la última vinculación activa de un empleado en todo el sistema
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a consultar</param>
        /// <param name="numVinculacion">Número de la vinculación actual del empleado</param>
        /// <param name="entidad">Entidad desde donde se requiere la consulta</param>
        /// <returns>Lista de vinculaciones activas del empleado en las entidades</returns>
        public List<EmpleadoEntidadActiva> EmpleadoActivoListaEntidad(decimal codEmpleado, decimal numVinculacion, string entidad)
        {
            List<EmpleadoEntidadActiva> listaResultado = new List<EmpleadoEntidadActiva>();
            EmpleadoEntidadActiva result = new EmpleadoEntidadActiva();
            List<Entidad_MH> listaEntidades;
            List<Conexion_MH> listaConexiones;
            string constantes;
            decimal[] listaNivelesContratacion;

            using (var prcValidacion = new ValidarMultientidadPrc(this.Motor))
            {
                listaEntidades = prcValidacion.CargarEntidades();
                listaConexiones = prcValidacion.CargarConexiones();
            }

            var claveConexion = "CLAVE_CONEXION_PLACEHOLDER";
            // Entities flagged USARAPI are left to the API call in EmpleadoActivoListaEntidadApi.
            foreach (var item in listaEntidades.Where(x => x.USARAPI != "S"))
            {
                var conexion = listaConexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null)
                {
                    continue;
                }

                string usuario = conexion.USUARIOBD;
                string clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, claveConexion);
                string cadena = conexion.CADENACONEXION;
                int tipo = Convert.ToInt32(conexion.TIPOBD);
                int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                var Certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION);
                // Each entity gets a separate Motor carrying the caller's user, the same as in
                // ContinuidadConCesantias.
                var Motor = new Motor(Certificado);
                Motor.Certificado.Usuario = this.Motor.Certificado.Usuario;

                using (var prcValidacionEntidad = new ValidarMultientidadPrc(Motor))
                {
                    result = prcValidacionEntidad.VinculacionActiva(codEmpleado);

                    if (result != null)
                    {
                        // EXCEPMULTIENTID lists labour situations to ignore in other entities. The
                        // "-1" default and the parsing rule are the same as for NIVELCONTCONF.
                        constantes = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EXCEPMULTIENTID")
                                                       + " AND CODENTRADA = " + Motor.Sql.Cadena("S"), "-1").ToString();

                        listaNivelesContratacion = constantes.Split(',').Select(decimal.Parse).ToArray();

                        result.CODENTIDAD = item.CODENTIDAD;
                        result.ENTIDAD = item.ENTIDAD;

                        // The situation code is rounded to a whole number before it is matched
                        // against the exception list.
                        if ((entidad != item.CODCONEXION) && !listaNivelesContratacion.Contains(Convert.ToDecimal(Convert.ToInt64(result.CODSITUACIONLABORAL))))
                            listaResultado.Add(result);
                        else if ((entidad == item.CODCONEXION) && (numVinculacion != result.NUMVINCULACION))
                            listaResultado.Add(result);
                    }
                }
            }

            return listaResultado;
        }

        /// <summary>
        /// Obtiene la información de docente de una vinculación en la entidad indicada
        /// </summary>
        /// <param name="motorEntidad">Motor de conexión de la entidad</param>
        /// <param name="numVinculacion">Número de la vinculación a consultar</param>
        /// <returns>Información del docente de la vinculación</returns>
        private Docente_MPP informacionDocenteEntidad(Motor motorEntidad, decimal numVinculacion)
        {
            Docente_MPP infoDocente = null;

            // The DocentePrc is bound to the entity's Motor, so the data comes from that entity's
            // database.
            using (var prcDocente = new DocentePrc(motorEntidad))
            {
                infoDocente = prcDocente.SeleccionarDocente(numVinculacion);
            }

            return infoDocente;
        }
    }
}
