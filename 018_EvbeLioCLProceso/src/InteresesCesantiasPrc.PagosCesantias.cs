/*
 * Builds interest-on-cesantías candidates for a batch of employees and loads cesantías payment and
 * value records by querying each configured entity. Each entity is reached either through a
 * database engine opened from an active connection or through an HTTP endpoint whose route is read
 * from configuration. ProcesarLoteEmpleadosAsync handles one batch: for each employee it queries
 * the entities tied to their vinculaciones, pools the returned rows and collapses them into one
 * candidate anchored on the current entity's row, with balances summed across entities. The loader
 * methods read the entity and connection catalog through a short-lived ValidarMultientidadPrc,
 * query each non-API entity's database, then append what the first qualifying API entity returns.
 * Results from different sources are concatenated without removing duplicates.
 */
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;


namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        #region Metodos Cesantias

        /// <summary>
        /// Runs inside Task.Run and returns the candidates once every entry in
        /// listaVinculacionesActivas has been processed. An employee yields at most one candidate,
        /// and only when a row for codEntidad came back and the summed SALDO is not zero. lote is
        /// zero-based and, with totalLotes, only feeds the progress text.
        /// </summary>
        private async Task<List<AsignadoIntCesantias_MFM>> ProcesarLoteEmpleadosAsync(List<EmpleadoVinculaciones> listaVinculacionesActivas, List<InfoEmpleadosMultiEntidad> empleadosLote, List<Entidad_MH> entidades, List<Conexion_MH> conexiones, decimal codEntidad, DateTime periodo, bool validar, bool liquidarSaldo, List<PagoCesantia_MCL> pagoCesantia, List<ValoresCesantias_MPE> valoresCesantias, int lote, int totalLotes)
        {
            var candidatos = new List<AsignadoIntCesantias_MFM>();

            // total is the divisor for the progress percentage; when the list is empty the loop
            // never runs, so that division never sees zero.
            int total = listaVinculacionesActivas.Count;
            int i = 0;
            if (listaVinculacionesActivas.Any()) 
            {
                total = listaVinculacionesActivas.Count();
            }
         

           // The whole batch runs sequentially inside one background task, so candidatos and i are
           // only touched from that task and the await ends after the last employee.
           await Task.Run(() =>
            {


              

                foreach (var empleado in listaVinculacionesActivas)
                {


                    #region Pasar Info Empleado
                        // The candidate's document type, document number and names come from this
                        // match in empleadosLote, found by employee code.
                        var infoEmpleado = empleadosLote.Where(x => x.Empleado.CODEMPLEADO == empleado.CodEmpleado).FirstOrDefault();
                    #endregion Pasar Info Empleado 

                    #region Consolidar Info
                        var vinculacionesHomologas = new List<AsignadoIntCesantias_MFM>();
                        var listaPrescripcionesTotal = new List<EmpleadoPrescripcion_MPE>();
                        #region Determinar Entidades Empleado
                        var entidadesEmpleado = new List<decimal?>();
                    // Distinct entity codes across all of the employee's vinculaciones, so an
                    // employee linked twice to the same entity queries it only once.
                    entidadesEmpleado = empleado.Vinculaciones
                        .Select(x => x.CODENTIDAD)
                        .Distinct()
                        .ToList();

                        // Codes that have no row in the entity catalog are dropped here and are
                        // never queried.
                        var entidadesEmpleadoInfo = entidades
                            .Where(x => entidadesEmpleado.Contains(x.CODENTIDAD))
                            .ToList();

                        #endregion Determinar Entidades Empleado


                        #region Cargue Prescripciones
                        // Prescriptions are loaded once per employee, then reduced to the first
                        // record of each NUMVINCULACION, so every entity request below gets at
                        // most one prescription per vinculation.
                        listaPrescripcionesTotal = _interesesCesantiasBD.ObtenerPrescripcionesXEntidad(empleado.CodEmpleado, empleado.Vinculaciones);
                        var listaPrescripciones = listaPrescripcionesTotal
                                .GroupBy(x => x.NUMVINCULACION)
                                .Select(g => g.First())
                                .ToList();
                        #endregion Cargue Prescripciones



                        #region Conexion Con Entidades
                        var entidadesRationales = entidadesEmpleadoInfo
                            .Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S")
                            .ToList();
                        #endregion Conexion Con Entidades



                        #region Base de Datos del Empleado
                        // Covers non-API, non-excluded entities: with UsaBDFOMAG set to "S" all of
                        // them, otherwise only codEntidad, leaving the rest to the API section so
                        // no entity is queried twice. Example: employee in entities 5 (current), 7
                        // (database) and 9 (API); with "N" this loop queries 5 and the API loop 7
                        // and 9; with "S" this loop queries 5 and 7 and the API loop 9.
                        foreach (var item in entidadesRationales.ToList()
                            .Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S"
                                && (ConfigurationManager.AppSettings["UsaBDFOMAG"] == "S" || x.CODENTIDAD == codEntidad)))
                            {
                                //Info Entidad
                                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                                // An entity whose connection is missing or not active is skipped
                                // without error and simply contributes no rows.
                                if (conexion == null)
                                {
                                    continue;
                                }

                                //Request Base de Datos 
                                var request = new RequestCandidatosAsigIntereses()
                                {
                                    Fecha = periodo,
                                    CodEntidad = item.CODENTIDAD,
                                    listaPrescripciones = listaPrescripciones,
                                    CodEmpleado = empleado.CodEmpleado,
                                    Validar = validar,
                                    ListaPagoCesantia = pagoCesantia,
                                    ValoresCesantias = valoresCesantias
                                };

                                //Obtener Motor de la BD
                                var motorDatos = ObtenerMotorEntidad(conexion);

                                //Cargar Los datosRegulares y guardar en la coleccion
                                using (var baseDatos = new InteresesCesantiasBD(motorDatos))
                                {
                                    // Each entity's engine is opened and disposed per employee;
                                    // rows from every entity accumulate in vinculacionesHomologas
                                    // for the consolidation below.
                                    var result = baseDatos.CargarCandidatos(request, null);
                                    if (result.Any())
                                        vinculacionesHomologas.AddRange(result);
                                }

                            }
                        #endregion Base de Datos del Empleado


                        #region Secciones con API 
                        var entidadesSindicadas = entidadesEmpleadoInfo
                            .Where(x => x.USARAPI == "S").ToList();
                            string usarBDGalbedex = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                            // When the setting is anything other than "S", including absent, the
                            // API path is also used for the database-backed, non-excluded
                            // entities other than `codEntidad`, which the database loop above
                            // skips in that case.
                            if (usarBDGalbedex != "S")
                            {
                                entidadesSindicadas.AddRange(entidadesEmpleadoInfo
                                    .Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S" && x.CODENTIDAD != codEntidad));
                            }

                        if (entidadesSindicadas != null && entidadesSindicadas.Any())
                        {
                            foreach (var item in entidadesSindicadas.ToList())
                            {
                                //Info Entidad
                                var conexion = SeleccionarConexion(item.CODCONEXION);
                                // API entities get their connection from SeleccionarConexion
                                // rather than from the conexiones list passed in; a null result
                                // skips the entity.
                                if (conexion == null)
                                {
                                    continue;
                                }

                                //Rutas 
                                var ruta = Motor.LeerConfiguracion2EF("FMCES_CARCANDIDATOS", "");

                                //Parametros Envio API
                                var request = new RequestCandidatosAsigIntereses()
                                {
                                    Fecha = periodo,
                                    CodEntidad = 0,
                                    listaPrescripciones = listaPrescripciones,
                                    CodEmpleado = empleado.CodEmpleado,
                                    Validar = validar,
                                    ListaPagoCesantia = pagoCesantia,
                                    ValoresCesantias = valoresCesantias
                                };

                                //Envio Api
                                var result = ClienteHttpCesantias<List<AsignadoIntCesantias_MFM>, RequestCandidatosAsigIntereses>(ruta, request, conexion);
                                // The API request always carries CodEntidad 0, unlike the database
                                // request, and its route comes from the FMCES_CARCANDIDATOS
                                // setting; returned rows join the same pool as database rows.
                                if (result.Any())
                                    vinculacionesHomologas.AddRange(result);
                            }

                        }
                        #endregion Secciones con API 
                        // With no pooled rows the employee produces nothing, but still counts for
                        // progress below.
                        if (vinculacionesHomologas.Any())
                        {

                        // The anchor is the first pooled row from codEntidad; its vinculation,
                        // dates, bank account and response fields are copied into the candidate.
                        // If only other entities returned rows, the employee gets no candidate.
                        var vinculacionesHomologasEntidad = vinculacionesHomologas
                        .Where(x => x.CODENTIDAD == codEntidad).FirstOrDefault();

                        if (vinculacionesHomologasEntidad != null)
                        {
                            // Example: entity 5 (codEntidad) returns SALDO 100 and SALDOFNA 10,
                            // entity 7 returns SALDO 50 and SALDOFNA 0; the candidate gets SALDO
                            // 150, SALDOFNA 10, state 1 and entity 5's account data. The sums take
                            // every pooled row, including any extra rows from codEntidad.
                            var caluloExtra = new AsignadoIntCesantias_MFM()
                            {
                                FECHA = periodo,
                                CODESTADOASIGNADO = 1,
                                CODEMPLEADO = empleado.CodEmpleado,
                                CODTIPODOCUMENTO = infoEmpleado.Empleado.CODTIPODOCUMENTO,
                                CODENTIDAD = codEntidad,
                                NUMERODOCUMENTO = infoEmpleado.Empleado.NUMDOCUMENTO,
                                NOMBRE1 = infoEmpleado.Empleado.NOMBRE1,
                                NOMBRE2 = infoEmpleado.Empleado.NOMBRE2,
                                APELLIDO1 = infoEmpleado.Empleado.APELLIDO1,
                                APELLIDO2 = infoEmpleado.Empleado.APELLIDO2,
                                SALDO = vinculacionesHomologas.Sum(x => x.SALDO),
                                NUMVINCULACION = vinculacionesHomologasEntidad.NUMVINCULACION,
                                VINCULACIONDET = vinculacionesHomologasEntidad.VINCULACIONDET,
                                FECHAINGRESOEMPRESA = vinculacionesHomologasEntidad.FECHAINGRESOEMPRESA,
                                FECHARETIRO = vinculacionesHomologasEntidad.FECHARETIRO,
                                FECHAINI = vinculacionesHomologasEntidad.FECHAINI,
                                CODSUPERBANCARIA = vinculacionesHomologasEntidad.CODSUPERBANCARIA,
                                CODCUENTATIPO = vinculacionesHomologasEntidad.CODCUENTATIPO,
                                NUMCUENTA = vinculacionesHomologasEntidad.NUMCUENTA,
                                VALIDARSALDO = vinculacionesHomologasEntidad.VALIDARSALDO,
                                SALDOFNA = vinculacionesHomologas.Sum(x => x.SALDOFNA),
                                RESPUESTAASIGNACION = vinculacionesHomologasEntidad.RESPUESTAASIGNACION
                            };
                            // A candidate whose total SALDO nets to zero is dropped even when
                            // SALDOFNA is not zero; a negative total is kept.
                            if(caluloExtra.SALDO != 0)
                            candidatos.Add(caluloExtra);
                        }
                        }


                        #endregion Consolidar Info

                    // Progress is reported only when not liquidating balances: on the first
                    // employee, every hundredth and the last. With total 250 that is i = 1, 100,
                    // 200 and 250, at 0, 40, 80 and 100 percent by integer division.
                    if (!liquidarSaldo)
                    {
                        i++;
                        if (i == 1 || i % 100 == 0 || i == total)
                            ActualizarEstadoProceso(
                                _intCesAsignarParam.CodProceso,
                                "P",
                                string.Format(
                                    "Cargando candidato {0} ({1} de {2}) Lote ({3} de {4}). ",
                                    empleado.CodEmpleado, //0
                                    i, //1
                                    total,//2
                                    lote + 1,//3
                                    totalLotes//4
                                ),
                                (i * 100) / total);
                    }
                }
            });

            return candidatos;
        }

        /// <summary>
        /// Collects payment records for the given employees from each non-API entity database with
        /// an active connection, then from the first API entity in the catalog regardless of its
        /// IGNORARALCONSOLIDAR flag; database rows come first in the result.
        /// </summary>
        public List<PagoCesantia_MCL> ObtenerPagoCesantiaEmpleados(List<decimal> listaCodEmpleados, decimal codEntidad)
        {

            var response = new List<PagoCesantia_MCL>();

            #region Cargar BD de la Entidad Original
                var entidad = codEntidad;
                var entidadesConfig = new List<Entidad_MH>();
                var conexionesConfig = new List<Conexion_MH>();
                // The catalog of entities and connections is read through Motor, the main engine,
                // and the helper is disposed before any entity is queried.
                using (var entidadesPrc = new ValidarMultientidadPrc(Motor))
                {
                    entidadesConfig = entidadesPrc.CargarEntidades();
                    conexionesConfig = entidadesPrc.CargarConexiones();

                }                   
                // Unlike the candidate loop, this one does not check IGNORARALCONSOLIDAR, so every
                // non-API entity with an active connection is queried, each with the caller's
                // codEntidad rather than its own code.
                foreach (var item in entidadesConfig.ToList()
                    .Where(x => x.USARAPI != "S"))
                {
                    //Info Entidad
                    var conexion = conexionesConfig.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                    if (conexion == null)
                    {
                        continue;
                    }

                    //Request Base de Datos 
                    var request = new RequestPagoCesantias()
                    {
                        ListaCodEmpleado = listaCodEmpleados,
                        CodEntidad = entidad,
                    };

                    //Obtener Motor de la BD
                    var motorDatos = ObtenerMotorEntidad(conexion);

                    //Cargar Los datos regulares y guardar en la coleccion
                    using (var baseDatos = new ValidarMultientidadPrc(motorDatos))
                    {
                        response.AddRange(baseDatos.ObtenerPagoCensatiaEmpelados(request, null));

                    }

                }
            #endregion Cargar BD de la Entidad Original
            #region Api Emplpados
            // Only one API entity is called even if several are configured; its request omits
            // CodEntidad and the route comes from the FMCES_PAGOCESEMPLEADOS setting.
            var entidadesSindicadas = entidadesConfig
              .FirstOrDefault(x => x.USARAPI == "S");
                if (entidadesSindicadas != null)
                {
                    var conexion = SeleccionarConexion(entidadesSindicadas.CODCONEXION);
                    // A null connection leaves the result with database rows only, without error.
                    if (conexion != null)
                    {
                        //Rutas 
                        var ruta = Motor.LeerConfiguracion2EF("FMCES_PAGOCESEMPLEADOS", "");

                        //Parametros Envio API
                        var requestApi = new RequestPagoCesantias()
                        {
                            ListaCodEmpleado = listaCodEmpleados,
                        };

                        //Envio Api
                        var result = ClienteHttpCesantias<List<PagoCesantia_MCL>, RequestPagoCesantias>(ruta, requestApi, conexion);
                        if (result.Any())
                            response.AddRange(result);
                    }
                }
            #endregion API Empleados
            return response;
        }


        /// <summary>
        /// Same flow as ObtenerPagoCesantiaEmpleados, except that the API entity must also not be
        /// marked IGNORARALCONSOLIDAR; if the first API entity is excluded, the next qualifying one
        /// is called instead.
        /// </summary>
        public List<PagoCesantia_MCL> ObtenerPagoCesantiaEmpleadosSaldo(List<decimal> listaCodEmpleados, decimal codEntidad)
        {

            var response = new List<PagoCesantia_MCL>();

            #region Cargar BD de la Entidad Original
                var entidadesConfig = new List<Entidad_MH>();
                var conexionesConfig = new List<Conexion_MH>();
                using (var entidadesPrc = new ValidarMultientidadPrc(Motor))
                {
                    entidadesConfig = entidadesPrc.CargarEntidades();
                    conexionesConfig = entidadesPrc.CargarConexiones();

                }

            // Every non-API entity with an active connection is queried with the caller's
            // codEntidad, whatever its IGNORARALCONSOLIDAR flag.
            foreach (var item in entidadesConfig.ToList()
            .Where(x => x.USARAPI != "S"))
                {
                    //Info Entidad
                    var conexion = conexionesConfig.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                    if (conexion == null)
                    {
                        continue;
                    }

                    //Request Base de Datos 
                    var request = new RequestPagoCesantias()
                    {
                        ListaCodEmpleado = listaCodEmpleados,
                        CodEntidad = codEntidad,
                    };

                    //Obtener Motor de la BD
                    var motorDatos = ObtenerMotorEntidad(conexion);

                    //Cargar Los datos Regulares y guardar en la coleccion
                    using (var baseDatos = new ValidarMultientidadPrc(motorDatos))
                    {
                        response.AddRange(baseDatos.ObtenerPagoCensatiaEmpelados(request, null));

                    }

                }
            #endregion Cargar BD de la Entidad Original

            #region Api Empleados
            // The API request sends only the employee list, without codEntidad, to the
            // FMCES_PAGOCESEMPLEADOS route.
            var entidadesSindicadas = entidadesConfig
                .FirstOrDefault(x => x.USARAPI == "S" 
                && x.IGNORARALCONSOLIDAR != "S");
            if (entidadesSindicadas != null)
            {
                var conexion = SeleccionarConexion(entidadesSindicadas.CODCONEXION);
                if (conexion != null)
                {
                    //Rutas 
                    var ruta = Motor.LeerConfiguracion2EF("FMCES_PAGOCESEMPLEADOS", "");

                    //Parametros Envio API
                    var requestApi = new RequestPagoCesantias()
                    {
                        ListaCodEmpleado = listaCodEmpleados,
                    };

                    //Envio Api
                    var result = ClienteHttpCesantias<List<PagoCesantia_MCL>, RequestPagoCesantias>(ruta, requestApi, conexion);

                    if (result.Any())
                        response.AddRange(result);
                }
            }
            #endregion API Empleados
            return response;
        }
        /// <summary>
        /// Starts from the database-only rows of ObtenerValoresCesantiasEmpleados and appends rows
        /// from the first non-excluded API entity; the entity catalog is read a second time here
        /// because that method returns only the values.
        /// </summary>
        public List<ValoresCesantias_MPE> ObtenerValoresCesantiasEmpleadosAPI(List<decimal> listaCodEmpleados, decimal codEntidad)
        {

            var response = ObtenerValoresCesantiasEmpleados(listaCodEmpleados,codEntidad);
            #region Api Empleados
            List<Entidad_MH> entidadesConfig;
            using (var entidadesPrc = new ValidarMultientidadPrc(Motor))
            {
                entidadesConfig = entidadesPrc.CargarEntidades();

            }
            var entidadesSindicadas = entidadesConfig
                .FirstOrDefault(x => x.USARAPI == "S" && x.IGNORARALCONSOLIDAR != "S");
            if (entidadesSindicadas != null)
            {
                // Unlike the payment API calls, this request also passes codEntidad, and it goes
                // to the FMCES_VALORCESEMPLEADOS route.
                var conexion = SeleccionarConexion(entidadesSindicadas.CODCONEXION);
                if (conexion != null)
                {
                    //Rutas 
                    var ruta = Motor.LeerConfiguracion2EF("FMCES_VALORCESEMPLEADOS", "");

                    //Parametros Envio API
                    var requestApi = new RequestPagoCesantias()
                    {
                        ListaCodEmpleado = listaCodEmpleados,
                        CodEntidad = codEntidad,
                    };

                    //Envio Api
                    var result = ClienteHttpCesantias<List<ValoresCesantias_MPE>, RequestPagoCesantias>(ruta, requestApi, conexion);

                    // API rows are appended after the database rows; when no API entity qualifies
                    // or its connection is null, the database rows are returned unchanged.
                    if (result.Any())
                        response.AddRange(result);
                }
            }
            #endregion API Empleados
            return response;
        }

        /// <summary>
        /// Queries every non-API entity with an active connection, passing the caller's codEntidad
        /// to each, and returns the concatenated rows; an empty catalog or no active connection
        /// yields an empty list.
        /// </summary>
        public List<ValoresCesantias_MPE> ObtenerValoresCesantiasEmpleados(List<decimal> listaCodEmpleados, decimal codEntidad)
        {

            var response = new List<ValoresCesantias_MPE>();

            #region Cargar BD de la Entidad Original

            List<Entidad_MH> entidadesConfig;
            List<Conexion_MH> conexionesConfig;
            using (var entidadesPrc = new ValidarMultientidadPrc(Motor))
            {
                entidadesConfig = entidadesPrc.CargarEntidades();
                conexionesConfig = entidadesPrc.CargarConexiones();
            }
            foreach (var item in entidadesConfig.ToList()
            .Where(x => x.USARAPI != "S"))
            {
                //Info Entidad
                var conexion = conexionesConfig.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null)
                {
                    continue;
                }

                //Request Base de Datos 
                var request = new RequestPagoCesantias()
                {
                    ListaCodEmpleado = listaCodEmpleados,
                    CodEntidad = codEntidad,
                };

                //Obtener Motor de la BD
                var motorDatos = ObtenerMotorEntidad(conexion);

                //Cargar Los datos Regulares y guardar en la coleccion
                using (var baseDatos = new ValidarMultientidadPrc(motorDatos))
                {
                    // Each entity's engine is opened and disposed in turn, so a failing query
                    // stops the method before later entities are read.
                    response.AddRange(baseDatos.ObtenerValoresCensatiasEmpelados(request, null));

                }

            }
            #endregion Cargar BD de la Entidad Original
   
            return response;
        }
        #endregion Metodos Cesantias

    }
}
