/*
 * Serves appointment lookups for several entities, reading either from each entity's own data
 * through NombramientosPPrc or from the Dorlenex HTTP API. The list search merges both sources:
 * entities not flagged for API use are queried locally one by one, and then the API is called once
 * with an untouched copy of the filter. Each detail lookup comes in two forms. The plain form goes
 * straight to a NombramientosPPrc for the given entity. The Api form first asks NovedadBD which
 * entity uses the API and sends the request over HTTP only when that entity's code matches. Every
 * NombramientosPPrc is created per call and disposed by a using declaration.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.Particular;
using FendaNo.Proceso.Particular.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.FM;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Relies on the Motor held by BasePrc for the user, the settings and the HTTP configuration
    /// that the methods pass to the API client.
    /// </summary>
    public class NombramientoPrc : BasePrc
    {
        /// <summary>
        /// Used only by TraerActos, which reads acts without choosing an entity.
        /// </summary>
        private readonly NombramientoBD _nombramientosBD;
        /// <summary>
        /// Supplies the entity list that CargarFiltroApiAsync iterates.
        /// </summary>
        private readonly OperacionesMultientidadPrc _operacionesMultientidadPrc;
        /// <summary>
        /// Queried by every Api method to find the entity, if any, whose data is served by the
        /// Dorlenex API.
        /// </summary>
        private readonly NovedadBD _novedadBD;

        public NombramientoPrc(Motor motor) : base(motor)
        {
            // All three helpers are built from the same Motor given to this constructor.
            _nombramientosBD = new NombramientoBD(motor);
            _operacionesMultientidadPrc = new OperacionesMultientidadPrc(motor);
            _novedadBD = new NovedadBD(motor);

        }

        /// <summary>
        /// Carga los datos filtrados desde la base de datos de nombramientos.
        /// </summary>
        /// <param name="filtro">Filtro aplicado a los nombramientos.</param>
        /// <returns>Lista de objetos NombramientosFiltroItem con los datos filtrados.</returns>
        public async Task<List<NombramientosFiltroItem>> CargarFiltroAsync(NombramientosFiltroViewModel filtro)
        {
            // The clone must be taken before the local search, because CargarFiltroApiAsync
            // overwrites CodEntidad and Entidad on the object it receives. Without the clone, the
            // API would get the last local entity's code instead of the caller's filter.
            var filtroApi = filtro.DeepClone();
            // Runs synchronously before the first await and returns the local results, already
            // sorted by FechaPosesion, newest first.
            var listaVinculacionesEntidad = CargarFiltroApiAsync(filtro);
            // A single POST under the endpoint key API_NOMBRA. The response is deserialized to the
            // same item type as the local results, so both can share one list.
            var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NombramientosFiltroItem>, NombramientosFiltroViewModel>(MetodosHttpEnum.Post, filtroApi, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMBRA");
            // A null or empty response adds nothing. API items are appended after the local ones
            // and the merged list is not sorted again, so only the local part is ordered by
            // FechaPosesion.
            if (resultadoApi is { Count: > 0 })
                listaVinculacionesEntidad.AddRange(resultadoApi);

            // The caller's filtro object may now hold the code and name of the last local entity
            // processed, not the values it was called with.
            return listaVinculacionesEntidad;
        }

        /// <summary>
        /// Carga los datos filtrados de la base de datos particular.
        /// </summary>
        /// <param name="filtro">Filtro aplicado a los nombramientos.</param>
        /// <returns>Lista de objetos NombramientosFiltroItem con los datos filtrados.</returns>
        public List<NombramientosFiltroItem> CargarFiltroApiAsync(NombramientosFiltroViewModel filtro)
        {
            string usuario = Motor.Usuario;
            // A null CodEntidad is passed through unchanged;
            // OperacionesMultientidadBD.SeleccionarEntidades decides which entities come back for
            // null or for a specific code.
            List<Entidad_MH> entidades = _operacionesMultientidadPrc.CargarEntidades(filtro.CodEntidad);
            List<NombramientosFiltroItem> listaVinculaciones = new List<NombramientosFiltroItem>();

            // Entities flagged USARAPI = "S" are skipped here, because CargarFiltroAsync fetches
            // them through the API. Any other value, including null, marks the entity as local.
            foreach (Entidad_MH Item in entidades.Where(x => x.USARAPI != "S"))
            {
                // Mutates the caller's filter so that NombramientosPPrc searches under this
                // entity; each iteration overwrites the previous entity's values.
                filtro.CodEntidad = Item.CODENTIDAD;
                filtro.Entidad = Item.ENTIDAD;

                try
                {
                    // Only checks that a connection string can be resolved for the entity, and the
                    // value is discarded. Any exception skips that entity instead of failing the
                    // whole search, so an entity without a usable connection simply contributes no
                    // rows.
                    _ = Conexion.ObtenerCadenaConexionXEntidad(Motor, Item.CODENTIDAD);
                }
                catch (Exception)
                {
                    continue;
                }

                using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, Item.CODENTIDAD);
                // The using declaration disposes this NombramientosPPrc at the end of each loop
                // iteration, so one instance exists per entity at a time.
                var resultadosFiltro = dependencias.ListaVinculacionesDocente(filtro);

                foreach (NombramientosFiltroItem? objeto in resultadosFiltro)
                {
                    // Null entries in the entity's result are dropped.
                    if (objeto != null)
                        listaVinculaciones.Add(objeto);
                }


            }
            // Ordena la lista `listaVinculaciones` en orden descendente según la fecha de posesión.
            var resultadoFinal = listaVinculaciones.OrderByDescending(x => x.FechaPosesion).ToList();
            // Items with equal FechaPosesion keep their entity order, since LINQ ordering is
            // stable.
            return resultadoFinal;
        }

        /// <summary>
        /// Carga el detalle de la vinculacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numvinculacion"></param>
        /// <param name="codEntidad"></param>
        /// <param name="entidad"></param>
        public List<DetalleVinculacionFiltroItem>? DetalleVinculacion(decimal codEmpleado, decimal numvinculacion,decimal codEntidad,string entidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!,codEntidad);
            // Goes straight to NombramientosPPrc for codEntidad without checking the API flag;
            // DetalleVinculacionApi is the routed form.
            return dependencias.DetalleVinculacion(codEmpleado,numvinculacion,codEntidad,entidad);
        }

        /// <summary>
        /// Routed counterpart of DetalleVinculacion. The API is used only when codEntidad equals
        /// the CODENTIDAD of the entity returned by SeleccionarEntidadQueUsaAPI. For any other
        /// code, or when no entity is returned, the local path runs. Every Api method below repeats
        /// this decision with its own endpoint key.
        /// </summary>
        public async Task<List<DetalleVinculacionFiltroItem>?> DetalleVinculacionApi(decimal codEmpleado, decimal numVinculacion, decimal codEntidad, string entidad)
        {
            // Carries the four lookup keys in the POST body; request fields not set here keep
            // their defaults.
            var datosEnvio = new RequestNombramientos
            {
                CodEmpleado = codEmpleado,
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
                Entidad = entidad
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            // Example: if the lookup returns an entity with CODENTIDAD 5, a request for codEntidad
            // 5 goes to the API and a request for 7 goes to NombramientosPPrc.
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDETVINC. The deserialized result is returned as is, and the
                // local path is never tried as a fallback.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<DetalleVinculacionFiltroItem>, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDETVINC");
                return resultadoApi;
            }
            else
            {
                using NombramientosPPrc dependencias = new(Motor!, codEntidad);
                // Same local call as DetalleVinculacion; the NombramientosPPrc is disposed when
                // the method returns.
                return dependencias.DetalleVinculacion(codEmpleado, numVinculacion, codEntidad, entidad);
            }
        }

        /// <summary>
        /// Carga el detalle de las ausencias de la vinculacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numvinculacion"></param>
        /// <param name="codEntidad"></param>
        /// <param name="entidad"></param>
        public List<DetalleAusenciaFiltroItem>? DetalleAusenciasVinculacion(decimal codEmpleado, decimal numvinculacion, decimal codEntidad, string entidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Local-only path with no API routing; DetalleAusenciasVinculacionApi is the routed
            // form.
            return dependencias.DetalleAusenciasVinculacion(codEmpleado,numvinculacion,codEntidad,entidad);
        }

        /// <summary>
        /// Routed like DetalleVinculacionApi and sends the same four keys.
        /// </summary>
        public async Task<List<DetalleAusenciaFiltroItem>?> DetalleAusenciasVinculacionApi(decimal codEmpleado, decimal numVinculacion, decimal codEntidad, string entidad)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEmpleado = codEmpleado,
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
                Entidad = entidad
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDETAUSVINC. No local lookup follows, whatever the API
                // returns.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<DetalleAusenciaFiltroItem>, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDETAUSVINC");
                return resultadoApi;
            }
            else
            {
                using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
                return dependencias.DetalleAusenciasVinculacion(codEmpleado, numVinculacion, codEntidad, entidad);
            }
        }

        /// <summary>
        /// Carga el detalle de un empleado;
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codEntidad"></param>
        public Empleado_M? DatosBasicos(decimal codEmpleado, decimal codEntidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Only codEmpleado reaches the query; codEntidad only selects the entity the
            // NombramientosPPrc is built for.
            return dependencias.DatosBasicos(codEmpleado);
        }

        /// <summary>
        /// Sends only the employee and entity codes. With no else branch, the code after the if is
        /// the local path and runs whenever the API condition fails.
        /// </summary>
        public async Task<Empleado_M?> DatosBasicosApi(decimal codEmpleado, decimal codEntidad)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEmpleado = codEmpleado,
                CodEntidad = codEntidad,
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDATBAS, deserialized to a single Empleado_M rather than a
                // list.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<Empleado_M, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDATBAS");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DatosBasicos(codEmpleado);
        }

        /// <summary>
        /// Carga el detalle de una vinculacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codEntidad"></param>
        /// <param name="numVinculacion"></param>
        public Vinculacion_M? DatosVinculacion(decimal codEmpleado, decimal codEntidad, decimal numVinculacion)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // codEntidad is used by the constructor; the lookup itself needs only the employee
            // code and appointment number.
            return dependencias.DatosVinculacion(codEmpleado, numVinculacion);
        }

        /// <summary>
        /// Routed form of DatosVinculacion.
        /// </summary>
        public async Task<Vinculacion_M?> DatosVinculacionApi(decimal codEmpleado, decimal codEntidad, decimal numVinculacion)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEmpleado = codEmpleado,
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDATVINC.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<Vinculacion_M, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDATVINC");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DatosVinculacion(codEmpleado, numVinculacion);
        }

        /// <summary>
        /// Carga todos los datos de la vinculacionDet
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codEntidad"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="vinculacionDet"></param>
        public VinculacionDet_M? DatosVinculacionDet(decimal codEmpleado, decimal codEntidad, decimal numVinculacion, decimal vinculacionDet)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // The detail row is identified by employee, appointment number and vinculacionDet
            // together.
            return dependencias.DatosVinculacionDet(codEmpleado, numVinculacion, vinculacionDet);
        }

        /// <summary>
        /// Routed form of DatosVinculacionDet.
        /// </summary>
        public async Task<VinculacionDet_M?> DatosVinculacionDetApi(decimal codEmpleado, decimal codEntidad, decimal numVinculacion, decimal vinculacionDet)
        {
            // The vinculacionDet argument travels as CodVinculacionDet in the request.
            var datosEnvio = new RequestNombramientos
            {
                CodEmpleado = codEmpleado,
                NumVinculacion = numVinculacion,
                CodVinculacionDet = vinculacionDet,
                CodEntidad = codEntidad,
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMVINCDET.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<VinculacionDet_M, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMVINCDET");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DatosVinculacionDet(codEmpleado, numVinculacion, vinculacionDet);
        }

        /// <summary>
        /// Carga todos los datos del docente relacionados con el origen de la vinculacion.
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="numVinculacion"></param>
        public Docente_M? DatosOrigenVinculacion(decimal codEntidad, decimal numVinculacion)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Looks the record up by appointment number alone within the entity, with no employee
            // code.
            return dependencias.DatosOrigenVinculacion(numVinculacion);
        }

        /// <summary>
        /// Routed form of DatosOrigenVinculacion.
        /// </summary>
        public async Task<Docente_M?> DatosOrigenVinculacionApi(decimal codEntidad, decimal numVinculacion)
        {
            // Only the entity code and appointment number are sent, matching the local lookup.
            var datosEnvio = new RequestNombramientos
            {
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDORIVINC.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<Docente_M, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDORIVINC");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DatosOrigenVinculacion(numVinculacion);
        }

        /// <summary>
        /// Carga los datos de una ausencia de la vinculacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="secuencia"></param>
        /// <param name="codEntidad"></param>
        public Ausencia_M? DatosAusencias(decimal codEmpleado, decimal numVinculacion, decimal secuencia, decimal codEntidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // secuencia picks one absence within the employee's appointment.
            return dependencias.DatosAusencias(codEmpleado, numVinculacion, secuencia);
        }

        /// <summary>
        /// Routed form of DatosAusencias; note that codEntidad comes last in this signature.
        /// </summary>
        public async Task<Ausencia_M?> DatosAusenciasApi(decimal codEmpleado, decimal numVinculacion, decimal secuencia, decimal codEntidad)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
                CodEmpleado = codEmpleado,
                Secuencia = secuencia,
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMDATAUS.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<Ausencia_M, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDATAUS");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DatosAusencias(codEmpleado, numVinculacion, secuencia);
        }

        /// <summary>
        /// Carga en un List<> los actos administrativos que se encuentran en la BD.
        /// </summary>
        public List<ActoAdministrativo_MH> TraerActos()
        {
            // Not tied to an entity: reads through the NombramientoBD built from the shared Motor
            // rather than through a per-entity NombramientosPPrc.
            return _nombramientosBD.TraerActos();
        }

        /// <summary>
        ///  Return some information about the origin vinculacion documents.
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codEntidad"></param>
        public async Task<OrigenVincDocumento_MPP?> SeleccionarAsync(decimal numVinculacion, decimal codTipoDocumento, decimal codEntidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Awaited inside the method, so the using declaration disposes the NombramientosPPrc
            // only after the query has finished.
            return await dependencias.SeleccionarAsync(numVinculacion, codTipoDocumento);
        }

        /// <summary>
        /// Routed form of SeleccionarAsync. codTipoDocumento travels as CodTipoDoc.
        /// </summary>
        public async Task<OrigenVincDocumento_MPP?> SeleccionarDocApi(decimal numVinculacion, decimal codTipoDocumento, decimal codEntidad)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
                CodTipoDoc = codTipoDocumento
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMSELDOC.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<OrigenVincDocumento_MPP, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMSELDOC");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Awaited here for the same reason as in SeleccionarAsync: disposal must wait for the
            // local query.
            return await dependencias.SeleccionarAsync(numVinculacion, codTipoDocumento);
        }

        /// <summary>
        /// Download a document or file.
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="origendocumento"></param>
        /// <param name="codEntidad"></param>
        public Stream DescargarDocumento(decimal numVinculacion, OrigenVincDocumento_MPP origendocumento, decimal codEntidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // Takes the full OrigenVincDocumento_MPP descriptor rather than a key and hands it to
            // NombramientosPPrc along with the appointment number.
            return dependencias.DescargarDocumento(numVinculacion, origendocumento);
        }

        /// <summary>
        /// Routed form of DescargarDocumento.
        /// </summary>
        public async Task<Stream?> DescargarDocumentoApi(decimal numVinculacion, OrigenVincDocumento_MPP origendocumento, decimal codEntidad)
        {
            // The whole document descriptor is embedded in the request body as OrigenDocumento.
            var datosEnvio = new RequestNombramientos
            {
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion,
                OrigenDocumento = origendocumento
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // The API response is deserialized directly as a Stream, under endpoint key
                // API_NOMDESCDOCS.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<Stream, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMDESCDOCS");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.DescargarDocumento(numVinculacion, origendocumento);
        }

        /// <summary>
        /// Carga los documentos del origen de una vinculacion;
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <param name="codEntidad"></param>
        public List<OrigenVinculacionDocumento_M>? CargarDocumentos(decimal numVinculacion, decimal codEntidad)
        {
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            // codEntidad is passed both to the constructor and to the query itself.
            return dependencias.CargarDocumentos(numVinculacion, codEntidad);
        }


        /// <summary>
        /// Routed form of CargarDocumentos.
        /// </summary>
        public async Task<List<OrigenVinculacionDocumento_M>?> CargarDocumentosApi(decimal numVinculacion, decimal codEntidad)
        {
            var datosEnvio = new RequestNombramientos
            {
                CodEntidad = codEntidad,
                NumVinculacion = numVinculacion
            };
            var entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI is not null && entidadUsaAPI.CODENTIDAD == codEntidad)
            {
                // Endpoint key API_NOMCARGDOCS.
                var resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<List<OrigenVinculacionDocumento_M>, RequestNombramientos>(MetodosHttpEnum.Post, datosEnvio, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "API_NOMCARGDOCS");
                return resultadoApi;
            }
            using NombramientosPPrc dependencias = new NombramientosPPrc(Motor!, codEntidad);
            return dependencias.CargarDocumentos(numVinculacion, codEntidad);
        }
    }
}
