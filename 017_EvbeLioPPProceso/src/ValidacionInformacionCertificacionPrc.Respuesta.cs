/*
 * Builds the editable response view of an employee's certification and gathers labor and salary
 * histories from several sources. CargarEditarRespuesta first loads the latest certification and
 * histories through the current Motor. Only when no local certification exists and the API switch
 * is on does it call the external service through _certificacionPrc.ClienteHttpPrestaciones.
 * CargarEditarRespuestaConsolidado then keeps one source's lists, filtered by state and entity.
 * The history loaders follow a similar pattern: entity databases reached through their own Motor
 * first, then an optional HTTP call whose results are appended.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.GE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.AH.BD;
using System.Data;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using FiltroViewModel = FendaNo.Modelo.PP.TO.FiltroViewModel_TO;
using PeriodoMes_M = FendaNo.Modelo.PE.PeriodoMes_M;

namespace EvbeLio.PP.Proceso
{
    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        #region Respuesta Certificado
        /// <summary>
        /// Entry point for the response screen. It resolves the current entity from the
        /// certificate's connection, loads local data, falls back to the API when needed and
        /// returns the consolidated view with EsOrigenAPI set.
        /// </summary>
        public EditarViewModel CargarEditarRespuesta(decimal codEmpleado)
        {
            using (var certificacionPrc = new CertificacionPrc(Motor))
            {
                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    var entidades = procesoCertificacionPrc.CargarEntidades();
                    // Maps the connection of the logged-in certificate to its entity code. If no
                    // entity uses that connection, FirstOrDefault yields 0, and later entity
                    // filters then match only rows with entity 0.
                    var codEntidadActual = entidades.Where(x => x.CODCONEXION == Motor.Certificado.Entidad)
                                                    .Select(x => x.CODENTIDAD)
                                                    .FirstOrDefault();
                    // Calls the overload with esApi left false, so the salary history is tied to
                    // the local certification code.
                    var editar = CargarEditarRespuesta(codEmpleado, codEntidadActual, Motor.Certificado.Usuario);

                    // Starts as an empty model so consolidation can read its lists and flags even
                    // when the API is never called.
                    var editarDesdeApi = new EditarViewModel();
                    // The external service is consulted only when no local certification was
                    // found: the overload sets CodCertificacion to 0 when
                    // SeleccionarUltimaCertificacion returns null.
                    if (editar.CodCertificacion == 0)
                    {
                        using (var _prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
                        {
                            // Only the first entity marked USARAPI = "S" is used, and the call
                            // also needs the CERT_HABAPICER setting to be "S" (default "N").
                            var apiEntidad = _prestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                            if (apiEntidad != null && Motor.LeerConfiguracion2("CERT_HABAPICER", "N") == "S")
                            {
                                // Without a stored connection for that entity the API call is
                                // skipped and editarDesdeApi stays empty.
                                var conexion = _prestacionEconomicaBD.SeleccionarConexion(apiEntidad.CODCONEXION);
                                if (conexion != null)
                                {
                                    var uri = ConfigurationManager.AppSettings["UriCargarEditarRespuestaCert"];
                                    var request = new CargarEditarRespuestaCertRequest()
                                    {
                                        CodEmpleado = codEmpleado,
                                        CodEntidadActual = codEntidadActual,
                                        Usuario = Motor.Certificado.Usuario
                                    };
                                    // Sends the employee, the resolved entity and the current
                                    // user, and deserializes the reply as a full EditarViewModel.
                                    editarDesdeApi = _certificacionPrc.ClienteHttpPrestaciones<EditarViewModel, CargarEditarRespuestaCertRequest>(uri, request, conexion);
                                }
                            }
                        }
                    }

                    var consolidado = CargarEditarRespuestaConsolidado(codEmpleado, codEntidadActual, Motor.Certificado.Usuario, editar, editarDesdeApi);
                    // Marked "S" whenever the local lookup had no certification, whether or not
                    // the API request was actually made.
                    consolidado.EsOrigenAPI = editar.CodCertificacion == 0 ? "S" : "N";
                    return consolidado;
                }
            }
        }

        /// <summary>
        /// Builds the view model for one employee from the current database. The esApi flag only
        /// decides whether the salary history is limited to the latest certification.
        /// </summary>
        public EditarViewModel CargarEditarRespuesta(decimal codEmpleado, decimal codEntidadActual, string usuario, bool esApi = false)
        {
            var editar = new EditarViewModel();
            using (var certificacionPrc = new CertificacionPrc(Motor))
            {
                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    editar.CodEmpleado = codEmpleado;
                    var certificacion = certificacionPrc.SeleccionarUltimaCertificacion(codEmpleado);
                    // A missing certification is recorded as 0, the value CargarEditarRespuesta
                    // checks to decide on the API fallback.
                    editar.CodCertificacion = certificacion?.CODCERTIFICACION ?? 0;
                    editar.Empleado = SeleccionarEmpleadoXCodigo(codEmpleado);

                    // Loads the labor history for the employee, passing true and the current
                    // entity code.
                    editar.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista = ObtenerModeloHistoriaLaboralConsolidadaViewModel(editar.CodEmpleado, true, codEntidadActual);

                    // The second argument is always null. The certification code is passed only
                    // when esApi is false, so an API-originated request gets the salary history
                    // without that restriction.
                    editar.HistoriaSalConsolidadaViewModel = ObtenerModeloHistoriaSalConsolidadaViewModel(
                       editar.CodEmpleado,
                       null,
                       esApi ? null : certificacion?.CODCERTIFICACION
                    );

                    editar.HistoriaLabConsolidadaViewModel.CodEntidadActual = codEntidadActual;
                    editar.HistoriaSalConsolidadaViewModel.CodEntidadActual = codEntidadActual;
                    // Support documents are enabled by the HABCARDOC alias in CERCONF, default
                    // "N".
                    editar.TieneDocumentoSoporte = Motor.LeerAliasNumeroEF("CERCONF", "HABCARDOC", "N") == "S" ? true : false;
                    editar.HistoriaLabConsolidadaViewModel.PuedeGestionar = true;
                    editar.HistoriaLabConsolidadaViewModel.EsRespuesta = true;
                    editar.HistoriaSalConsolidadaViewModel.PuedeGestionar = true;
                    editar.HistoriaSalConsolidadaViewModel.EsRespuesta = true;
                    editar.Usuario = usuario;
                }
            }
            return editar;
        }

        /// <summary>
        /// Merges the local and API models into a new one. Each list comes wholly from the local
        /// model when it has a certification (CodCertificacion &gt; 0), otherwise wholly from the
        /// API model; lists are never mixed.
        /// </summary>
        private EditarViewModel CargarEditarRespuestaConsolidado(decimal codEmpleado, decimal codEntidadActual, string usuario, EditarViewModel editar, EditarViewModel editarDesdeApi)
        {
            var consolidado = new EditarViewModel();
            // Only history rows whose state code is one of these four values are copied, for both
            // salary and labor.
            var estadosPermitidosSal = new List<decimal>() { 2, 3, 7, 4 };
            var estadosPermitidosLab = new List<decimal>() { 2, 3, 7, 4 };

            consolidado.CodEmpleado = codEmpleado;
            // Example: local CodCertificacion 0 and API 57 gives 57; local 12 gives 12 whatever
            // the API returned.
            consolidado.CodCertificacion = editar.CodCertificacion == 0 ? editarDesdeApi.CodCertificacion : editar.CodCertificacion;
            consolidado.Empleado = editar.Empleado ?? editarDesdeApi.Empleado;

            if (editar.CodCertificacion > 0)
            {
                // Local labor rows are restricted to the current entity and the allowed states.
                consolidado.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista.AddRange(editar.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista
                                                                                           .Where(x => x.CodEntidad == codEntidadActual
                                                                                                    && estadosPermitidosLab.Contains(x.CodEstadoHistoriaLab)));
            }
            else
            {
                // API labor rows are filtered only by state, not by entity.
                consolidado.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista.AddRange(editarDesdeApi.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista
                                                                                           .Where(x => estadosPermitidosLab.Contains(x.CodEstadoHistoriaLab)));
            }


            if (editar.CodCertificacion > 0)
            {
                consolidado.HistoriaSalConsolidadaViewModel.HistoriaSalarialLista.AddRange(editar.HistoriaSalConsolidadaViewModel.HistoriaSalarialLista
                                                                                            .Where(x => x.CodEntidad == codEntidadActual
                                                                                                     && estadosPermitidosSal.Contains(x.CodEstadoHistoriaSal)));
            }
            else
            {
                // Unlike the labor branch, API salary rows are still filtered by the current
                // entity as well as by state.
                consolidado.HistoriaSalConsolidadaViewModel.HistoriaSalarialLista.AddRange(editarDesdeApi.HistoriaSalConsolidadaViewModel.HistoriaSalarialLista
                                                                                            .Where(x => x.CodEntidad == codEntidadActual
                                                                                                     && estadosPermitidosSal.Contains(x.CodEstadoHistoriaSal)));
            }

            if (editar.CodCertificacion > 0)
            {
                // A null period list is replaced by an empty one so AddRange does not receive
                // null.
                consolidado.HistoriaSalConsolidadaViewModel.PeriodoLista.AddRange(editar.HistoriaSalConsolidadaViewModel.PeriodoLista ?? new List<PeriodoMes_M>());
            }
            else
            {
                consolidado.HistoriaSalConsolidadaViewModel.PeriodoLista.AddRange(editarDesdeApi.HistoriaSalConsolidadaViewModel.PeriodoLista ?? new List<PeriodoMes_M>());
            }

            var listaparaordenar = new List<AuditoriaHistorialSalarial>();
            if (editar.CodCertificacion > 0)
            {
                // The log list comes from the chosen source, with null at any level giving an
                // empty list.
                listaparaordenar = editar.HistoriaSalConsolidadaViewModel?.HistoriaSalarialListaLog?.ToList() ?? new List<AuditoriaHistorialSalarial>();
            }
            else
            {
                listaparaordenar.AddRange(editarDesdeApi.HistoriaSalConsolidadaViewModel.HistoriaSalarialListaLog?.ToList() ?? new List<AuditoriaHistorialSalarial>());
            }
            // Sorts the audit log ascending by FECHAHORA before it is stored on the consolidated
            // model.
            listaparaordenar = listaparaordenar.OrderBy(x => x.FECHAHORA).ToList();

            consolidado.HistoriaLabConsolidadaViewModel.CodEntidadActual = codEntidadActual;
            consolidado.HistoriaSalConsolidadaViewModel.CodEntidadActual = codEntidadActual;
            // Support documents count as enabled if either source enables them.
            consolidado.TieneDocumentoSoporte = editar.TieneDocumentoSoporte || editarDesdeApi.TieneDocumentoSoporte;
            consolidado.HistoriaLabConsolidadaViewModel.PuedeGestionar = true;
            consolidado.HistoriaLabConsolidadaViewModel.EsRespuesta = true;
            consolidado.HistoriaSalConsolidadaViewModel.PuedeGestionar = true;
            consolidado.HistoriaSalConsolidadaViewModel.EsRespuesta = true;
            consolidado.HistoriaSalConsolidadaViewModel.HistoriaSalarialListaLog = listaparaordenar;
            consolidado.Usuario = usuario;
            return consolidado;
        }

        /// <summary>
        /// Checks that codCertificacion is the first item of the queue returned by CargarFiltro
        /// with the second argument false. The permission check for GestionarCertificado runs
        /// before anything else.
        /// </summary>
        private bool EsOrdenValido(decimal codCertificacion)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "S");

            using (var vCertificacionPrc = new CertificacionPrc(Motor))
            {
                // HABORDGES defaults to "S", so queue order is enforced unless the alias is set
                // otherwise. When it is off the method returns true.
                var vHabilitarGestionOrden = Motor.LeerAliasNumero("CERCONF", "HABORDGES", "S") == "S";

                if (vHabilitarGestionOrden)
                {
                    var filtrarModelo = new FiltroViewModel { TipoConsulta = "G" };
                    var vFiltroExterno = vCertificacionPrc.CargarFiltro(filtrarModelo, false);
                    var vOrden = vFiltroExterno != null ? vFiltroExterno.FirstOrDefault() : null;
                    // A null or empty queue, or a different certification at its head, makes the
                    // order invalid.
                    if (vOrden == null || vOrden.CodCertificacion != codCertificacion) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same check as EsOrdenValido, but CargarFiltro is called with its second argument true.
        /// </summary>
        private bool EsOrdenValidoInterno(decimal codCertificacion)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "S");

            using (var vCertificacionPrc = new CertificacionPrc(Motor))
            {
                var vHabilitarGestionOrden = Motor.LeerAliasNumero("CERCONF", "HABORDGES", "S") == "S";

                if (vHabilitarGestionOrden)
                {
                    var filtrarModelo = new FiltroViewModel { TipoConsulta = "G" };
                    var vFiltroInterno = vCertificacionPrc.CargarFiltro(filtrarModelo, true);
                    var vOrden = vFiltroInterno != null ? vFiltroInterno.FirstOrDefault() : null;
                    if (vOrden == null || vOrden.CodCertificacion != codCertificacion) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same check again, with CargarFiltro called as (filter, false, true), so the head of that
        /// list must match codCertificacion.
        /// </summary>
        private bool EsOrdenValidoInternoPendientes(decimal codCertificacion)
        {
            CertificacionPrc.ValidarPermiso(Motor, "GestionarCertificado", "S");

            using (var vCertificacionPrc = new CertificacionPrc(Motor))
            {
                var vHabilitarGestionOrden = Motor.LeerAliasNumero("CERCONF", "HABORDGES", "S") == "S";

                if (vHabilitarGestionOrden)
                {
                    var filtrarModelo = new FiltroViewModel { TipoConsulta = "G" };
                    var vFiltroPendientes = vCertificacionPrc.CargarFiltro(filtrarModelo, false, true);
                    var vOrden = vFiltroPendientes != null ? vFiltroPendientes.FirstOrDefault() : null;
                    if (vOrden == null || vOrden.CodCertificacion != codCertificacion) return false;
                }
            }
            return true;
        }
        #endregion Respuesta Certificado

        #region Metodos Generales

        /// <summary>
        /// Passes straight through to the database layer.
        /// </summary>
        public SituacionLaboral_MPP ObtenerSituacionLaboralEmpleado(decimal codEmpleado)
        {
            return _validacionInformacionBD.ObtenerSituacionLaboralEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns the employee's labor history up to the end of the month before the certification
        /// was created. It uses local entity databases first, then appends any API rows.
        /// </summary>
        public List<HistoriaLaboral_MPP> CargarHistoriaLaboralXEntidad(decimal codEmpleado, decimal codCertificacion)
        {
            using var vPrestacionEconomicaBD = new PrestacionEconomicaBD(Motor);
            var vCertificacion = _certificacionPrc.Seleccionar(codCertificacion);
            // First day of the creation month minus one day. A certification created mid-March
            // gives the last day of February as the cut-off.
            var vFechaFin = new DateTime(vCertificacion.FECHACREACION.Year, vCertificacion.FECHACREACION.Month, 1).AddDays(-1);

            var vHistoriaLaboralListaLocal = CargarHistoriaLaboralXEntidadLocal(codEmpleado, vFechaFin);

            var vApiEntidad = vPrestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            // The API rows are requested only when an entity uses the API and CERT_HABAPILAB is
            // "S" (default "N").
            if (vApiEntidad != null && Motor.LeerConfiguracion2("CERT_HABAPILAB", "N") == "S")
            {
                var vConexionApi = vPrestacionEconomicaBD.SeleccionarConexion(vApiEntidad.CODCONEXION);
                if (vConexionApi != null)
                {
                    var vUriApi = ConfigurationManager.AppSettings["UriCargarHistoraLaboralCert"];

                    var vRequestApi = new CargarHistoriaLaboralCertRequest
                    {
                        CodEmpleado = codEmpleado,
                        FechaFin = vFechaFin
                    };

                    var vHistoriaLaboralListaApi = _certificacionPrc.ClienteHttpPrestaciones<List<HistoriaLaboral_MPP>, CargarHistoriaLaboralCertRequest>(vUriApi, vRequestApi, vConexionApi);

                    // An empty or null API result leaves the local list unchanged; API rows are
                    // appended after the local ones.
                    if (vHistoriaLaboralListaApi != null && vHistoriaLaboralListaApi.Any())
                        vHistoriaLaboralListaLocal.AddRange(vHistoriaLaboralListaApi);
                }
            }
            return vHistoriaLaboralListaLocal;
        }

        /// <summary>
        /// Reads labor history directly from each entity database that does not use the API. Each
        /// of these entities is reached through its own Motor, and absence days are added for each
        /// link.
        /// </summary>
        public List<HistoriaLaboral_MPP> CargarHistoriaLaboralXEntidadLocal(decimal codEmpleado, DateTime fechaFin)
        {
            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var conexiones = _procesoCertificacionPrc.CargarConexiones();

            var clave = "CLAVE_DESENCRIPTACION_PLACEHOLDER";

            var vHistoriaLaboralLista = new List<HistoriaLaboral_MPP>();

            // The SITLABAUS alias (default "0") is passed on to the absence query for every link.
            var situacionLaboralUsar = _procesoCertificacionPrc.SeleccionarAliasSalida("CERCONF", "SITLABAUS", "0");
            // Entities marked USARAPI = "S" are skipped here; their data is fetched over HTTP by
            // the callers.
            foreach (var item in entidades.Where(x => x.USARAPI != "S"))
            {
                // Entities whose connection is missing or not ACTIVA = "S" contribute nothing.
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                if (conexion == null)
                    continue;
                #region CONEXION
                var v_usuario = conexion.USUARIOBD;
                // The stored database password is decrypted with the key above before a
                // Certificado is built from the connection fields.
                var v_clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                var v_cadena = conexion.CADENACONEXION;
                var v_tipo = Convert.ToInt32(conexion.TIPOBD);
                var v_proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                var certificado = new Certificado(v_usuario, v_clave, v_cadena, (EnumProveedorBD)v_proveedor, (EnumTipoBD)v_tipo, conexion.CODCONEXION, "", "", "", 1);

                // A separate Motor per entity runs the queries against that entity's database, but
                // it carries the current user name.
                var vMotor = new Motor(certificado);
                vMotor.Certificado.Usuario = Motor.Certificado.Usuario;
                #endregion CONEXION

                // Loads this entity's labor rows, passing the entity code.
                var vHistoriaLaboralList = CargarHistoriaLaboral(vMotor, codEmpleado, item.CODENTIDAD);

                if (vHistoriaLaboralList != null && vHistoriaLaboralList.Any())
                {
                    using (var certificacionBD = new CertificacionBD(vMotor))
                    {
                        // Only link-change rows with both a link number and a start date get an
                        // absence count.
                        foreach (var hLab in vHistoriaLaboralList.Where(x => x.ESNOVEDADVINCULACION == "S" && x.NUMVINCULACION.HasValue && x.FECHAINI.HasValue))
                        {
                            // The cut-off for each link is fechaFin, moved earlier to the link's
                            // own end date when that comes first; it does not carry over to
                            // later links or entities.
                            var vFechaFinVinculacion = fechaFin;
                            if (hLab.FECHAFIN.HasValue && hLab.FECHAFIN.Value < fechaFin)
                                vFechaFinVinculacion = hLab.FECHAFIN.Value;

                            // Fetches the absence details of the link between its start date and
                            // its cut-off, using the configured labor situation.
                            var vDetAusencias = certificacionBD.CargarVinculacionDetAusencia(hLab.NUMVINCULACION.Value, hLab.FECHAINI.Value, vFechaFinVinculacion, situacionLaboralUsar);

                            if (vDetAusencias != null && vDetAusencias.Any())
                            {
                                // An absence with no end date is counted up to the link's
                                // cut-off. The day counts of all absences in the link are summed
                                // into DIASAUSENCIAS.
                                hLab.DIASAUSENCIAS = vDetAusencias.Select(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? vFechaFinVinculacion))
                                                                  .Sum();
                            }
                        }
                    }
                }

                vHistoriaLaboralLista.AddRange(vHistoriaLaboralList);
            }
            return vHistoriaLaboralLista;
        }

        /// <summary>
        /// Returns salary history from local entity databases and, when CERT_HABAPISAL is "S",
        /// appends rows from the API. acotarHistoria is passed to both sources.
        /// </summary>
        public List<HistoriaSalarial_MPP> CargarHistoriaSalarialXEntidad(decimal codEmpleado, bool acotarHistoria = true)
        {
            using var vPrestacionEconomicaBD = new PrestacionEconomicaBD(Motor);

            var vHistorialSalarialLista = CargarHistoriaSalarialXEntidadLocal(codEmpleado, acotarHistoria);

            var vApiEntidad = vPrestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            if (vApiEntidad != null && Motor.LeerConfiguracion2("CERT_HABAPISAL", "N") == "S")
            {
                var vConexionApi = vPrestacionEconomicaBD.SeleccionarConexion(vApiEntidad.CODCONEXION);
                if (vConexionApi != null)
                {
                    var vUriApi = ConfigurationManager.AppSettings["UriCargarHistoraSalarialCert"];

                    // The labor request type is reused for the salary call; only CodEmpleado and
                    // AcotarHistoria are set.
                    var vRequestApi = new CargarHistoriaLaboralCertRequest
                    {
                        CodEmpleado = codEmpleado,
                        AcotarHistoria = acotarHistoria
                    };

                    var vHistorialSalarialListaApi = _certificacionPrc.ClienteHttpPrestaciones<List<HistoriaSalarial_MPP>, CargarHistoriaLaboralCertRequest>(vUriApi, vRequestApi, vConexionApi);

                    // API rows are added after the local ones only when the call returns a
                    // non-empty list.
                    if (vHistorialSalarialListaApi != null && vHistorialSalarialListaApi.Any())
                        vHistorialSalarialLista.AddRange(vHistorialSalarialListaApi);
                }
            }
            return vHistorialSalarialLista;
        }

        #endregion Metodos Generales
    }
}
