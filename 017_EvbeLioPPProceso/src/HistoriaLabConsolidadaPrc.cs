/*
 * Manages consolidated employment-history records and their review workflow: state changes,
 * motives, observations and attached files, across several entities. Most calls go straight to the
 * HistoriaLabConsolidadaBD held for this Motor. Each method ending in Api first checks, through
 * UsarApiXCodHistoria or UsarApiXCodGestion, whether the record can be found locally. If it can,
 * the local method runs; if not, a request is posted to the remote certification service through
 * CertificacionPrc, provided that service is enabled. Bulk automatic approval holds a per-employee
 * turn between EsperarTurno and BorrarTurno, and some overloads build a separate Motor for the
 * entity that created a record.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using HistoriaLabConsolidadaBD = EvbeLio.PP.BD.HistoriaLabConsolidadaBD;
using FiltroItem = EvbeLio.FM.Modelo.FiltroItem;
using FiltroViewModel = EvbeLio.FM.Modelo.FiltroViewModel;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Thin process layer over HistoriaLabConsolidadaBD. It adds the choice between local and
    /// remote work, resolves the current entity, and sets the rules for which review states are
    /// offered.
    /// </summary>
    public class HistoriaLabConsolidadaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Built in the constructor on the same Motor as the base class, so every local read and
        /// write shares that connection. It is released and set to null in Dispose.
        /// </summary>
        HistoriaLabConsolidadaBD _historiaLabConsolidadaBD;

        /// <summary>
        /// The data-access object is created here, after the base constructor has stored MotorBD.
        /// That is why it can use this.Motor.
        /// </summary>
        public HistoriaLabConsolidadaPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            this._historiaLabConsolidadaBD = new HistoriaLabConsolidadaBD(this.Motor);
        }

        /// <summary>
        /// Disposes the data-access object only on an explicit dispose. The field is nulled on both
        /// paths, so any later call on this instance fails with a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._historiaLabConsolidadaBD.Dispose();
            }
            this._historiaLabConsolidadaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns every consolidated history row for one employee.
        /// SolicitarAprobacionExternaMasiva filters this list further.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado) => this._historiaLabConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado);

        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLaboral) => this._historiaLabConsolidadaBD.Seleccionar(codHistoriaLaboral);

        /// <summary>
        /// Changes only the state code of one consolidated history. No review-log row is written
        /// here; callers such as SolicitarAprobacionExternaMasiva call ActualizarGestion afterwards
        /// for that.
        /// </summary>
        public void ActualizarEstado(decimal codHistoriaLabConsolidada, decimal codEstadoHistoria)
        {
            this._historiaLabConsolidadaBD.ActualizarEstado(codHistoriaLabConsolidada, codEstadoHistoria);
        }

        /// <summary>
        /// Deletes an employee's consolidated histories. When estadosExcluir is given, that list is
        /// passed to the data layer so rows in those states can be kept.
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            this._historiaLabConsolidadaBD.Eliminar(codEmpleado, estadosExcluir);
        }

        /// <summary>
        /// Overwrites an existing consolidated row, identified by codHistoriaLabConsolidada, with
        /// the values from a source HistoriaLaboral_MPP.
        /// </summary>
        public void Actualizar(HistoriaLaboral_MPP modelo, decimal codHistoriaLabConsolidada)
        {
            this._historiaLabConsolidadaBD.Actualizar(modelo, codHistoriaLabConsolidada);
        }

        /// <summary>
        /// Copies a source history into a new consolidated row that starts in the given state. The
        /// enum value is stored as its numeric code.
        /// </summary>
        public void Insertar(HistoriaLaboral_MPP modelo, EnumEstadoHistoriaLab estadoHistoria)
        {
            // Nullable source values get defaults because the consolidated model needs them:
            // codes, salary and absence days become 0, and a missing start date becomes 1 Jan
            // 1900. FECHAFIN and the administrative-act fields are copied as they are, nulls
            // included.
            var modeloHistoria = new HistoriaLabConsolidada_MPP
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO ?? 0,
                NUMVINCULACION = modelo.NUMVINCULACION ?? 0,
                VINCULACIONDET = modelo.VINCULACIONDET ?? 0,
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                CODESTADOHISTORIALAB = (decimal)estadoHistoria,
                CODNOVEDAD = modelo.CODNOVEDAD ?? 0,
                NOVEDAD = modelo.NOVEDAD,
                FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1),
                FECHAFIN = modelo.FECHAFIN,
                BASICO = modelo.BASICO ?? 0,
                BASICOENCARGO = modelo.BASICOENCARGO,
                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS ?? 0,
            };
            // The record is written only through the data layer; the new identifier is not
            // returned to the caller.
            this._historiaLabConsolidadaBD.Insertar(modeloHistoria);
        }

        /// <summary>
        /// Records a review decision for one history. The current entity is resolved first, and the
        /// method throws if it is not configured. A local record is handled by ActualizarGestion;
        /// otherwise the decision is posted to the remote certification service.
        /// </summary>
        public GestionHistoriaLaboral_MPP ActualizarGestionApi(decimal codEmpleado, decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion, bool esSolicitud)
        {
            List<Entidad_MH> listaEntidad;
            Entidad_MH entidadActual;
            using (var certPrc = new ProcesoCertificacionPrc(this.Motor))
            {
                listaEntidad = certPrc.CargarEntidades();
                entidadActual = listaEntidad.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                if (entidadActual == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            // False when esSolicitud is true or the history exists locally for this employee. In
            // that case the decision is stored directly in the local database.
            var usarApi = this.UsarApiXCodHistoria(esSolicitud, codEmpleado, codHistoriaLabConsolidada);
            if (!usarApi) return ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observacion);

            // If the remote call is skipped, this empty response is what the caller gets back.
            // That happens when CERT_HABAPICER is not "S", no entity has USARAPI "S", or that
            // entity has no connection.
            var oRespuesta = new GestionHistoriaLaboral_MPP();
            using (var oProceso = new CertificacionPrc(this.Motor))
            {
                using (var oPrcPrst = new PrestacionEconomicaBD(this.Motor))
                {
                    // Only the first entity flagged USARAPI = "S" is used. Its connection carries
                    // the address and credentials for the HTTP call.
                    var entidad = oPrcPrst.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (this.Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidad != null)
                    {
                        var conexion = oPrcPrst.SeleccionarConexion(entidad.CODCONEXION);
                        if (conexion != null)
                        {
                            // The endpoint comes from appSettings. The request sends the current
                            // user and entity name so the remote side can attribute the change.
                            var url = ConfigurationManager.AppSettings["UriActualizarGestionarLabCert"];
                            var request = new ActualizarGestionLabCertRequest
                            {
                                CodHistoriaLabConsolidada = codHistoriaLabConsolidada,
                                CodEstadoHistoriaLab = codEstadoHistoriaLab,
                                CodMotivoHistoriaLab = codMotivoHistoriaLab,
                                Observacion = observacion,
                                CodEntidadActual = entidadActual.CODENTIDAD,
                                Usuario = this.Motor.Certificado.Usuario,
                                Entidad = this.Motor.Certificado.Entidad
                            };

                            oRespuesta = oProceso.ClienteHttpPrestaciones<GestionHistoriaLaboral_MPP, ActualizarGestionLabCertRequest>(url, request, conexion);
                        }
                    }
                }
            }

            // The remote response is returned unchanged, or the empty object when no call was
            // made.
            return oRespuesta;
        }

        /// <summary>
        /// Local review update. The current entity is resolved again from the certificate's
        /// connection name, and its CODENTIDAD is stored as the entity that made the decision.
        /// </summary>
        public GestionHistoriaLaboral_MPP ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion)
        {
            List<Entidad_MH> listaEntidad;
            Entidad_MH entidadActual;
            using (var certPrc = new ProcesoCertificacionPrc(this.Motor))
            {
                listaEntidad = certPrc.CargarEntidades();
                entidadActual = listaEntidad.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                if (entidadActual == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            // The data layer both saves the review and returns it as a GestionHistoriaLaboral_MPP.
            var resultado = this._historiaLabConsolidadaBD.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observacion, entidadActual.CODENTIDAD);
            return resultado;
        }

        /// <summary>
        /// Applies a review decision on the database of the entity that created the history. Its
        /// user and entity name come from the arguments, not from this Motor's certificate.
        /// </summary>
        public GestionHistoriaLaboral_MPP ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion, decimal codEntidadActual, string usuario, string entidad)
        {
            var historia = Seleccionar(codHistoriaLabConsolidada);
            // The creating entity is identified by CODCONEXIONCREACION of the stored history. A
            // Motor is then built for that entity's connection under the given user.
            var motorEntidad = ObtenerMotorEntidadXCertificado(historia.CODCONEXIONCREACION, usuario);
            // A blank observation is replaced by the CERT_APRAUTLAB message read from the target
            // entity. The bulk overload relies on this when it passes an empty string.
            if (String.IsNullOrWhiteSpace(observacion)) observacion = motorEntidad.LeerMensajePrestacion("CERT_APRAUTLAB", "Aprobado automático");

            // A fresh data-access object on the other entity's Motor, so the write goes to that
            // database instead of this instance's one.
            using (var lHBD = new HistoriaLabConsolidadaBD(motorEntidad))
            {
                return lHBD.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observacion, codEntidadActual, usuario, entidad);
            }
        }

        /// <summary>
        /// Builds a Motor for another entity. The entity is found by connection name, then its
        /// connection row supplies the database user, the encrypted password, the connection
        /// string, the database type and the provider.
        /// </summary>
        private Motor ObtenerMotorEntidadXCertificado(string entidadNombre, string usuario)
        {
            List<Entidad_MH> listaEntidad;
            List<Conexion_MH> listaConexion;
            using (var certPrc = new ProcesoCertificacionPrc(this.Motor))
            {
                listaEntidad = certPrc.CargarEntidades();
                listaConexion = certPrc.CargarConexiones();
                // Both lookups throw the same "entity not configured" message, so a missing entity
                // and a missing connection look alike to the caller.
                var entidad = listaEntidad.FirstOrDefault(x => x.CODCONEXION == entidadNombre);
                if (entidad == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

                var conexion = listaConexion.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION);
                if (conexion == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

                var llave = "LLAVE_DESENCRIPTACION_PLACEHOLDER";
                var usuarioBD = conexion.USUARIOBD;
                // The stored database password is decrypted with llave before it goes into the
                // certificate.
                var claveBD = SeguridadBD.Desencriptar(conexion.CLAVEBD, llave);
                var cadenaConexion = conexion.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                // TIPOBD and PROVEEDORBD are stored as text or numbers and are converted to int,
                // then cast to the engine's enums. The remaining certificate fields are passed as
                // empty strings and decimal.One.
                var cert = new Certificado(usuarioBD, claveBD, cadenaConexion, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, entidad.CODCONEXION, String.Empty, String.Empty, String.Empty, decimal.One);
                // The object initializer sets Usuario on the Certificado the new Motor exposes, so
                // actions are attributed to the requesting user.
                return new Motor(cert) { Certificado = { Usuario = usuario } };
            }

        }
        /// <summary>
        /// Passes the filter straight to the data layer and returns the filter items it produces
        /// for the entity.
        /// </summary>
        public List<FiltroItem> CargarValidarFiltroItem(decimal codEntidad, FiltroViewModel filtro)
        {
            return this._historiaLabConsolidadaBD.CargarValidarFiltroItem(codEntidad, filtro);
        }

        /// <summary>
        /// Loads the review screen data for one history. A local record is read with
        /// GestionarHistoriaLabSolicitud; otherwise the view model is fetched from the remote
        /// service under the same enabling conditions as ActualizarGestionApi.
        /// </summary>
        public GestionarHistoriaLabViewModel GestionarHistoriaLabSolicitudApi(decimal codEmpleado, decimal codHistoriaLabConsolidada, bool esSolicitud)
        {
            List<Entidad_MH> listaEntidad;
            Entidad_MH entidadActual;
            using (var certPrc = new ProcesoCertificacionPrc(this.Motor))
            {
                listaEntidad = certPrc.CargarEntidades();
                entidadActual = listaEntidad.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                if (entidadActual == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            var usarApi = this.UsarApiXCodHistoria(esSolicitud, codEmpleado, codHistoriaLabConsolidada);
            if (!usarApi) return GestionarHistoriaLabSolicitud(codHistoriaLabConsolidada, entidadActual.CODENTIDAD);

            // Returned empty when the remote call is skipped.
            var oRespuesta = new GestionarHistoriaLabViewModel();
            using (var oProceso = new CertificacionPrc(this.Motor))
            {
                using (var oPrcPrst = new PrestacionEconomicaBD(this.Motor))
                {
                    var entidad = oPrcPrst.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (this.Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidad != null)
                    {
                        var conexion = oPrcPrst.SeleccionarConexion(entidad.CODCONEXION);
                        if (conexion != null)
                        {
                            // This request carries only the history code and the current entity
                            // code; no user or entity name is sent.
                            var url = ConfigurationManager.AppSettings["UriGestionarHistoriaLabCert"];
                            var request = new GestionarHistoriaLabCertRequest
                            {
                                CodHistoriaLabConsolidada = codHistoriaLabConsolidada,
                                CodEntidadActual = entidadActual.CODENTIDAD
                            };

                            oRespuesta = oProceso.ClienteHttpPrestaciones<GestionarHistoriaLabViewModel, GestionarHistoriaLabCertRequest>(url, request, conexion);
                        }

                    }
                }
            }

            return oRespuesta;
        }

        /// <summary>
        /// Builds the review view model. It holds the registering entity, the current entity, the
        /// current state and the list of earlier review entries, which screens compare to decide
        /// which actions to offer.
        /// </summary>
        public GestionarHistoriaLabViewModel GestionarHistoriaLabSolicitud(decimal codHistoriaLabConsolidada, decimal codEntidadActual)
        {
            var modelo = new GestionarHistoriaLabViewModel();

            var modeloHistoria = Seleccionar(codHistoriaLabConsolidada);
            // Throws instead of returning an empty model, so callers never see a view model for a
            // record that does not exist.
            if (modeloHistoria == null) throw new ApplicationException($"No se encontró un registro de historia con el identificador {codHistoriaLabConsolidada}");

            modelo.CodHistoriaLabConsolidada = modeloHistoria.CODHISTORIALABCONSOLIDADA;
            modelo.CodEntidadRegistro = modeloHistoria.CODENTIDAD;
            modelo.CodEntidadActual = codEntidadActual;
            modelo.CodEstadoActual = modeloHistoria.CODESTADOHISTORIALAB;
            modelo.GestionarHistoriaLabLista = this._historiaLabConsolidadaBD.SeleccionarGestionHistoriaLabConsolidada(codHistoriaLabConsolidada);

            return modelo;
        }

        /// <summary>
        /// Renames or relocates a file attached to a review entry. The local or remote choice is
        /// made from the review-entry code, not the history code.
        /// </summary>
        public void ActualizarGestionArchivoApi(decimal codEmpleado, decimal codGestionHistoriaLab, string ruta, string nombreActual, string nuevoNombre, bool esSolicitud)
        {
            // False when esSolicitud is true or the review entry is found locally for this
            // employee.
            var usarApi = this.UsarApiXCodGestion(esSolicitud, codEmpleado, codGestionHistoriaLab);
            if (!usarApi)
            {
                this.ActualizarGestionArchivo(codGestionHistoriaLab, ruta, nombreActual, nuevoNombre);
                return;
            }

            using (var oProceso = new CertificacionPrc(this.Motor))
            {
                using (var oPrcPrst = new PrestacionEconomicaBD(this.Motor))
                {
                    var entidad = oPrcPrst.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (this.Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidad != null)
                    {
                        var conexion = oPrcPrst.SeleccionarConexion(entidad.CODCONEXION);
                        if (conexion != null)
                        {
                            var url = ConfigurationManager.AppSettings["UriActualizarGestionarArchivoLabCert"];
                            var request = new ActualizarGestionArchivoLabCertRequest
                            {
                                CodGestionHistoriaLab = codGestionHistoriaLab,
                                Ruta = ruta,
                                NombreActual = nombreActual,
                                NuevoNombre = nuevoNombre
                            };

                            // The CertResponse result is discarded, so nothing returned by the
                            // remote service reaches the caller.
                            oProceso.ClienteHttpPrestaciones<CertResponse, ActualizarGestionArchivoLabCertRequest>(url, request, conexion);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Local path for the attached file: stores the new route and file name for the review
        /// entry.
        /// </summary>
        public void ActualizarGestionArchivo(decimal codGestionHistoriaLab, string ruta, string nombreActual, string nuevoNombre)
        {
            this._historiaLabConsolidadaBD.ActualizarGestionArchivo(codGestionHistoriaLab, ruta, nombreActual, nuevoNombre);
        }

        /// <summary>
        /// Returns the states a user may pick from the full state list, using flags built from the
        /// inputs. The inconsistency state 7 is always allowed.
        /// </summary>
        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoGestion(decimal codEntidadRegistro, decimal codEntidadActual, bool esSolicitud, bool esRespuesta, bool esDocente)
        {
            var opcionAprobar = false;
            var opcionSolicitar = false;
            var opcionDevolver = false;
            var opcionInconsistencia = false;

            var lista = SeleccionarEstadoLista();

            // Approval (states 2 and 8) is offered only when the current entity is the one that
            // registered the history.
            if (codEntidadRegistro == codEntidadActual)
                opcionAprobar = true;

            opcionInconsistencia = true;

            // A teacher record never gets the approval states, even when both entities match.
            if (esDocente)
            {
                opcionAprobar = false;
                opcionInconsistencia = true;
            }

            // Example: registered by 10 and viewed by 20 with esSolicitud gives states 4 and 7.
            // Registered by 10 and viewed by 10 with esSolicitud and esRespuesta gives 2, 8, 5 and
            // 7, because the first branch fails and the response branch adds 5.
            if (esSolicitud && codEntidadRegistro != codEntidadActual)
                opcionSolicitar = true;
            else if (esRespuesta)
                opcionDevolver = true;

            // Keeps only the state codes allowed by the flags. A state appears once even if
            // several flags allow it.
            lista = lista.Where(x => (opcionAprobar && x.CODESTADOHISTORIALAB == 2) || (opcionAprobar && x.CODESTADOHISTORIALAB == 8) || (opcionSolicitar && x.CODESTADOHISTORIALAB == 4) || (opcionDevolver && x.CODESTADOHISTORIALAB == 5) || (opcionInconsistencia && x.CODESTADOHISTORIALAB == 7)).ToList();
            return lista;
        }


        /// <summary>
        /// States 2, 3 and 4 make the review form read-only. Every other code can still be edited.
        /// </summary>
        public bool EsSoloLecturaGestion(decimal codEstadoActual)
        {
            return codEstadoActual == 2 || codEstadoActual == 3 || codEstadoActual == 4;
        }

        public bool EsSoloLecturaGestionRespuesta(decimal codEstadoActual)
        {
            return codEstadoActual == 2 || codEstadoActual == 3 || codEstadoActual == 5 || codEstadoActual != 4;
        }

        /// <summary>
        /// Motives depend on the chosen state, so the motive list must be reloaded whenever the
        /// state changes.
        /// </summary>
        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaLab) => this._historiaLabConsolidadaBD.SeleccionarMotivoLista(codEstadoHistoriaLab);

        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista() => this._historiaLabConsolidadaBD.SeleccionarEstadoLista();

        /// <summary>
        /// Deletes by a list of consolidated history codes. This differs from the per-employee
        /// Eliminar overload.
        /// </summary>
        public void Eliminar(List<decimal> codHistoriaLabConsolidadaLista) => this._historiaLabConsolidadaBD.Eliminar(codHistoriaLabConsolidadaLista);

        /// <summary>
        /// Bulk automatic approval. Only the first history in the list decides whether the local or
        /// the remote path is used, so the list is expected to hold records of the same kind.
        /// </summary>
        public void ActualizarGestionMasivoAutomaticoApi(decimal codEmpleado, List<decimal> historiasLaborales, bool esSolicitud)
        {
            List<Entidad_MH> listaEntidad;
            Entidad_MH entidadActual;
            using (var certPrc = new ProcesoCertificacionPrc(this.Motor))
            {
                listaEntidad = certPrc.CargarEntidades();
                entidadActual = listaEntidad.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                if (entidadActual == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            // FirstOrDefault gives 0 for an empty list, so the local lookup runs with code 0.
            var usarApi = this.UsarApiXCodHistoria(esSolicitud, codEmpleado, historiasLaborales.FirstOrDefault());
            if (!usarApi)
            {
                this.ActualizarGestionMasivoAutomatico(historiasLaborales, entidadActual.CODENTIDAD);
                return;
            }

            using (var oProceso = new CertificacionPrc(this.Motor))
            {
                using (var oPrcPrst = new PrestacionEconomicaBD(this.Motor))
                {
                    var entidad = oPrcPrst.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (this.Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidad != null)
                    {
                        var conexion = oPrcPrst.SeleccionarConexion(entidad.CODCONEXION);
                        if (conexion != null)
                        {
                            // Unlike the other remote calls, this endpoint is read from
                            // LABCERT_GESM_APIURI, with a built-in relative path as the default.
                            var url = this.Motor.LeerConfiguracion2("LABCERT_GESM_APIURI", "api/Certificacion/V1/ActualizarGestionMasivoAutomaticoLab");
                            var request = new GestionMasivaLabCertRequest
                            {
                                HistoriasLaborales = historiasLaborales,
                                CodEntidadActual = entidadActual.CODENTIDAD,
                                Usuario = this.Motor.Certificado.Usuario,
                                Entidad = this.Motor.Certificado.Entidad
                            };

                            oProceso.ClienteHttpPrestaciones<CertResponse, GestionMasivaLabCertRequest>(url, request, conexion);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Approves every listed history in the local database, setting state 2 and motive 1. The
        /// employee's ProcesoMasivo turn is held throughout, so concurrent bulk runs for the same
        /// employee and entity wait in line.
        /// </summary>
        public void ActualizarGestionMasivoAutomatico(List<decimal> historiasLaborales, decimal codEntidad)
        {
            using (var oProceso = new ProcesoCertificacionPrc(this.Motor))
            {
                // The employee for the turn is taken from the first history in the list. The list
                // is assumed to belong to a single employee.
                var historiaLab = this._historiaLabConsolidadaBD.Seleccionar(historiasLaborales != null ? historiasLaborales.FirstOrDefault() : 0);
                try
                {
                    // Blocks until this employee's bulk-process turn is free. It must run before
                    // any update, and every exit path releases it.
                    oProceso.EsperarTurno(historiaLab.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.ProcesoMasivo);

                    var mensajeAutomatico = this.Motor.LeerMensajePrestacion("CERT_APRAUTLAB", "Aprobado automático");
                    // When PPCERT_GESAUTLAB is "S" the configured approval message is stored.
                    // Otherwise the literal code "GESAUTNA" is stored as the observation.
                    var activarMensajeDefaultMasivo = this.Motor.LeerConfiguracion2("PPCERT_GESAUTLAB", "N") == "S";

                    // Each item goes through the four-argument ActualizarGestion, which resolves
                    // the current entity again for every record.
                    foreach (var codHistoriaLabConsolidada in historiasLaborales)
                        this.ActualizarGestion(codHistoriaLabConsolidada, 2, 1, activarMensajeDefaultMasivo ? mensajeAutomatico : "GESAUTNA");
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    // Runs on success and on failure, so a failed update never leaves the turn
                    // held.
                    oProceso.BorrarTurno(historiaLab.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.ProcesoMasivo);
                }
            }
        }


        /// <summary>
        /// Remote-side variant of the bulk approval. Each history is updated in the database of the
        /// entity that created it, on behalf of the given user and entity.
        /// </summary>
        public void ActualizarGestionMasivoAutomatico(List<decimal> historiasLaborales, decimal codEntidadActual, string usuario, string entidad)
        {
            using (var oProceso = new ProcesoCertificacionPrc(this.Motor))
            {
                var historiaLab = this._historiaLabConsolidadaBD.Seleccionar(historiasLaborales != null ? historiasLaborales.FirstOrDefault() : 0);
                try
                {
                    oProceso.EsperarTurno(historiaLab.CODEMPLEADO, codEntidadActual, EnumCertificacionControlTipo.ProcesoMasivo);

                    // Here the flag picks an empty observation instead of a message. The
                    // seven-argument ActualizarGestion then fills in the target entity's own
                    // CERT_APRAUTLAB text.
                    var activarMensajeDefaultMasivo = this.Motor.LeerConfiguracion2("PPCERT_GESAUTLAB", "N") == "S";

                    // Convert.ToInt64 truncates any fraction of the code before it is widened back
                    // to decimal for the call.
                    foreach (var codHistoriaLabConsolidada in historiasLaborales)
                        this.ActualizarGestion(Convert.ToInt64(codHistoriaLabConsolidada), 2, 1, activarMensajeDefaultMasivo ? "" : "GESAUTNA", codEntidadActual, usuario, entidad);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    oProceso.BorrarTurno(historiaLab.CODEMPLEADO, codEntidadActual, EnumCertificacionControlTipo.ProcesoMasivo);
                }
            }
        }

        /// <summary>
        /// Requests approval from the registering entity for every history of the employee that
        /// came from another entity and is in state 1 or 6.
        /// </summary>
        public void SolicitarAprobacionExternaMasiva(decimal codEmpleado, decimal codEntidadActual)
        {
            // Histories registered by the current entity, or in any other state, are left
            // unchanged.
            var historiasLaboral = this.SeleccionarListaXEmpleado(codEmpleado).Where(x => x.CODENTIDAD != codEntidadActual).Where(x => x.CODESTADOHISTORIALAB == 1 || x.CODESTADOHISTORIALAB == 6).ToList();

            foreach (var modeloHistoria in historiasLaboral)
            {
                var nuevoEstado = 4M;
                this.ActualizarEstado(modeloHistoria.CODHISTORIALABCONSOLIDADA, nuevoEstado);
                // Each record moves to state 4 and gets a review entry with motive 3 and a fixed
                // message. ActualizarEstado runs first, so the state has changed before the entry
                // is logged.
                this.ActualizarGestion(modeloHistoria.CODHISTORIALABCONSOLIDADA, nuevoEstado, 3, "Se solicita la aprobacion de la novedad");
            }
        }

        /// <summary>
        /// Local records win: returns true only when the call is not a request and no history with
        /// this code is found for the employee.
        /// </summary>
        private bool UsarApiXCodHistoria(bool esSolicitud, decimal codEmpleado, decimal codHistoriaLabConsolidada)
        {
            if (esSolicitud) return false;

            var historiaLabe = this._historiaLabConsolidadaBD.Seleccionar(codHistoriaLabConsolidada, codEmpleado);
            if (historiaLabe != null) return false;

            return true;
        }

        /// <summary>
        /// The same rule as UsarApiXCodHistoria, applied to a review-entry code instead of a
        /// history code.
        /// </summary>
        private bool UsarApiXCodGestion(bool esSolicitud, decimal codEmpleado, decimal codGestionHistoriaLab)
        {
            if (esSolicitud) return false;

            var historiaLabApi = this._historiaLabConsolidadaBD.SeleccionGestionHistoriaLabConsolidada(codGestionHistoriaLab, codEmpleado);
            if (historiaLabApi != null) return false;

            return true;
        }

        /// <summary>
        /// Escalates the employee's histories to codEntidad in one data-layer call, recording the
        /// observations and the entity doing the escalation.
        /// </summary>
        public void EscalarHistorialLaboralMasivo(decimal codEmpleado, decimal codEntidad, string observaciones)
        {
            decimal codigoEntidadActual = this.ObtenerCodigoEntidadActual();
            this._historiaLabConsolidadaBD.EscalarHistorialLaboralMasivo(codEmpleado, codEntidad, observaciones, codigoEntidadActual);
        }

        /// <summary>
        /// Reads CODENTIDAD from ENTIDAD_TH for the row whose connection name matches the
        /// certificate's entity. The name is quoted through Motor.Sql.Cadena before it is added to
        /// the query text.
        /// </summary>
        private decimal ObtenerCodigoEntidadActual()
        {
            return Convert.ToDecimal(this.Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + this.Motor.Sql.Cadena(this.Motor.Certificado.Entidad), 0));
        }
    }
}
