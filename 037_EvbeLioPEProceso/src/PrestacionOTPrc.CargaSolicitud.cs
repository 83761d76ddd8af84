/*
 * Loads one OT benefit request from the data layer and shapes it into one of three read models for
 * display or editing. CargarSolicitud starts from a process code, checks that the signed-in
 * employee owns the request, and fills a flat SolicitudOTViewModel, branching on the pension,
 * auxilio or cesantías family and on the tramite type. CargarSolicitudHL and CargarSolicitudHW
 * start from a prestación code and fill DTOs section by section. They first compute a FormCtrl,
 * and its FormOnOff flags are then passed to each Datos*OT helper. All three call
 * PrestacionPrc.ValidarPermiso before reading anything, and they share the _prestacionOTBD data
 * access and the Motor context.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using Prestacion_M = EvbeLio.PE.Modelo.Prestacion_M;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using TipoTramite_E = EvbeLio.PE.Modelo.EnumTipoTramiteOT;
using EstadoPrestacionOT_E = EvbeLio.PE.Modelo.EnumEstadoPrestacionOT;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        #region "Prestacion OT"

        /// <summary>
        /// Resolves the process to its prestación code, which drives every later read. A null
        /// process record or prestación view would throw a NullReferenceException at the first
        /// member access, before the view model is returned.
        /// </summary>
        public SolicitudOTViewModel CargarSolicitud(decimal codProceso, UsuarioExterno_M usuarioExterno = null)
        {
            // Runs before any data is read, so a permission failure stops the load before any
            // query is made.
            PrestacionPrc.ValidarPermiso(this.Motor, "PrestacionOT", "S");

            SolicitudOTViewModel solicitudOTViewModel = new SolicitudOTViewModel() { CodProcesoPrestacion = codProceso };

            ProcesoPrestacionOT_MPE procesoPrestacionOT = SeleccionarProcesoPrestacionOT(codProceso);
            PrestacionOT_VPE prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(procesoPrestacionOT.CODPRESTACION);
            PrestacionInfo_MPE prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(procesoPrestacionOT.CODPRESTACION);

            // The ownership check applies only when the certificate user passes Validar.EsNumero.
            // A non-numeric user skips it and loads the request without the employee comparison.
            if (Validar.EsNumero(Motor.Certificado.Usuario))
            {
                decimal codigoEmpleado = default(decimal);

                // An external user acting for an employee is checked against that employee's code,
                // not against their own login value.
                if (usuarioExterno != null)
                    codigoEmpleado = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
                else
                    codigoEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);

                // A request whose employee differs from the resolved code is rejected with
                // ApplicationException, and nothing is returned.
                if (prestacionOT.CODEMPLEADO != codigoEmpleado)
                    throw new ApplicationException("Usuario no Autorizado.");
            }
            TipoPrestacionOT_MPE tipoPrestacionOT = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION);
            // The three-letter family code chosen here decides which of the pension, auxilio or
            // cesantías blocks run further down.
            string tipoPre = TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);
            TipoOTXTipoTramite_MPE tipoOTXTipoTramite = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(prestacionOT.CODTIPOPRESTACION, prestacionOT.CODTIPOTRAMITE);

            solicitudOTViewModel.DatosEmpleado = SeleccionarEmpleadoOT(procesoPrestacionOT.CODPRESTACION);
            solicitudOTViewModel.DatosEmpleado.FechaPosesion = ObtenerFechaPosesion(prestacionOT.CODPRESTACION);
            solicitudOTViewModel.DatosEmpleado.CodDane = ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);
            // Null certificate numbers and day counts fall back to 0, so the view model never
            // holds nulls for these two values.
            solicitudOTViewModel.CodCertificado = prestacionOT.NUMCERTIFICADO ?? 0;
            solicitudOTViewModel.DiasCotizado = prestacionOT.DIASCOTIZADOS ?? 0;
            // Zero, negative or null days give 0 weeks. Otherwise days are divided by 7 and
            // rounded to two places: 100 days gives 14.2857…, stored as 14.29.
            solicitudOTViewModel.TotalSemanasCotizadas = ((prestacionOT.DIASCOTIZADOS ?? 0) <= 0) ? 0 : Math.Round((prestacionOT.DIASCOTIZADOS ?? 0) / 7, 2);
            solicitudOTViewModel.CodPrestacion = procesoPrestacionOT.CODPRESTACION;
            solicitudOTViewModel.CodEstadoPrestacion = procesoPrestacionOT.CODESTADOPRESTACION;
            solicitudOTViewModel.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            solicitudOTViewModel.CodTipoPrestacion = tipoPrestacionOT.CODTIPOPRESTACION;
            solicitudOTViewModel.CodTipoPrestacionPadre = tipoPrestacionOT.CODTIPOPRESTACIONPADRE ?? 0;
            // Same effect as ?? 0: a type with no homologue yields 0.
            solicitudOTViewModel.CodTipoPrestacionHomologo = tipoPrestacionOT.CODHOMOLOGO.HasValue ? tipoPrestacionOT.CODHOMOLOGO.Value : 0;
            solicitudOTViewModel.CodTipoPrestacionHomologoPensionado = tipoOTXTipoTramite?.CODHOMOLOGOPENSIONADO ?? 0;
            solicitudOTViewModel.CodProcesoPrestacion = codProceso;
            // tipoPre is compared with three distinct literals, so at most one of these flags is
            // true. A code matching none leaves all three false, and no family-specific block
            // runs.
            solicitudOTViewModel.EsCesantias = tipoPre == "CES";
            solicitudOTViewModel.EsPension = tipoPre == "PEN";
            solicitudOTViewModel.EsAuxilio = tipoPre == "AUX";
            solicitudOTViewModel.TipoPre = tipoPre;
            // Each enum member is cast to decimal because CODTIPOTRAMITE is stored as a decimal
            // code.
            solicitudOTViewModel.EsFallo = (decimal)TipoTramite_E.Fallo == prestacionOT.CODTIPOTRAMITE;
            solicitudOTViewModel.EsReliquidacion = (decimal)TipoTramite_E.Reliquidacion == prestacionOT.CODTIPOTRAMITE;
            solicitudOTViewModel.EsAjuste = (decimal)TipoTramite_E.Ajuste == prestacionOT.CODTIPOTRAMITE;
            solicitudOTViewModel.EsAjusteCesantia = (decimal)TipoTramite_E.AjusteCesantia == prestacionOT.CODTIPOTRAMITE;
            solicitudOTViewModel.CodBanco = prestacionOT.CODBANCO;
            solicitudOTViewModel.CodCuentaTipo = prestacionOT.CODCUENTATIPO;
            solicitudOTViewModel.NumCuenta = prestacionOT.NUMCUENTA;
            solicitudOTViewModel.EmailAlterno = prestacionOT.EMAILALTERNO;
            solicitudOTViewModel.NumRadicado = prestacionOT.NUMERORADICADOREF;
            solicitudOTViewModel.FechaRadicado = prestacionOT.FECHARADICADOREF;
            solicitudOTViewModel.NumActo = prestacionOT.NUMEROACTOREF;
            solicitudOTViewModel.FechaActo = prestacionOT.FECHAACTOREF;
            solicitudOTViewModel.FechaNotificacion = prestacionOT.FECHANOTIFICACIONREF;
            solicitudOTViewModel.Descripcion = prestacionOT.DESCRIPCION;
            solicitudOTViewModel.CodMotivo = prestacionOT.CODMOTIVO ?? 0;
            solicitudOTViewModel.EmailAlterno = prestacionOT.EMAILALTERNO;
            // Marks the request as filed by someone other than the employee whenever the employee
            // and solicitante codes differ.
            solicitudOTViewModel.EsUsuarioExt = prestacionOT.CODEMPLEADO != prestacionOT.CODSOLICITANTE;
            solicitudOTViewModel.Liquidar = prestacionOT.LIQUIDAR;
            solicitudOTViewModel.CodTipoCesantia = prestacionOT.CODTIPOCES;
            solicitudOTViewModel.CodMotivoCesantia = prestacionOT.CODMOTIVOCES;
            solicitudOTViewModel.CodMotivoCambioRegimen = prestacionOT.CODMOTIVOCAMREG;
            solicitudOTViewModel.CodRegimenParcial = prestacionOT.CODREGIMENPARCIAL;
            solicitudOTViewModel.RegimenParcialFechaDesde = prestacionOT.RPFECHADESDE;
            solicitudOTViewModel.RegimenParcialFechaHasta = prestacionOT.RPFECHAHASTA;
            // The setting is copied through as a raw string, with "0" when it is missing. The view
            // decides what the value means.
            string codHbilitaMxROT = Motor.LeerConfiguracion2("PREOT_MXR_HW", "0");
            solicitudOTViewModel.CodHabilitaRegimenParcial = codHbilitaMxROT;
            solicitudOTViewModel.FechaDeceso = prestacionInfo.FECHADECESO;
            // A null link number is sent as 0. The RETIROFECHA member is read directly off the
            // returned row.
            solicitudOTViewModel.FechaRetiro = _prestacionOTBD.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION ?? 0).RETIROFECHA;
            solicitudOTViewModel.CtrlOT = ObtenerCtrlOT(solicitudOTViewModel.CodTipoPrestacion, solicitudOTViewModel.CodTipoTramite);
            PrestacionOTRepresenta_MPE representante = _prestacionOTBD.SeleccionarRepresentante(solicitudOTViewModel.CodPrestacion);

            // The representative is optional. Without one, all Represent fields keep their
            // defaults and EsApoderado stays false.
            if (representante != null)
            {
                solicitudOTViewModel.Nombre1Represent = representante.NOMBRE1;
                solicitudOTViewModel.Nombre2Represent = representante.NOMBRE2;
                solicitudOTViewModel.Apellido1Represent = representante.APELLIDO1;
                solicitudOTViewModel.Apellido2Represent = representante.APELLIDO2;
                solicitudOTViewModel.CodParentescoRepresent = representante.CODPARENTESCO;
                solicitudOTViewModel.CodTipoDocumentoRepresent = representante.CODTIPODOCUMENTO;
                solicitudOTViewModel.NumDocumentoRepresent = representante.NUMDOCUMENTO;
                solicitudOTViewModel.NumeroTarjetaRepresent = representante.NUMTARJETAPROFESIONAL;
                // Only an exact "S" marks the representative as apoderado. Any other value,
                // including null, gives false.
                solicitudOTViewModel.EsApoderado = representante.ESAPODERADO == "S";
                solicitudOTViewModel.EmailRepresent = representante.EMAIL;
                solicitudOTViewModel.TelefonoRepresent = representante.TELEFONO;
                solicitudOTViewModel.MovilRepresent = representante.MOVIL;
                solicitudOTViewModel.CodParentescoRepresent = representante.CODPARENTESCO;
            }

            // Pension requests read their own OT pension row. The disability and death flags at
            // the end of this block also depend on that row's type code.
            if (solicitudOTViewModel.EsPension)
            {
                PrestacionOTPen_MPE prestacionOTPen = _prestacionOTBD.SeleccionarPrestacionPen(procesoPrestacionOT.CODPRESTACION);
                solicitudOTViewModel.NumVinculacionRef = prestacionOTPen.NUMVINCULACIONREF ?? 0;
                solicitudOTViewModel.CodPrestacionRef = prestacionOTPen.CODPRESTACIONREF ?? 0;
                solicitudOTViewModel.Pension.FECHAPENSIONADO = prestacionOTPen.FECHAPENSIONADO;
                solicitudOTViewModel.Pension.NUMRESOLUCION = prestacionOTPen.NUMRESOLUCIONREF;
                solicitudOTViewModel.Pension.FECHARESOLUCION = prestacionOTPen.FECHARESOLUCIONREF;
                solicitudOTViewModel.Pension.FECHAFALLECIMIENTO = prestacionOTPen.FECHAFALLECIMIENTO;
                solicitudOTViewModel.Pension.FECHASTATUS = prestacionOTPen.FECHASTATUS;
                solicitudOTViewModel.Pension.VALORMESADASTATUS = prestacionOTPen.VALORMESADASTATUS;
                solicitudOTViewModel.Pension.FECHAEFECTIVIDAD = prestacionOTPen.FECHAEFECTIVIDAD;
                solicitudOTViewModel.Pension.VALORMESADAEFECTIVIDAD = prestacionOTPen.VALORMESADA;
                solicitudOTViewModel.Pension.FECHAPRESCRIPCION = prestacionOTPen.FECHAPRESCRIPCIONOT;
                solicitudOTViewModel.Pension.PorcentajeCapacidadLaboral = prestacionOTPen.PORCENTAJECAPACIDADLABORAL;
                solicitudOTViewModel.Pension.TxtPorcentajeCapacidadLaboral = prestacionOTPen.PORCENTAJECAPACIDADLABORAL.ToString();
                solicitudOTViewModel.Pension.FECHADICTAMEN = prestacionOTPen.FECHADICTAMEN;
                solicitudOTViewModel.Pension.FECHAESTRUCTURACION = prestacionOTPen.FECHAESTRUCTURACION;

                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    solicitudOTViewModel.PensionSustitucion = this.ObtenerSustitucion(prestacionOT.CODPRESTACION,"OT");
                    // With a referenced prestación, the dates and disability percentage come from
                    // that pension record, but the two monthly amounts still come from this OT
                    // row. Without one, every REF field comes from values stored on the OT row
                    // itself.
                    if ((prestacionOTPen.CODPRESTACIONREF ?? 0) > 0)
                    {
                        PrestacionPension_MPE prestacionPension = prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOTPen.CODPRESTACIONREF ?? 0);
                        // The ?. reads leave these fields null when the referenced pension record
                        // is not found.
                        solicitudOTViewModel.Pension.FECHASTATUSREF = prestacionPension?.FECHASTATUS;
                        solicitudOTViewModel.Pension.VALORMESADASTATUSREF = prestacionOTPen?.VALORMESADASTATUSREF;
                        solicitudOTViewModel.Pension.FECHAEFECTIVIDADREF = prestacionPension?.FECHAEFECTIVIDAD;
                        solicitudOTViewModel.Pension.VALORMESADAEFECTIVIDADREF = prestacionOTPen?.VALORMESADAREF;
                        solicitudOTViewModel.Pension.FECHAPRESCRIPCIONREF = prestacionPension?.FECHAPRESCRIPCION;
                        solicitudOTViewModel.Pension.PorcentajeCapacidadLaboralRef = prestacionPension?.PORCENTAJECAPACIDADLABORAL;
                        // A missing pension record gives a null text percentage rather than an
                        // empty string.
                        solicitudOTViewModel.Pension.TxtPorcentajeCapacidadLaboralRef = prestacionPension?.PORCENTAJECAPACIDADLABORAL.ToString()??null;
                        solicitudOTViewModel.Pension.FECHADICTAMENREF = prestacionPension?.FECHADICTAMEN;
                        solicitudOTViewModel.Pension.FECHAESTRUCTURACIONREF = prestacionPension?.FECHAESTRUCTURACION;

                        if (solicitudOTViewModel.PensionSustitucion == null)
                        {
                            solicitudOTViewModel.PensionSustitucion = this.ObtenerSustitucion(prestacionOTPen.CODPRESTACIONREF ?? 0, string.Empty);
                        }
                    }
                    else
                    {
                        // This branch holds the reference values typed in on the OT request when
                        // no existing prestación is linked.
                        solicitudOTViewModel.Pension.FECHASTATUSREF = prestacionOTPen.FECHASTATUSREF;
                        solicitudOTViewModel.Pension.VALORMESADASTATUSREF = prestacionOTPen.VALORMESADASTATUSREF;
                        solicitudOTViewModel.Pension.FECHAEFECTIVIDADREF = prestacionOTPen.FECHAEFECTIVIDADREF;
                        solicitudOTViewModel.Pension.VALORMESADAEFECTIVIDADREF = prestacionOTPen.VALORMESADAREF;
                        solicitudOTViewModel.Pension.FECHAPRESCRIPCIONREF = prestacionOTPen.FECHAPRESCRIPCIONREF;
                        solicitudOTViewModel.Pension.PorcentajeCapacidadLaboralRef = prestacionOTPen.PORCENTAJECAPACIDADLABREF;
                        solicitudOTViewModel.Pension.TxtPorcentajeCapacidadLaboralRef = prestacionOTPen.PORCENTAJECAPACIDADLABREF.ToString();
                        solicitudOTViewModel.Pension.FECHADICTAMENREF = prestacionOTPen.FECHADICTAMENREF;
                        solicitudOTViewModel.Pension.FECHAESTRUCTURACIONREF = prestacionOTPen.FECHAESTRUCTURACIONREF;
                    }
                }

                // Four pension type codes count as disability-type requests.
                solicitudOTViewModel.Pension.EsInvalidez = prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.Invalidez ||
                                                              prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.Combinado ||
                                                                 prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.PensionConvencional ||
                                                                    prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.PensionLey;

                // Four other codes count as death- or substitution-type requests. Each flag is
                // worked out independently from the same CODTIPOPRESTACION.
                solicitudOTViewModel.Pension.EsFallecimiento = prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.Sustitucion ||
                                                                   prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.SustitucionEntidad ||
                                                                      prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.SustitucionOtrasEsferas ||
                                                                        prestacionOTPen.CODTIPOPRESTACION == (decimal)TipoTramitePen_E.SentenciaJudicial;
            }

            // For auxilio, only the referenced prestación code is carried over, with 0 when there
            // is none.
            if (solicitudOTViewModel.EsAuxilio)
            {
                PrestacionOTAux_MPE prestacionOTAux = _prestacionOTBD.SeleccionarPrestacionAux(procesoPrestacionOT.CODPRESTACION);
                solicitudOTViewModel.CodPrestacionRef = prestacionOTAux.CODPRESTACIONREF ?? 0;
            }

            if (solicitudOTViewModel.EsCesantias)
            {
                PrestacionOTCes_MPE prestacionOTCes = _prestacionOTBD.SeleccionarPrestacionCes(procesoPrestacionOT.CODPRESTACION);
                solicitudOTViewModel.CodPrestacionRef = prestacionOTCes.CODPRESTACIONREF ?? 0;
                solicitudOTViewModel.Cesantias.FECHAINICIAL = prestacionOTCes.FECHAINICIAL;
                solicitudOTViewModel.Cesantias.FECHAFINAL = prestacionOTCes.FECHAFINAL;

                // With a referenced prestación, its service-time dates win. The stored REF dates
                // are used only when no service-time row is found.
                if ((prestacionOTCes.CODPRESTACIONREF ?? 0) > 0)
                {
                    // The cast from the nullable code is safe here because the enclosing condition
                    // already required a value greater than 0.
                    TiempoServicio_MPE tiempoServicio = SeleccionarTiempoServicio((decimal)prestacionOTCes.CODPRESTACIONREF);
                    solicitudOTViewModel.Cesantias.FECHAINICIALREF = tiempoServicio != null ? tiempoServicio.FECHAINI : prestacionOTCes.FECHAINICIALREF;
                    solicitudOTViewModel.Cesantias.FECHAFINALREF = tiempoServicio != null ? tiempoServicio.FECHAFIN : prestacionOTCes.FECHAFINALREF;
                }
                else
                {
                    solicitudOTViewModel.Cesantias.FECHAINICIALREF = prestacionOTCes.FECHAINICIALREF;
                    solicitudOTViewModel.Cesantias.FECHAFINALREF = prestacionOTCes.FECHAFINALREF;
                }
            }

            // Judgment details are loaded only for the Fallo tramite type. For every other type,
            // Fallo keeps its default.
            if (solicitudOTViewModel.EsFallo)
                solicitudOTViewModel.Fallo = SeleccionarFalloOT(procesoPrestacionOT.CODPRESTACION);

            solicitudOTViewModel.FechaPago = prestacionOT.FECHAPAGOREF;
            solicitudOTViewModel.ValorPagado = prestacionOT.VALORPAGOREF;
            solicitudOTViewModel.EsOrdenValido = EsOrdenValido(solicitudOTViewModel.CodPrestacion);
            solicitudOTViewModel.Suspendido = EsSuspendido(solicitudOTViewModel.CodPrestacion);
            using (PEListaPrc peListaPrc = new PEListaPrc(Motor))
            {
                // Each message is looked up by a fixed code. The ?. chain leaves the text null
                // when the list is null or has no matching row.
                solicitudOTViewModel.CertificaTexto = ((List<Mensaje_MPE>)peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRCER"))?.FirstOrDefault()?.MENSAJE;
                solicitudOTViewModel.AutorizaTexto = ((List<Mensaje_MPE>)peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRAUT"))?.FirstOrDefault()?.MENSAJE;
            }

            // The setting is a comma-separated list of state codes, defaulting to "0". The state
            // is formatted with "#0" and matched by exact string: for "2,5", state 5 (shown as
            // "5") turns on all options, and an entry with surrounding spaces never matches.
            string[] estadosOTPermitirSolHConfig = this.Motor.LeerConfiguracion2EF("PREOT_ESTHABOPC", "0").Split(',');
            solicitudOTViewModel.HabilitarTodasLasOpciones = estadosOTPermitirSolHConfig.Contains(prestacionOT.CODESTADOPRESTACION.ToString("#0"));
            solicitudOTViewModel.HabilitarOtrosDocumentos = this.Motor.LeerConfiguracion2("PREOT_HAB_OD", "N") == "S";
            // Each entry is parsed with decimal.Parse, so a non-numeric entry throws
            // FormatException. By default, only state 3 shows other documents.
            var estadosOTMostrarOtrosDocConfig = Motor.LeerConfiguracion2("PREOT_EST_OD", "3").Split(',').Select(decimal.Parse).ToList();
			solicitudOTViewModel.MostrarOtrosDocumentos = estadosOTMostrarOtrosDocConfig.Contains(prestacionOT.CODESTADOPRESTACION);


            using (PrestacionPrc prc = new PrestacionPrc(Motor))
            {
                List<PrestacionObs_MPE> lista = prc.SeleccionarObservacionLista(procesoPrestacionOT.CODPRESTACION);
                // Only rows with exactly "S" are kept. Unlike DatosListaObservacionEmpleadoOT,
                // there is no trimming or upper-casing, and a null list gives a null property.
                solicitudOTViewModel.ObservacionEmpleadoLista = lista?.Where(x => x.MOSTRARAEMPLEADO == "S")?.ToList();
            }

            solicitudOTViewModel.Prestacion = this.ObtenerPrestacion(solicitudOTViewModel.CodPrestacion);
            solicitudOTViewModel.Respuesta = ObtenerRespuesta(solicitudOTViewModel.CodPrestacion);

            return solicitudOTViewModel;
        }
       
        /// <summary>
        /// Keyed by prestación code rather than process code. Ownership goes through
        /// ValidarUsuarioExternoxEmpleado instead of the inline certificate check in
        /// CargarSolicitud, and each section is filled by a Datos*OT helper.
        /// </summary>
        public OTSolicitud_DTO CargarSolicitudHL(decimal codPrestacion, UsuarioExterno_M usuarioExterno = null)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "PrestacionOT", "S");

            Prestacion_M prestacion = this.ObtenerPrestacion(codPrestacion);
            this.ValidarUsuarioExternoxEmpleado(prestacion.CodEmpleado, usuarioExterno);

            // A null entity code becomes 0. Desistimiento user and date are copied from the base
            // prestación, not from the OT view.
            OTSolicitud_DTO otSolicitud = new OTSolicitud_DTO() { CodPrestacion = prestacion.CodPrestacion, CodEntidad = prestacion.CodEntidad.GetValueOrDefault(), CodEmpleado = prestacion.CodEmpleado, UsuarioDesiste = prestacion.UsuarioDesiste, FechaDesiste = prestacion.FechadDesiste };
            PrestacionOT_VPE prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            otSolicitud.CodSolicitante = prestacionOT.CODSOLICITANTE;
            otSolicitud.CodEstadoPrestacion = prestacionOT.CODESTADOPRESTACION;
            otSolicitud.TipoPrestacion = prestacionOT.PRESTACION;
            otSolicitud.CodTipoPrestacion = prestacionOT.CODTIPOPRESTACIONPADRE;
            otSolicitud.SubTipoPrestacion = prestacionOT.TIPOPRESTACION;
            otSolicitud.CodSubTipoPrestacion = prestacionOT.CODTIPOPRESTACION;
            otSolicitud.TipoTramite = prestacionOT.TIPOTRAMITE;
            otSolicitud.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;

            otSolicitud.EmailNotificacion = prestacionOT.EMAILALTERNO;
            // The confirmation field is pre-filled with the same address, so the pair matches when
            // the form first loads.
            otSolicitud.ConfirmarEmailNotificacion = prestacionOT.EMAILALTERNO;
            otSolicitud.CodMotivoSolicitud = prestacionOT.CODMOTIVO;
            otSolicitud.DescripcionSolicitud = prestacionOT.DESCRIPCION;
            otSolicitud.Docente = this.DatosBasicosDocenteOT(otSolicitud.CodPrestacion);
            otSolicitud.SituacionLaboral = this.DatosSituacionLaboralOT(otSolicitud.CodPrestacion, prestacionOT);
            otSolicitud.PrestacionReferencia = this.DatosPrestacionReferenciaOT(prestacionOT);
            otSolicitud.ObservacionEmpleadoLista = this.DatosListaObservacionEmpleadoOT(otSolicitud.CodPrestacion);
            // FormCtrl must be built before the section loaders below, because each of them takes
            // its on/off flag from FormCtrl.FormOnOff. A missing subtype or tramite code is passed
            // as 0.
            otSolicitud.FormCtrl = this.DatosFormSolicitudCtrlOT(otSolicitud.CodSubTipoPrestacion.GetValueOrDefault()
                                                         , otSolicitud.CodTipoTramite.GetValueOrDefault()
                                                         , otSolicitud.CodEmpleado
                                                         , otSolicitud.CodSolicitante);
            otSolicitud.PensionReferencia = this.DatosPensionReferenciaOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.PENSION);
            otSolicitud.CesantiaReferencia = this.DatosCesantiaReferenciaOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.CESANTIA);
            otSolicitud.Cesantia = this.DatosCesantiaOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.CESANTIA);
            otSolicitud.AuxilioReferencia = this.DatosAuxilioReferenciaOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.AUXILIO);
            // Financial data is built from the OT view already loaded, not from a new query by
            // code.
            otSolicitud.InformacionFinanciera = this.DatosInformacionFinancieraOT(prestacionOT, otSolicitud.FormCtrl.FormOnOff.INFOFINANCIERA);
            otSolicitud.RepresentanteLegal = this.DatosRepresentanteLegalOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.RPTEXAPODERADO);
            otSolicitud.Fallo = this.DatosFalloOT(otSolicitud.CodPrestacion, otSolicitud.FormCtrl.FormOnOff.FALLO);

            return otSolicitud;
        }

        /// <summary>
        /// Loads the sustanciación view of a request. There is no external-user ownership check
        /// here, and editability depends on the request state and the OP token. It adds pension,
        /// substitution, auxilio, beneficiary and observation sections that CargarSolicitudHL does
        /// not fill.
        /// </summary>
        public OTSustanciacion_DTO CargarSolicitudHW(decimal codPrestacion, string OP)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "PrestacionOT", "S");

            Prestacion_M prestacion = this.ObtenerPrestacion(codPrestacion);

            OTSustanciacion_DTO otSustanciacion = new OTSustanciacion_DTO() { CodPrestacion = prestacion.CodPrestacion, CodEntidad = prestacion.CodEntidad.GetValueOrDefault(), CodEmpleado = prestacion.CodEmpleado };
            PrestacionOT_VPE prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            // Worked out from the stored state before any section is loaded, so every section can
            // honour the same flag.
            otSustanciacion.EsEditar = this.EsEditar(prestacionOT.CODESTADOPRESTACION, OP);
            otSustanciacion.CodSolicitante = prestacionOT.CODSOLICITANTE;
            otSustanciacion.CodEstadoPrestacion = prestacionOT.CODESTADOPRESTACION;
            otSustanciacion.TipoPrestacion = prestacionOT.PRESTACION;
            otSustanciacion.CodTipoPrestacion = prestacionOT.CODTIPOPRESTACIONPADRE;
            otSustanciacion.SubTipoPrestacion = prestacionOT.TIPOPRESTACION;
            otSustanciacion.CodSubTipoPrestacion = prestacionOT.CODTIPOPRESTACION;
            otSustanciacion.TipoTramite = prestacionOT.TIPOTRAMITE;
            otSustanciacion.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            otSustanciacion.NumeroRadicado = prestacionOT.NUMERORADICADO;
            otSustanciacion.FechaRadicado = prestacionOT.FECHARADICADO;
            otSustanciacion.EmailNotificacion = prestacionOT.EMAILALTERNO;
            otSustanciacion.CodMotivoSolicitud = prestacionOT.CODMOTIVO;
            otSustanciacion.DescripcionSolicitud = prestacionOT.DESCRIPCION;
            // Only an exact "S" becomes true. CargarSolicitud instead copies LIQUIDAR as the raw
            // value.
            otSustanciacion.Liquidar = prestacionOT.LIQUIDAR == "S";

            otSustanciacion.Docente = this.DatosBasicosDocenteOT(otSustanciacion.CodPrestacion);
            otSustanciacion.SituacionLaboral = this.DatosSituacionLaboralOT(otSustanciacion.CodPrestacion, prestacionOT);
            otSustanciacion.PrestacionReferencia = this.DatosPrestacionReferenciaOT(prestacionOT);            
            // Unlike the request form, the sustanciación form control also takes the prestación
            // code and the current state.
            otSustanciacion.FormCtrl = this.DatosFormSustanciacionCtrlOT(otSustanciacion.CodPrestacion
                                                         , otSustanciacion.CodSubTipoPrestacion.GetValueOrDefault()
                                                         , otSustanciacion.CodTipoTramite.GetValueOrDefault()
                                                         , otSustanciacion.CodEstadoPrestacion
                                                         , otSustanciacion.CodEmpleado
                                                         , otSustanciacion.CodSolicitante);
            otSustanciacion.PensionReferencia = this.DatosPensionReferenciaOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.PENSION);
            // Pension and its reference section share one PENSION flag, so they are shown or
            // hidden together.
            otSustanciacion.Pension = this.DatosPensionOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.PENSION);
            otSustanciacion.Sustitucion = this.DatosSustitucionOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.SUSTITUCION);
            otSustanciacion.CesantiaReferencia = this.DatosCesantiaReferenciaOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.CESANTIA);
            otSustanciacion.Cesantia = this.DatosCesantiaOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.CESANTIA);
            otSustanciacion.AuxilioReferencia = this.DatosAuxilioReferenciaOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.AUXILIO);
            otSustanciacion.Auxilio = this.DatosAuxilioOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.AUXILIO);
            otSustanciacion.Beneficiarios = this.DatosBeneficiariosOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.BENEFICIARIOS);
            otSustanciacion.InformacionFinanciera = this.DatosInformacionFinancieraOT(prestacionOT, otSustanciacion.FormCtrl.FormOnOff.INFOFINANCIERA);
            otSustanciacion.RepresentanteLegal = this.DatosRepresentanteLegalOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.RPTEXAPODERADO);
            otSustanciacion.Fallo = this.DatosFalloOT(otSustanciacion.CodPrestacion, otSustanciacion.FormCtrl.FormOnOff.FALLO);
            otSustanciacion.Observaciones = this.DatosObservacionOT(otSustanciacion.CodPrestacion);

            return otSustanciacion;
        }
        /// <summary>
        /// A request in the DevueltaCorreccion state is editable for any OP value.
        /// </summary>
        private bool EsEditar(decimal codEstadoPrestacion, string OP)
        {
            if (codEstadoPrestacion == (decimal)EstadoPrestacionOT_E.DevueltaCorreccion) // Devuelto
                return true;

            // In any other state, OP must exactly match the string that Motor.Seguridad.Encriptar
            // returns for "EDITAR". A null or differing token gives false.
            return Motor.Seguridad.Encriptar("EDITAR") == OP;
        }

        private List<FendaNo.Modelo.PE.PrestacionObs_MPE> DatosListaObservacionEmpleadoOT(decimal codPrestacion)
        {
            List<FendaNo.Modelo.PE.PrestacionObs_MPE> datosListaObservacionEmpleadoOT;

            // Codes of zero or less skip the query and return an empty list, so callers never
            // receive null from this method.
            if (codPrestacion <= 0)
                datosListaObservacionEmpleadoOT = new List<FendaNo.Modelo.PE.PrestacionObs_MPE>();
            else
            {
                using (PrestacionPrc prc = new PrestacionPrc(Motor))
                {
                    List<PrestacionObs_MPE> lista = prc.SeleccionarObservacionLista(codPrestacion);
                    // MOSTRARAEMPLEADO is trimmed and upper-cased before comparison, so " s "
                    // counts as visible. A null value yields null and the row is dropped.
                    var lista2 = lista?.Where(x => x.MOSTRARAEMPLEADO?.Trim().ToUpper() == "S")?.ToList();
                    // A null list from the data layer also ends up as an empty list.
                    datosListaObservacionEmpleadoOT = lista2 ?? new List<PrestacionObs_MPE>();
                }
            }
            return datosListaObservacionEmpleadoOT;
        }


        #endregion
    }
}
