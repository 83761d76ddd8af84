/*
 * Manages an employee's consolidated salary history records: reading them, changing their state,
 * inserting, adding, deleting and escalating them, and recording approval "gestión" entries
 * against them. Most public operations first find the current entidad. They take the list from
 * ProcesoCertificacionPrc.CargarEntidades and match its CODCONEXION to Motor.Certificado.Entidad.
 * UsarApiXCodHistoria or UsarApiXCodGestion then decides whether to work on the local database
 * through the shared _historiaSalConsolidadaBD or to send a request through
 * CertificacionPrc.ClienteHttpPrestaciones. Mass approval and escalation run their per-record work
 * between EsperarTurno and BorrarTurno for the employee of the first record. Calls that carry a
 * usuario or esApi build a separate Motor for the certification's entidad with
 * ObtenerMotorEntidadXCertificado and use a new HistoriaSalConsolidadaBD on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Configuration;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Uses the Motor inherited from BasePrc and hands that same Motor to every helper Prc and BD
    /// object it creates, except where a Motor for another entidad is built explicitly.
    /// </summary>
    public class HistoriaSalConsolidadaPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor and released in Dispose. Most methods go through it, while
        /// operations aimed at another entidad's database open their own HistoriaSalConsolidadaBD
        /// instead.
        /// </summary>
        private HistoriaSalConsolidadaBD _historiaSalConsolidadaBD;
        public HistoriaSalConsolidadaPrc(Motor MotorBD) : base(MotorBD)
        {
            _historiaSalConsolidadaBD = new HistoriaSalConsolidadaBD(Motor);
        }

        /// <summary>
        /// Managed disposal of the BD object happens only when disposing is true, but the reference
        /// is cleared in both cases. Any method that uses the field after Dispose fails on the null
        /// reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _historiaSalConsolidadaBD.Dispose();
            }
            _historiaSalConsolidadaBD = null;
            base.Dispose(disposing);
        }

        public List<HistoriaSalConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _historiaSalConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado);
        }

        public HistoriaSalConsolidada_MPP Seleccionar(decimal codHistoriaSalarial)
        {
            return _historiaSalConsolidadaBD.Seleccionar(codHistoriaSalarial);
        }

        /// <summary>
        /// Actualiza el estado de la historia salarial
        /// </summary>
        /// <param name="codHistoriaConsolidada">Código de la historia salarial</param>
        /// <param name="codEstadoHistoria">Código del estado de la historia</param>
        public void ActualizarEstado(decimal codHistoriaConsolidada, decimal codEstadoHistoria)
        {
            _historiaSalConsolidadaBD.ActualizarEstado(codHistoriaConsolidada, codEstadoHistoria);
        }

        /// <summary>
        /// Eliminar la historia salarial de un empleado, excluyendo los estados indicados
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            _historiaSalConsolidadaBD.Eliminar(codEmpleado, estadosExcluir);
        }

        /// <summary>
        /// Actualiza la historia salarial
        /// </summary>
        public void Actualizar(HistoriaSalarial_MPP modelo, decimal codHistoriaSalConsolidada)
        {
            _historiaSalConsolidadaBD.Actualizar(modelo, codHistoriaSalConsolidada);
        }

        /// <summary>
        /// Insertar la historia salarial consolidada
        /// </summary>
        public void Insertar(HistoriaSalarial_MPP modelo, EnumEstadoHistoriaSal estadoHistoria)
        {
            // Copies the fields of the salary history model into a consolidated record. A null
            // FECHAINI or FECHAFIN becomes 1 January 1900 and a null BASICO becomes 0. For
            // example, a model with FECHAFIN null and BASICO null is stored with FECHAFIN
            // 1900-01-01 and BASICO 0. The state is the enum value cast to decimal.
            var modeloHistoriaSalCon = new HistoriaSalConsolidada_MPP()
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO,
                FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 01, 01),
                FECHAFIN = modelo.FECHAFIN ?? new DateTime(1900, 01, 01),
                NUMVINCULACION = modelo.NUMVINCULACION,
                GRADO = modelo.GRADO,
                CODCONCEPTO = modelo.CODCONCEPTO,
                CONCEPTO = modelo.CONCEPTO,
                VALOR = modelo.VALOR,
                BASICO = modelo.BASICO ?? 0,
                TIPOCONCEPTO = modelo.TIPOCONCEPTO,
                TIPO = modelo.TIPO,
                CODESTADOHISTORIASAL = (decimal)estadoHistoria
            };

            _historiaSalConsolidadaBD.Insertar(modeloHistoriaSalCon);
        }

        /// <summary>
        /// Only the first code in historiasSalariales decides between the local and API routes. An
        /// empty list passes 0 to UsarApiXCodHistoria, and a null list throws at FirstOrDefault.
        /// </summary>
        public void ActualizarGestionMasivoAutomaticoApi(decimal codEmpleado, List<decimal> historiasSalariales, bool esSolicitud)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                // The current entidad is the one whose CODCONEXION equals the Entidad of the
                // Motor's Certificado. With no match, the method throws before any record is
                // touched.
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            bool usarApi = UsarApiXCodHistoria(esSolicitud, codEmpleado, historiasSalariales.FirstOrDefault());
            if (!usarApi)
            {
                // The local route approves the records under the current entidad's CODENTIDAD.
                // ActualizarGestionMasivoAutomatico requires that this code equals the entidad of
                // the first record.
                ActualizarGestionMasivoAutomatico(historiasSalariales, entidadActual.CODENTIDAD);
            }
            else
            {
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        // The API route needs an entidad flagged USARAPI "S", and CERT_HABAPICER
                        // must read "S". If either is missing, or the connection lookup returns
                        // null, the method returns without sending anything and without raising an
                        // error.
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x=> x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                // The URI comes from the SALCERT_GESM_APIURI setting with an empty
                                // default. The request carries the list, the current entidad code
                                // and the Usuario and Entidad of this Motor's Certificado.
                                string uriActualizarGestionMasivaSalCert = Motor.LeerConfiguracion2("SALCERT_GESM_APIURI", "");
                                GestionMasivaSalCertRequest gestionMasVM = new GestionMasivaSalCertRequest
                                {
                                    HistoriasSalariales = historiasSalariales,
                                    CodEntidadActual = entidadActual.CODENTIDAD,
                                    Usuario = Motor.Certificado.Usuario,
                                    Entidad = Motor.Certificado.Entidad
                                };
                                prcCertificacion.ClienteHttpPrestaciones<CertResponse, GestionMasivaSalCertRequest>(uriActualizarGestionMasivaSalCert, gestionMasVM, conexion);
                            }
                        }
                    }
                }
            }
        }


		/// <summary>
		/// Has no API branch. After resolving the current entidad, it always escalates locally.
		/// </summary>
		public void EscalarGestionMasivoAutomaticoApi(List<decimal> historiasSalariales)
		{
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            EscalarGestionMasivoAutomatico(historiasSalariales, entidadActual.CODENTIDAD);
        }

        /// <summary>
        /// The employee used for the turn lock is taken from the first record. A null list makes it
        /// look up code 0.
        /// </summary>
        public void ActualizarGestionMasivoAutomatico(List<decimal> historiasSalariales, decimal codEntidad)
        {
            /* PARA ESPERAR TURNO Y BLOQUEAR */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                HistoriaSalConsolidada_MPP modelo = _historiaSalConsolidadaBD.Seleccionar(
                        historiasSalariales != null ? historiasSalariales.FirstOrDefault() : 0);
                // Only the first record's entidad is compared with codEntidad before any of the
                // records are approved.
                if (modelo.CODENTIDAD != codEntidad)
                    throw new ApplicationException("No puede aprobar registros de otra entidad");
                try
                {
                    // EsperarTurno is inside the try, so BorrarTurno in finally releases the
                    // employee's Salarial turn even if waiting, reading settings or any single
                    // approval throws.
                    prcCert.EsperarTurno(modelo.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.Salarial);
                    // When PPCERT_GESAUTSAL is "S", each approval gets the CERT_APRAUTSAL message,
                    // which defaults to "Aprobado automático". Otherwise it gets the literal
                    // "GESAUTNA". Every record is set to Aprobado with motivo 1 through the
                    // four-argument ActualizarGestion, which reloads the entidad list once per
                    // record.
                    string aprobAutomatico = Motor.LeerMensajePrestacion("CERT_APRAUTSAL", "Aprobado automático");
                    bool gesAutNa = Motor.LeerConfiguracion2("PPCERT_GESAUTSAL", "N") == "S";
                    foreach (decimal codHistoriaSalConsolidada in historiasSalariales)
                        ActualizarGestion(codHistoriaSalConsolidada, (decimal)EnumEstadoHistoriaSal.Aprobado, 1, gesAutNa ? aprobAutomatico : "GESAUTNA");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    prcCert.BorrarTurno(modelo.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.Salarial);
                }
            }
        }

		/// <summary>
		/// Same turn handling as ActualizarGestionMasivoAutomatico, but without the entidad check.
		/// Each record is moved to ENVIADO_NO_APROBADO through EscalarHistorialSalarial.
		/// </summary>
		public void EscalarGestionMasivoAutomatico(List<decimal> historiasSalariales, decimal codEntidad)
		{
            /* PARA ESPERAR TURNO Y BLOQUEAR */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                HistoriaSalConsolidada_MPP modelo = _historiaSalConsolidadaBD.Seleccionar(
                        historiasSalariales != null ? historiasSalariales.FirstOrDefault() : 0);
                try
                {
                    prcCert.EsperarTurno(modelo.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.Salarial);
                    bool gesAutNa = Motor.LeerConfiguracion2("PPCERT_GESAUTSAL", "N") == "S";
                    foreach (decimal codHistoriaSalConsolidada in historiasSalariales)
                        EscalarHistorialSalarial(codHistoriaSalConsolidada, (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    prcCert.BorrarTurno(modelo.CODEMPLEADO, codEntidad, EnumCertificacionControlTipo.Salarial);
                }
            }

        }

        /// <summary>
        /// Variant for calls made on behalf of another user and entidad. There is no entidad check.
        /// The observation is "" when PPCERT_GESAUTSAL is "S" and "GESAUTNA" otherwise. The empty
        /// string is later replaced by the CERT_APRAUTSAL message read through the target entidad's
        /// Motor.
        /// </summary>
        public void ActualizarGestionMasivoAutomatico(List<decimal> historiasSalariales, decimal codEntidadActual, string usuario, string entidad)
        {
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                HistoriaSalConsolidada_MPP modelo = _historiaSalConsolidadaBD.Seleccionar(
                        historiasSalariales != null ? historiasSalariales.FirstOrDefault() : 0);
                try
                {
                    prcCert.EsperarTurno(modelo.CODEMPLEADO, codEntidadActual, EnumCertificacionControlTipo.Salarial);
                    bool gesAutNa = Motor.LeerConfiguracion2("PPCERT_GESAUTSAL", "N") == "S";
                    // Convert.ToInt64 drops any fractional part of the code before it is widened
                    // back to decimal for the call. For example, 12 stays 12.
                    foreach (decimal codHistoriaSalConsolidada in historiasSalariales)
                        ActualizarGestion(Convert.ToInt64(codHistoriaSalConsolidada), (decimal)EnumEstadoHistoriaSal.Aprobado, 1, gesAutNa ? "" : "GESAUTNA", codEntidadActual, usuario, entidad);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    prcCert.BorrarTurno(modelo.CODEMPLEADO, codEntidadActual, EnumCertificacionControlTipo.Salarial);
                }
            }

        }

        /// <summary>
        /// Returns the BD result on the local route. On the API route it returns the deserialized
        /// response, or an empty GestionHistoriaSalarial_MPP (not null) when the API prerequisites
        /// are not met.
        /// </summary>
        public GestionHistoriaSalarial_MPP ActualizarGestionApi(decimal codEmpleado, decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, decimal codMotivoHistoriaSal, string observacion, bool esSolicitud)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            bool usarApi = UsarApiXCodHistoria(esSolicitud, codEmpleado, codHistoriaSalConsolidada);
            if (!usarApi)
                return ActualizarGestion(codHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observacion);
            else
            {
                var respuesta = new GestionHistoriaSalarial_MPP();
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                // Unlike the methods that read settings through Motor, this URI
                                // comes from the application's AppSettings key
                                // UriActualizarGestionarSalCert.
                                string uriActualizarGestionarSalCert = ConfigurationManager.AppSettings["UriActualizarGestionarSalCert"];
                                ActualizarGestionSalCertRequest agVM = new ActualizarGestionSalCertRequest
                                {
                                    CodHistoriaSalConsolidada = codHistoriaSalConsolidada,
                                    CodEstadoHistoriaSal = codEstadoHistoriaSal,
                                    CodMotivoHistoriaSal = codMotivoHistoriaSal,
                                    Observacion = observacion,
                                    CodEntidadActual = entidadActual.CODENTIDAD,
                                    Usuario = Motor.Certificado.Usuario,
                                    Entidad = Motor.Certificado.Entidad
                                };
                                respuesta = prcCertificacion.ClienteHttpPrestaciones<GestionHistoriaSalarial_MPP, ActualizarGestionSalCertRequest>(uriActualizarGestionarSalCert, agVM, conexion);
                            }
                        }
                    }
                }
                return respuesta;
            }
        }

        /// <summary>
        /// Records a state change for one history under the current entidad's CODENTIDAD and
        /// returns the gestión row produced by the BD layer.
        /// </summary>
        public GestionHistoriaSalarial_MPP ActualizarGestion(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, decimal codMotivoHistoriaSal, string observacion)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            /* LA BASE PARA REGISTRAR LA GESTION */
            GestionHistoriaSalarial_MPP nuevaGestion = _historiaSalConsolidadaBD.ActualizarGestion(
                codHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observacion, entidadActual.CODENTIDAD);
            return nuevaGestion;
        }

        /// <summary>
        /// Passes the current entidad's ENTIDAD field, not its CODENTIDAD, to the BD escalation.
        /// </summary>
        public void EscalarHistorialSalarial(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            _historiaSalConsolidadaBD.EscalarHistorialSalarial(codHistoriaSalConsolidada, codEstadoHistoriaSal, entidadActual.ENTIDAD);
        }


        /// <summary>
        /// Works on the database of the entidad that owns the employee's latest certification. It
        /// finds the history, then that certification, then builds a Motor for its entidad with the
        /// given usuario. The update runs through a HistoriaSalConsolidadaBD opened on that Motor.
        /// </summary>
        public GestionHistoriaSalarial_MPP ActualizarGestion(decimal codHistoriaSalConsolidada, decimal codEstadoHistoriaSal, decimal codMotivoHistoriaSal, string observacion, decimal codEntidadActual, string usuario, string entidad)
        {
            HistoriaSalConsolidada_MPP hsc = Seleccionar(codHistoriaSalConsolidada);
            Certificacion_MPP cert = SeleccionarCertificacionXEmpleado(hsc.CODEMPLEADO);
            Motor motorEntidad = ObtenerMotorEntidadXCertificado(cert.CODENTIDAD, usuario);
            // A blank or whitespace observation is replaced by the CERT_APRAUTSAL message read
            // through the target entidad's Motor, not the local one.
            if (string.IsNullOrWhiteSpace(observacion))
                observacion = motorEntidad.LeerMensajePrestacion("CERT_APRAUTSAL", "Aprobado automático");
            using (var bdCert = new HistoriaSalConsolidadaBD(motorEntidad))
            {
                return bdCert.ActualizarGestion(codHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observacion, codEntidadActual, usuario, entidad);
            }
        }

        /// <summary>
        /// Returns whatever CertificacionBD.SeleccionarUltimaCertificacion gives for the employee,
        /// and disposes the BD object afterwards.
        /// </summary>
        private Certificacion_MPP SeleccionarCertificacionXEmpleado(decimal codempleado)
        {
            using (var bdCert = new CertificacionBD(Motor))
            {
                return bdCert.SeleccionarUltimaCertificacion(codempleado);                
            }
        }

        /// <summary>
        /// The API request here carries only the history code and the current entidad code, with no
        /// usuario. The URI comes from AppSettings key UriGestionarHistoriaSalCert. If the API
        /// prerequisites are missing, the result is an empty view model.
        /// </summary>
        public GestionarHistoriaSalViewModel GestionarHistoriaSalSolicitudApi(decimal codEmpleado, decimal codHistoriaSalConsolidada, bool esSolicitud)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            bool usarApi = UsarApiXCodHistoria(esSolicitud, codEmpleado, codHistoriaSalConsolidada);

			if (!usarApi)
                return GestionarHistoriaSalSolicitud(codHistoriaSalConsolidada, entidadActual.CODENTIDAD);
            else
            {
                var respuesta = new GestionarHistoriaSalViewModel();
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                string uriGestionarHistoriaSalCert = ConfigurationManager.AppSettings["UriGestionarHistoriaSalCert"];
                                GestionarHistoriaSalCertRequest gisVM = new GestionarHistoriaSalCertRequest
                                {
                                    CodHistoriaSalConsolidada = codHistoriaSalConsolidada,
                                    CodEntidadActual = entidadActual.CODENTIDAD
                                };
                                respuesta = prcCertificacion.ClienteHttpPrestaciones<GestionarHistoriaSalViewModel, GestionarHistoriaSalCertRequest>(uriGestionarHistoriaSalCert, gisVM, conexion);
                            }
                        }
                    }
                }
                return respuesta;
            }
		}

		/// <summary>
		/// Throws when the history does not exist. Otherwise it fills the view model with the
		/// registering entidad, the caller's entidad, the current state and the list of gestión
		/// entries for that history.
		/// </summary>
		public GestionarHistoriaSalViewModel GestionarHistoriaSalSolicitud(decimal codHistoriaSalConsolidada, decimal codEntidadActual)
		{
			GestionarHistoriaSalViewModel viewModel = new GestionarHistoriaSalViewModel();
            HistoriaSalConsolidada_MPP historia = Seleccionar(codHistoriaSalConsolidada);
            if (historia == null) throw new ApplicationException(string.Format("No se encontró un registro de historia con el identificador {0}", codHistoriaSalConsolidada));
            viewModel.CodHistoriaSalConsolidada = historia.CODHISTORIASALCONSOLIDADA;
            viewModel.CodEntidadRegistro = historia.CODENTIDAD;
            viewModel.CodEntidadActual = codEntidadActual;
            viewModel.CodEstadoActual = historia.CODESTADOHISTORIASAL;
            viewModel.GestionarHistoriaSalLista = _historiaSalConsolidadaBD.SeleccionarGestionHistoriaSalConsolidada(codHistoriaSalConsolidada);
            return viewModel;
        }

		/// <summary>
		/// Does not resolve the current entidad. The route is decided from the gestión code through
		/// UsarApiXCodGestion, and the remote request carries only the file data.
		/// </summary>
		public void ActualizarGestionArchivoApi(decimal codEmpleado, decimal codGestionHistoriaSal, string ruta, string nombreActual, string nuevoNombre, bool esSolicitud)
		{
			bool usarApi = UsarApiXCodGestion(esSolicitud, codEmpleado, codGestionHistoriaSal);
            if (!usarApi)
                ActualizarGestionArchivo(codGestionHistoriaSal, ruta, nombreActual, nuevoNombre);
            else
            {
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                string uriActualizarGestionarArchivoSalCert = ConfigurationManager.AppSettings["UriActualizarGestionarArchivoSalCert"];
                                ActualizarGestionArchivoSalCertRequest agaVM = new ActualizarGestionArchivoSalCertRequest
                                {
                                    CodGestionHistoriaSal = codGestionHistoriaSal,
                                    Ruta = ruta,
                                    NombreActual = nombreActual,
                                    NuevoNombre = nuevoNombre
                                };
                                prcCertificacion.ClienteHttpPrestaciones<CertResponse, ActualizarGestionArchivoSalCertRequest>(uriActualizarGestionarArchivoSalCert, agaVM, conexion);
                            }
                        }
                    }
                }
            }
		}

		public void ActualizarGestionArchivo(decimal codGestionHistoriaLab, string ruta, string nombreActual, string nuevoNombre)
		{
            _historiaSalConsolidadaBD.ActualizarGestionArchivo(codGestionHistoriaLab, ruta, nombreActual, nuevoNombre);
		}

		/// <summary>
		/// Builds the list of states a user may choose, starting from all states. The inconsistency
		/// option is always on. Aprobar is on only when the record belongs to the caller's entidad
		/// and esDocente is false. Solicitar takes precedence over Devolver. For example, registro
		/// 5, actual 7 and esSolicitud true leave ENVIADO_NO_APROBADO and EN_TEVA. Registro 5,
		/// actual 5 and esRespuesta true leave Aprobado, CON_ALERTA, PROV_ERR_TEVA and EN_TEVA.
		/// </summary>
		public List<EstadoHistoriaSal_MPP> SeleccionarEstadoGestion(decimal codEntidadRegistro, decimal codEntidadActual,
			bool esSolicitud, bool esRespuesta, bool esDocente)
		{
            bool opcionAprobar = false, opcionSolicitar = false, opcionDevolver = false, opcionInconsistencia = false;
            List<EstadoHistoriaSal_MPP> viewModel = SeleccionarEstadoLista();

			if (codEntidadRegistro == codEntidadActual)
				opcionAprobar = true;
            opcionInconsistencia = true;

            if (esDocente)
            {
                opcionAprobar = false;
                opcionInconsistencia = true;
            }

            if (esSolicitud && codEntidadRegistro != codEntidadActual)
                opcionSolicitar = true;
            else if (esRespuesta)
                opcionDevolver = true;

			viewModel = viewModel.Where(x =>
				(opcionAprobar && x.CODESTADOHISTORIASAL == (decimal)EnumEstadoHistoriaSal.Aprobado) ||
				(opcionAprobar && x.CODESTADOHISTORIASAL == (decimal)EnumEstadoHistoriaSal.CON_ALERTA) ||
				(opcionSolicitar && x.CODESTADOHISTORIASAL == (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO) ||
				(opcionDevolver && x.CODESTADOHISTORIASAL == (decimal)EnumEstadoHistoriaSal.PROV_ERR_TEVA) ||
				(opcionInconsistencia && x.CODESTADOHISTORIASAL == (decimal)EnumEstadoHistoriaSal.EN_TEVA)
				).ToList();
			return viewModel;
		}

		/// <summary>
		/// True when the current state is Aprobado, NO_APROBADO or ENVIADO_NO_APROBADO.
		/// </summary>
		public bool EsSoloLecturaGestion(decimal codEstadoActual)
		{
            return codEstadoActual == (decimal)EnumEstadoHistoriaSal.Aprobado ||
                codEstadoActual == (decimal)EnumEstadoHistoriaSal.NO_APROBADO ||
                codEstadoActual == (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO;
        }

        /// <summary>
        /// Because of the third clause, this returns true for any state other than
        /// ENVIADO_NO_APROBADO.
        /// </summary>
        public bool EsSoloLecturaGestionRespuesta(decimal codEstadoActual)
        {
            return codEstadoActual == (decimal)EnumEstadoHistoriaSal.Aprobado ||
                codEstadoActual == (decimal)EnumEstadoHistoriaSal.NO_APROBADO ||
                codEstadoActual != (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO ||
                codEstadoActual == (decimal)EnumEstadoHistoriaSal.PROV_ERR_TEVA;
        }

        public List<MotivoHistoriaSal_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaSal)
		{
            return _historiaSalConsolidadaBD.SeleccionarMotivoLista(codEstadoHistoriaSal);
        }


        public List<EstadoHistoriaSal_MPP> SeleccionarEstadoLista()
		{
            return _historiaSalConsolidadaBD.SeleccionarEstadoLista();
        }
		/// <summary>
		/// Deletes by a list of consolidated history codes, unlike the overload that deletes by
		/// employee.
		/// </summary>
		public void Eliminar(List<decimal> codHistoriaSalConsolidadaLista)
		{
            _historiaSalConsolidadaBD.Eliminar(codHistoriaSalConsolidadaLista);
		}

		/// <summary>
		/// Selects the employee's histories that belong to another entidad and have state code 1 or
		/// 6. Each one is set to ENVIADO_NO_APROBADO and gets a gestión entry with motivo 3 and a
		/// fixed request text. Because esSolicitud is true, ActualizarGestionApi always takes its
		/// local route here.
		/// </summary>
		public void SolicitarAprobacionExternaMasiva(decimal codEmpleado, decimal codEntidadActual)
		{
            var listaDeHistoriasParaSolicitud = SeleccionarListaXEmpleado(codEmpleado)
                .Where(x => x.CODENTIDAD != codEntidadActual)
                .Where(x => x.CODESTADOHISTORIASAL == 1 || x.CODESTADOHISTORIASAL == 6).ToList();
            foreach (var itemlista in listaDeHistoriasParaSolicitud)
            {
                decimal CODESTADOHISTORIASAL = (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO;
                ActualizarEstado(itemlista.CODHISTORIASALCONSOLIDADA, CODESTADOHISTORIASAL);
                ActualizarGestionApi(codEmpleado, itemlista.CODHISTORIASALCONSOLIDADA, CODESTADOHISTORIASAL, 3, "Se solicita la aprobacion de la novedad", true);
            }
        }

        #region // Apis
        /// <summary>
        /// A solicitud never uses the API. Otherwise the API is used only when the history is not
        /// found locally for that employee. For example, history 40 of employee 9 found locally
        /// gives false and keeps the call local.
        /// </summary>
        private bool UsarApiXCodHistoria(bool esSolicitud, decimal codEmpleado, decimal codHistoriaSalConsolidada)
        {
            if (esSolicitud)
                return false;

            HistoriaSalConsolidada_MPP historia = _historiaSalConsolidadaBD.
                Seleccionar(codHistoriaSalConsolidada, codEmpleado);

            if (historia != null) return false;
            return true;
        }

        /// <summary>
        /// Same rule as UsarApiXCodHistoria, but the lookup is by gestión code and employee.
        /// </summary>
        private bool UsarApiXCodGestion(bool esSolicitud, decimal codEmpleado, decimal codGestionHistoriaLab)
        {
            if (esSolicitud)
                return false;
            HistoriaSalConsolidada_MPP gestionHistoria = _historiaSalConsolidadaBD.
                SeleccionGestionHistoriaSalConsolidada(codGestionHistoriaLab, codEmpleado);
            if (gestionHistoria != null) return false;
            return true;
        }
        #endregion

        internal List<AuditoriaHistorialSalarial> seleccionarListaLog(decimal codCertificacion)
        {
            return _historiaSalConsolidadaBD.seleccionarListaLog(codCertificacion);
        }

        #region // Eliminacion

        /// <summary>
        /// Elimina un registro de historia salarial de la certificación
        /// </summary>
        public void EliminarHisoriaSalarial(
            decimal codHistoriaSalarial, decimal codCertificacion, string usuario = null, bool esApi = false)
        {
            // With esApi, the delete runs against the database of the certification's entidad,
            // through a Motor carrying usuario. Otherwise it uses the shared local BD.
            if (esApi)
                EliminarHisoriaSalarialXApi(codHistoriaSalarial, codCertificacion, usuario);
            else
                _historiaSalConsolidadaBD.Eliminar(codHistoriaSalarial, codCertificacion);

        }

        /// <summary>
        /// Looks up the certification through CertificacionPrc, builds a Motor for its entidad, and
        /// deletes through a BD object opened on that Motor.
        /// </summary>
        private void EliminarHisoriaSalarialXApi(decimal codHistoriaSalarial, decimal codCertificacion, string usuario)
        {
            Certificacion_MPP cert = SeleccionarCertificacion(codCertificacion);
            Motor motorEntidad = ObtenerMotorEntidadXCertificado(cert.CODENTIDAD, usuario);
            using (var bdHistorialSalarial = new HistoriaSalConsolidadaBD(motorEntidad))
            {
                bdHistorialSalarial.Eliminar(codHistoriaSalarial, codCertificacion);
            }
        }

        /// <summary>
        /// Routing depends on whether the history exists locally for codEmpleado. The local route
        /// then deletes by history and certification only.
        /// </summary>
        public void EliminarHisoriaSalarialApi(decimal codEmpleado, decimal codHistoriaSalarial, decimal codCertificacion, bool esSolicitud)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            bool usarApi = UsarApiXCodHistoria(esSolicitud, codEmpleado, codHistoriaSalarial);
            if (!usarApi)
            {
                EliminarHisoriaSalarial(codHistoriaSalarial, codCertificacion);
            }
            else
            {
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                // The delete URI comes from SALCERT_DEL_APIURI. An empty value
                                // throws instead of sending. The history code is sent in the
                                // CodGestionHistoriaSal field.
                                string uriEliminarSalCert = Motor.LeerConfiguracion2EF("SALCERT_DEL_APIURI", "");
                                if (string.IsNullOrWhiteSpace(uriEliminarSalCert))
                                    throw new ApplicationException("No se ha configurado la URL para eliminar historia salarial (SALCERT_DEL_APIURI)");
                                EliminarSalCertRequest eliminarSal = new EliminarSalCertRequest
                                {
                                    CodGestionHistoriaSal = codHistoriaSalarial,
                                    CodCertificacion = codCertificacion,
                                    CodEntidadActual = entidadActual.CODENTIDAD,
                                    Usuario = Motor.Certificado.Usuario,
                                    Entidad = Motor.Certificado.Entidad,
                                };
                                prcCertificacion.ClienteHttpPrestaciones<CertResponse, EliminarSalCertRequest>(uriEliminarSalCert, eliminarSal, conexion);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region // Agregar

        /// <summary>
        /// Agregar la historia salarial a la tabla historia salarial consolidada
        /// </summary>
        public void AgregarHistoriaSalarial(ConceptosAgregados concepto,
            decimal codCertificacion, List<HistoriaSalConsolidada_MPP> historiaLista, bool esRespuesta = false, bool esApi = false)
        {
            decimal codEstado = esRespuesta ? (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO : (decimal)EnumEstadoHistoriaSal.PENDIENTE;
            // With esApi, the adding goes to the certification's entidad through a Motor built
            // from its connection. Otherwise the certification is read locally, a missing one
            // throws, and the entidad Motor comes from UtilHGPrc.ObtenerMotor. Both the shared BD
            // and that Motor are passed to Agregar.
            if (esApi)
                AgregarHistoriaSalarialXApi(concepto, codCertificacion, historiaLista);
            else
            {
                Certificacion_MPP cert = _historiaSalConsolidadaBD.SeleccionarCertificacion(codCertificacion);
                if (cert == null) throw new ApplicationException(string.Format("No se encontró la certificación asociada al código proporcionado. {0}", codCertificacion));
                Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, cert.CODENTIDAD, true);
                _historiaSalConsolidadaBD.Agregar(codCertificacion, concepto, historiaLista, motorEntidad);
            }
        }

        /// <summary>
        /// The Motor for the target entidad is built with the Usuario carried by the concepto.
        /// </summary>
        private void AgregarHistoriaSalarialXApi(ConceptosAgregados concepto, decimal codCertificacion, List<HistoriaSalConsolidada_MPP> historiaLista)
        {
            Certificacion_MPP cert = SeleccionarCertificacion(codCertificacion);
            Motor motorEntidad = ObtenerMotorEntidadXCertificado(cert.CODENTIDAD, concepto.Usuario);
            using (var bdHistorialSalarial = new HistoriaSalConsolidadaBD(motorEntidad))
            {
                bdHistorialSalarial.Agregar(codCertificacion, concepto, historiaLista, motorEntidad);
            }
        }

        /// <summary>
        /// Finds the entidad by CODENTIDAD and its connection by CODCONEXION, throwing if either is
        /// missing. It then builds a Certificado from the connection's user, decrypted password,
        /// connection string, provider and database type.
        /// </summary>
        private Motor ObtenerMotorEntidadXCertificado(decimal codEntidad, string usuario)
        {
            using (ProcesoCertificacionPrc prcCert = new ProcesoCertificacionPrc(Motor))
            {
                var listaEntidades = prcCert.CargarEntidades();
                var listaConexiones = prcCert.CargarConexiones();
                Entidad_MH entidad = listaEntidades.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (entidad == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
                Conexion_MH conexion = listaConexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION);
                if (conexion == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
                string contrasena = "<CLAVE_DESENCRIPTACION>";
                string usuarioBD = conexion.USUARIOBD;
                string clabeBD = SeguridadBD.Desencriptar(conexion.CLAVEBD, contrasena);
                string cadenaConexionBD = conexion.CADENACONEXION;
                // TIPOBD and PROVEEDORBD are converted to int and then cast to the provider and
                // database type enums the Certificado constructor expects.
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado cert = new Certificado(usuarioBD, clabeBD, cadenaConexionBD,
                    (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, entidad.CODCONEXION,
                    string.Empty, string.Empty, string.Empty, 1);
                // The nested initializer sets Usuario on the Certificado object the new Motor
                // already holds; it does not assign a new Certificado.
                return new Motor(cert) { Certificado = { Usuario = usuario } };
            }
        }
        private Certificacion_MPP SeleccionarCertificacion(decimal codCertificacion)
        {
            using (var prcCert = new CertificacionPrc(Motor))
            {
                return prcCert.Seleccionar(codCertificacion);
            }
        }

        /// <summary>
        /// The state is ENVIADO_NO_APROBADO for a response and PENDIENTE otherwise. PrepararAgregar
        /// builds the records with that state before routing. The API is used only when esRespuesta
        /// and esOrigenAPI are both true. For example, esRespuesta true with esOrigenAPI false
        /// stays local.
        /// </summary>
        public void AgregarHistoriaSalarialApi(ConceptosAgregados concepto, decimal codCertificacion, bool esOrigenAPI, bool esRespuesta = false)
        {
            Entidad_MH entidadActual = new Entidad_MH();
            /* PARA OBTENER LA ENTIDAD ACTUAL */
            using (var prcCert = new ProcesoCertificacionPrc(Motor))
            {
                List<Entidad_MH> listaEntidades = prcCert.CargarEntidades();
                entidadActual = listaEntidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
                if (entidadActual == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }
            decimal codEstado = esRespuesta ? (decimal)EnumEstadoHistoriaSal.ENVIADO_NO_APROBADO : (decimal)EnumEstadoHistoriaSal.PENDIENTE;
            var historiaLista = _historiaSalConsolidadaBD.PrepararAgregar(concepto, codCertificacion, codEstado);

            if (!esRespuesta || !esOrigenAPI)
            {
                // esApi is left at its default false, so AgregarHistoriaSalarial takes its local
                // branch.
                AgregarHistoriaSalarial(concepto, codCertificacion, historiaLista, esRespuesta);
            }
            else
            {
                using (CertificacionPrc prcCertificacion = new CertificacionPrc(Motor))
                {
                    using (PrestacionEconomicaBD bdPrestacion = new PrestacionEconomicaBD(Motor))
                    {
                        var entidadPrincipal = bdPrestacion.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                        if (Motor.LeerConfiguracion2EF("CERT_HABAPICER", "N") == "S" && entidadPrincipal != null)
                        {
                            var conexion = bdPrestacion.SeleccionarConexion(entidadPrincipal.CODCONEXION);
                            if (conexion != null)
                            {
                                // The add URI comes from SALCERT_ADD_APIURI. An empty value
                                // throws. The request also carries the already prepared history
                                // list.
                                string uriAgregarSalCert = Motor.LeerConfiguracion2EF("SALCERT_ADD_APIURI", "");
                                if (string.IsNullOrWhiteSpace(uriAgregarSalCert))
                                    throw new ApplicationException("No se ha configurado la URL para eliminar historia salarial (SALCERT_ADD_APIURI)");
                                AgregarSalCertRequest agregarSal = new AgregarSalCertRequest
                                {
                                    Concepto = concepto,
                                    CodCertificacion = codCertificacion,
                                    EsRespuesta = esRespuesta,
                                    CodEntidadActual = entidadActual.CODENTIDAD,
                                    Usuario = Motor.Certificado.Usuario,
                                    Entidad = Motor.Certificado.Entidad,
                                    HistoriaLista = historiaLista
                                };
                                prcCertificacion.ClienteHttpPrestaciones<CertResponse, AgregarSalCertRequest>(uriAgregarSalCert, agregarSal, conexion);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        public void EscalarHistorialSalarialMasivo(decimal codEmpleado, decimal codEntidad, string observaciones)
        {
            // The value passed to the BD as its fourth argument is the CODENTIDAD read by
            // ObtenerCodigoEntidadActual.
            decimal codCertificacionSeleccionado = ObtenerCodigoEntidadActual();
            _historiaSalConsolidadaBD.EscalarHistorialSalarialMasivo(codEmpleado, codEntidad, observaciones, codCertificacionSeleccionado);
        }

        private decimal ObtenerCodigoEntidadActual()
        {
            // Reads CODENTIDAD from ENTIDAD_TH for the row whose CODCONEXION equals the
            // Certificado's Entidad, quoted through Motor.Sql.Cadena, and converts the scalar to
            // decimal.
            return Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH " +
                "WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad), 0));
        }
    }
}
