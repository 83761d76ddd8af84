/*
 * Loads and validates the data behind a prestación request: certificate checks, the step timeline,
 * whether an action is allowed in the current state, withdrawal (desistir), and the edit view
 * model. Reads go through _prestacionOTBD. Permissions, messages and configuration values come
 * from Motor and _prestacionPrc. CargarDesistir and CargarSolicitud first resolve a connection
 * string for the request's employee, using ObtenerUltimaEntidad and ObtenerCadenaConexion, then
 * read messages and employee data through it. CargarProcesoOT lists the recorded steps, appends
 * the catalog steps not yet reached, and sets PuedeDesistir through ValidarEstadoEfecto with the
 * "DESISTIR" entry.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.HG.TO;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PP.TO;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Validar certificado vigente
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codTipoPrestacion"></param>
        /// <param name="codTipoTramite"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public Decimal? ValidarCertificado(Decimal codEmpleado, Decimal codTipoPrestacion, Decimal codTipoTramite)
        {
            // Stays null when the prestación type and trámite pair does not require a certificate,
            // so callers get null rather than an error in that case.
            Decimal? codCertificacion = null;
            // Only the first matching row's VALIDACERT flag is used. If no row matches, no
            // certificate check is made.
            var tipoXTipoTramite = _pEListaPrc.ObtenerLista<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
            // Only the exact value "S" triggers the certificate check. Any other value returns
            // null without reading certificates.
            if (tipoXTipoTramite.Any() && tipoXTipoTramite.FirstOrDefault().VALIDACERT == "S")
            {
                var certificaciones = _certificacionPrc.SeleccionarXEmpleado(codEmpleado);
                // If the employee has no certificate with CODESTADOCERTIFICACION 2, the PECERFIN
                // message is thrown as an ApplicationException and no code is returned.
                if (!certificaciones.Any(x => x.CODESTADOCERTIFICACION == 2))
                    throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PECERFIN"));

                // This takes the last certificate in list order among those in state 2, the state
                // required by the check above.
                var certificado = certificaciones.LastOrDefault(x => x.CODESTADOCERTIFICACION == 2);
                // certificado cannot be null here, because the Any check above has already thrown
                // when no certificate is in state 2.
                codCertificacion = certificado.CODCERTIFICACION;
            }

            // Returns a certificate code only when the pair required validation and a certificate
            // in state 2 was found.
            return codCertificacion;
        }

        /// <summary>
        /// Cargar proceso de la prestación
        /// </summary>
        /// <param name="procesoprestacion"></param>
        /// <returns></returns>
        public ProcesoPrestacionOTViewModel_TO CargarProcesoOT(ProcesoPrestacionOTViewModel_TO procesoprestacion)
        {
            //información general
            procesoprestacion.InformacionGeneral = CargarInformacionGeneral(procesoprestacion.CodPrestacion);
            // pasosPosibles is the catalog of steps. procesoPasosPersona holds the steps recorded
            // for this prestación and drives the first half of the result.
            var pasosPosibles = SeleccionarProcesoPasos();
            var procesoPasosPersona = SeleccionarProcesoPrestacion(procesoprestacion.CodPrestacion);

            // The list is filled in two passes: first the recorded steps with Existe = true, then
            // the later catalog steps with Existe = false.
            List<ProcesoPasoOTMD_TO> pasosRealizados = new List<ProcesoPasoOTMD_TO>();
            ProcesoPasoOT_MPE pasoPosible;
            string EstadoPrestacion;
            // Recorded steps are listed in CODPROCESOPRESTACION order, so the timeline follows the
            // order of the recorded rows.
            foreach (var item in procesoPasosPersona.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                // Each recorded CODPROCESOPASO must exist in the catalog, because the fields of
                // pasoPosible are read below without a null check.
                pasoPosible = pasosPosibles.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                // The state text is read with one database call for each recorded step.
                EstadoPrestacion = _prestacionOTBD.SeleccionarEstadoOT(item.CODESTADOPRESTACION).ESTADOPRESTACION;
                pasosRealizados.Add(new ProcesoPasoOTMD_TO()
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = pasoPosible.PROCESOPASO,
                    Descripcion = pasoPosible.DESCRIPCION,
                    CodResponsable = pasoPosible.CODRESPONSABLE,
                    Existe = true,
                    Fecha = item.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    EstadoPrestacion = EstadoPrestacion,
                    Usuario = item.USUARIOMODIFICACION
                });
            }

            //se cargan los pasos posibles que no estan es el registro del proceso de la prestacion
            var ultimoPasoExistente = procesoPasosPersona.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

            // This needs at least one recorded step, because ultimoPasoExistente is dereferenced.
            // Pending steps are chosen by comparing step codes, not ORDEN. For example, if the
            // last recorded step has code 3 and the catalog holds codes 1 to 5, steps 4 and 5 are
            // appended.
            if (pasosPosibles.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                // Steps are selected by code but appended in ORDEN order. A catalog whose ORDEN
                // differs from its code order still selects by code.
                foreach (var item in pasosPosibles.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    // Pending steps have no date, state, recorded-process code or user, because
                    // nothing has been recorded for them yet.
                    pasosRealizados.Add(new ProcesoPasoOTMD_TO()
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = item.PROCESOPASO,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null,
                    });
                }
            }

            // The two-pass list replaces any ProcesoPasos already on the model passed in.
            procesoprestacion.ProcesoPasos = pasosRealizados;

            //puede desistir si ya cumplio los pasos minimos para desistir
            procesoprestacion.PuedeDesistir = ValidarEstadoEfecto(procesoprestacion.CodPrestacion, "DESISTIR");

            // The same instance that was passed in is returned, after being filled in place.
            return procesoprestacion;
        }

        /// <summary>
        /// Cargar información general de la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public InformacionGeneralOT_TO CargarInformacionGeneral(Decimal codPrestacion)
        {
            // Thin pass-through to the data layer.
            return _prestacionOTBD.CargarInformacionGeneral(codPrestacion);
        }

        /// <summary>
        /// Seleccionar proceso de una prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(Decimal codPrestacion)
        {
            // Returns every recorded step of the prestación. CargarProcesoOT orders them itself.
            return _prestacionOTBD.SeleccionarProcesoPrestacion(codPrestacion);
        }

        /// <summary>
        /// Validar estado prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codEntrada"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public bool ValidarEstadoEfecto(Decimal codPrestacion, string codEntrada)
        {
            // The current CODESTADOPRESTACION of the request is compared against a configured
            // list.
            var prestacion = SeleccionarPrestacionOT(codPrestacion);
            // The alias detail OTESTEFE for codEntrada holds a comma-separated list of state codes
            // in which the action is allowed.
            var estadosPuedeDesitir = Motor.LeerAliasNumeroDet("OTESTEFE", codEntrada);
            // A missing alias is treated as a configuration error. The exception text names the
            // alias key, such as OTESTEFE-DESISTIR.
            if (estadosPuedeDesitir == null)
                throw new ApplicationException("Debe parametrizar el alias OTESTEFE-" + codEntrada + " para identificar si puede ejecutar la acción con el estado actual de la prestación");

            // Split(',') does not trim entries, so a list written as "3, 5" yields " 5", which
            // does not match state 5.
            String[] estadosHabilitado = estadosPuedeDesitir.Split(',');
            // The comparison is an exact string match against the state's ToString. For example,
            // with the alias "3,5,7" and state 5, the entry "5" matches and the result is true.
            return estadosHabilitado.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());
        }

        /// <summary>
        /// Seleccionar prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionOT_VPE SeleccionarPrestacionOT(Decimal codPrestacion)
        {
            // Thin pass-through that returns the prestación view row used by the validation and
            // withdrawal methods.
            return _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

        }

        /// <summary>
        /// Cargar información para desistir
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public DesistirOTViewModel_TO CargarDesistir(Decimal codPrestacion)
        {
            // Builds only the intro text for the withdrawal screen. The motive and observation
            // fields are left for the user to fill.
            var desistirViewModel = new DesistirOTViewModel_TO();
            desistirViewModel.CodPrestacion = codPrestacion;

            var prestacionPersona = SeleccionarPrestacionOT(codPrestacion);
            // ObtenerUltimaEntidad takes a list, so the single employee is wrapped in a
            // one-element list.
            var entidadesEmpleado = new List<Decimal>() { prestacionPersona.CODEMPLEADO };
            var UltimaEntidad = ObtenerUltimaEntidad(entidadesEmpleado);
            // The connection string resolved here selects where the DESISOTP1 message is read
            // from.
            var conexion = ObtenerCadenaConexion(Motor, UltimaEntidad);
            String tipoPre = this._prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionPersona.CODTIPOPRESTACION).TIPOPRESTACION.ToString();
            // The third argument is the text used when the DESISOTP1 key is not configured.
            var msgCompleto = _prestacionPrc.ObtenerMensaje("DESISOTP1", conexion, "Configurar mensaje DESISOTP1");

            // Replace is case-sensitive and replaces every occurrence. When NUMERORADICADO is
            // blank, the prestación code is used instead. For example, a null radicado with
            // CODPRESTACION 1200 puts "1200" in both the radicado and code placeholders.
            desistirViewModel.DesistirParte1 = msgCompleto.Replace("{TIPOPRESTACION}", tipoPre)
                .Replace("{NUMERORADICADO}", !String.IsNullOrWhiteSpace(prestacionPersona.NUMERORADICADO) ? prestacionPersona.NUMERORADICADO : prestacionPersona.CODPRESTACION.ToString())
                .Replace("{CODPRESTACION}", prestacionPersona.CODPRESTACION.ToString());

            // The returned model carries only CodPrestacion and DesistirParte1.
            return desistirViewModel;
        }

        /// <summary>
        /// Desistir
        /// </summary>
        /// <param name="desistirModelo"></param>
        /// <exception cref="ApplicationException"></exception>
        public void Desistir(DesistirOTViewModel_TO desistirModelo)
        {
            // The state is re-read here instead of trusting the submitted model.
            var prestacionOT = SeleccionarPrestacionOT(desistirModelo.CodPrestacion);
            // States 98 and 99 block withdrawal; the message describes them as already rejected or
            // withdrawn. The OTESTEFE-DESISTIR list is not checked in this method.
            if (prestacionOT.CODESTADOPRESTACION == 98 || prestacionOT.CODESTADOPRESTACION == 99)
                throw new ApplicationException("No puede desistir una prestación que ya ha sido rechazada o desistida");

            // The type code comes from the stored prestación, while the motive and observation
            // come from the submitted model.
            _prestacionOTBD.ActualizarDesistimiento(desistirModelo.CodPrestacion, prestacionOT.CODTIPOPRESTACION, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento);
        }

        /// <summary>
        /// Cargar Información General para edición de la prestación
        /// </summary>
        /// <param name="codProceso"></param>
        /// <returns></returns>
        public SolicitudOTViewModel_TO CargarSolicitud(Decimal codProceso, UsuarioExterno_M_TO usuarioExterno = null)
        {
            // The permission check runs before any data is read, so an unauthorised caller gets no
            // reads.
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionOT", "S");

            var solicitudVM = new SolicitudOTViewModel_TO();
            solicitudVM.CodProcesoPrestacion = codProceso;

            // The prestación is found through the process record, so codProceso must identify an
            // existing ProcesoPrestacionOT row.
            var procesoPrestacion = SeleccionarProcesoPrestacionOT(codProceso);
            var prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(procesoPrestacion.CODPRESTACION);

            // A numeric Motor.Usuario is treated as an employee and may open only their own
            // prestación. Non-numeric users skip this ownership check.
            if (Validar_TO.EsNumero(Motor.Usuario))
            {
                
                // When an external user is supplied, its linked employee code takes precedence
                // over Motor.Usuario.
                decimal codEmpleado;
                if (usuarioExterno != null)
                    codEmpleado = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
                else
                    codEmpleado = Convert.ToDecimal(Motor.Usuario);

                // Fails when the prestación belongs to a different employee than the caller
                // resolved above.
                if (prestacionOT.CODEMPLEADO != codEmpleado)
                    throw new ApplicationException("Usuario no Autorizado.");
            }
               

            // Same connection resolution as in CargarDesistir, used here for employee data and
            // message texts.
            var entidadesEmpleado = new List<Decimal>() { prestacionOT.CODEMPLEADO };
            var UltimaEntidad = ObtenerUltimaEntidad(entidadesEmpleado);
            var conexion = ObtenerCadenaConexion(Motor, UltimaEntidad);

            var tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION);
            // tipoPre is a short code string that drives the CES, PEN and AUX flags below and
            // picks which detail table is read.
            var tipoPre = this._prestacionOTBD.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);
            var tipoOTXTipoTram = this._prestacionOTBD.SeleccionarTipoOTXTipoTramite(prestacionOT.CODTIPOPRESTACION, prestacionOT.CODTIPOTRAMITE);

            solicitudVM.DatosEmpleado = SeleccionarEmpleadoOT(procesoPrestacion.CODPRESTACION, conexion);
            solicitudVM.CodPrestacion = procesoPrestacion.CODPRESTACION;
            solicitudVM.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            solicitudVM.CodTipoPrestacion = tipoPrestacion.CODTIPOPRESTACION;
            // CODTIPOPRESTACIONPADRE must be set on the type, because .Value is read without a
            // check.
            solicitudVM.CodTipoPrestacionPadre = tipoPrestacion.CODTIPOPRESTACIONPADRE.Value;
            solicitudVM.CodTipoPrestacionHomologo = tipoPrestacion.CODHOMOLOGO ?? 0;
            solicitudVM.CodProcesoPrestacion = codProceso;
            // Only one of these three flags can be true, since they compare the same string to
            // different codes.
            solicitudVM.EsCesantias = tipoPre == "CES";
            solicitudVM.EsPension = tipoPre == "PEN";
            solicitudVM.EsAuxilio = tipoPre == "AUX";
            solicitudVM.TipoPre = tipoPre;
            // Each trámite flag is true for exactly one CODTIPOTRAMITE value, so at most one of
            // the four is set.
            solicitudVM.EsFallo = 1 == prestacionOT.CODTIPOTRAMITE;
            solicitudVM.EsReliquidacion = 3 == prestacionOT.CODTIPOTRAMITE;
            solicitudVM.EsAjuste = 6 == prestacionOT.CODTIPOTRAMITE;
            solicitudVM.EsAjusteCesantia = 2 == prestacionOT.CODTIPOTRAMITE;
            solicitudVM.CodBanco = prestacionOT.CODBANCO;
            solicitudVM.CodCuentaTipo = prestacionOT.CODCUENTATIPO;
            solicitudVM.NumCuenta = prestacionOT.NUMCUENTA;
            solicitudVM.EmailAlterno = prestacionOT.EMAILALTERNO;
            solicitudVM.NumRadicado = prestacionOT.NUMERORADICADOREF;
            solicitudVM.FechaRadicado = prestacionOT.FECHARADICADOREF;
            solicitudVM.NumActo = prestacionOT.NUMEROACTOREF;
            solicitudVM.FechaActo = prestacionOT.FECHAACTOREF;
            solicitudVM.FechaNotificacion = prestacionOT.FECHANOTIFICACIONREF;
            solicitudVM.Descripcion = prestacionOT.DESCRIPCION;
            solicitudVM.CodMotivo = prestacionOT.CODMOTIVO ?? 0;
            solicitudVM.EmailAlterno = prestacionOT.EMAILALTERNO;
            // The request counts as made by someone else when the applicant differs from the
            // employee.
            solicitudVM.EsUsuarioExt = prestacionOT.CODEMPLEADO != prestacionOT.CODSOLICITANTE;
            solicitudVM.Liquidar = prestacionOT.LIQUIDAR;
            solicitudVM.CodTipoCesantia = prestacionOT.CODTIPOCES;
            solicitudVM.CodMotivoCesantia = prestacionOT.CODMOTIVOCES;

            solicitudVM.CodMotivoCambioRegimen = prestacionOT.CODMOTIVOCAMREG;
            solicitudVM.CodRegimenParcial = prestacionOT.CODREGIMENPARCIAL;
            solicitudVM.RegimenParcialFechaDesde = prestacionOT.RPFECHADESDE;
            solicitudVM.RegimenParcialFechaHasta = prestacionOT.RPFECHAHASTA;
            // The PREOT_MXR_HW value is passed to the view as-is, defaulting to "0".
            var codHabilitaRegimenParcial = Motor.LeerConfiguracion2("PREOT_MXR_HW", "0");
            solicitudVM.CodHabilitaRegimenParcial = codHabilitaRegimenParcial;


            //CTROT
            solicitudVM.CtrlOT = ObtenerCtrlOT(solicitudVM.CodTipoPrestacion, solicitudVM.CodTipoTramite);

            //representante
            var represent = _prestacionOTBD.SeleccionarRepresentante(solicitudVM.CodPrestacion);
            // A representative is optional. Without one, every representative field keeps its
            // default.
            if (represent != null)
            {
                solicitudVM.Nombre1Represent = represent.NOMBRE1;
                solicitudVM.Nombre2Represent = represent.NOMBRE2;
                solicitudVM.Apellido1Represent = represent.APELLIDO1;
                solicitudVM.Apellido2Represent = represent.APELLIDO2;
                solicitudVM.CodParentescoRepresent = represent.CODPARENTESCO;
                solicitudVM.CodTipoDocumentoRepresent = represent.CODTIPODOCUMENTO;
                solicitudVM.NumDocumentoRepresent = represent.NUMDOCUMENTO;
                solicitudVM.NumeroTarjetaRepresent = represent.NUMTARJETAPROFESIONAL;
                solicitudVM.EsApoderado = represent.ESAPODERADO == "S";
                solicitudVM.EmailRepresent = represent.EMAIL;
                solicitudVM.TelefonoRepresent = represent.TELEFONO;
                solicitudVM.MovilRepresent = represent.MOVIL;
                solicitudVM.CodParentescoRepresent = represent.CODPARENTESCO;
            }
            // Pension details come from a separate table and are read only when tipoPre is "PEN".
            if (solicitudVM.EsPension)
            {
                //datos propios de pensión
                var prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(procesoPrestacion.CODPRESTACION);
                solicitudVM.NumVinculacionRef = prestacionPen.NUMVINCULACIONREF ?? 0;
                solicitudVM.CodPrestacionRef = prestacionPen.CODPRESTACIONREF ?? 0;
                solicitudVM.Pension.FECHAPENSIONADO = prestacionPen.FECHAPENSIONADO;
                solicitudVM.Pension.NUMRESOLUCION = prestacionPen.NUMRESOLUCIONREF;
                solicitudVM.Pension.FECHARESOLUCION = prestacionPen.FECHARESOLUCIONREF;
                solicitudVM.Pension.FECHAFALLECIMIENTO = prestacionPen.FECHAFALLECIMIENTO;
                solicitudVM.Pension.FECHASTATUS = prestacionPen.FECHASTATUS;
                solicitudVM.Pension.VALORMESADASTATUS = prestacionPen.VALORMESADASTATUS;
                solicitudVM.Pension.FECHAEFECTIVIDAD = prestacionPen.FECHAEFECTIVIDAD;
                solicitudVM.Pension.VALORMESADAEFECTIVIDAD = prestacionPen.VALORMESADA;
                solicitudVM.Pension.FECHAPRESCRIPCION = prestacionPen.FECHAPRESCRIPCIONOT;

                // With a referenced prestación, the reference dates come from that pension record,
                // but the reference mesada values still come from prestacionPen. Without one,
                // everything comes from prestacionPen's own REF columns.
                if (prestacionPen.CODPRESTACIONREF.HasValue && prestacionPen.CODPRESTACIONREF.Value > 0)
                {
                    var dtspenref = _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionPen.CODPRESTACIONREF.Value);
                    solicitudVM.Pension.FECHASTATUSREF = dtspenref.FECHASTATUS;
                    solicitudVM.Pension.VALORMESADASTATUSREF = prestacionPen.VALORMESADASTATUSREF;
                    solicitudVM.Pension.FECHAEFECTIVIDADREF = dtspenref.FECHAEFECTIVIDAD;
                    solicitudVM.Pension.VALORMESADAEFECTIVIDADREF = prestacionPen.VALORMESADAREF;
                    solicitudVM.Pension.FECHAPRESCRIPCIONREF = dtspenref.FECHAPRESCRIPCION;
                }
                else
                {
                    solicitudVM.Pension.FECHASTATUSREF = prestacionPen.FECHASTATUSREF;
                    solicitudVM.Pension.VALORMESADASTATUSREF = prestacionPen.VALORMESADASTATUSREF;
                    solicitudVM.Pension.FECHAEFECTIVIDADREF = prestacionPen.FECHAEFECTIVIDADREF;
                    solicitudVM.Pension.VALORMESADAEFECTIVIDADREF = prestacionPen.VALORMESADAREF;
                    solicitudVM.Pension.FECHAPRESCRIPCIONREF = prestacionPen.FECHAPRESCRIPCIONREF;
                }

                solicitudVM.Pension.PorcentajeCapacidadLaboral = prestacionPen.PORCENTAJECAPACIDADLABORAL;
                solicitudVM.Pension.FECHADICTAMEN = prestacionPen.FECHADICTAMEN;
                solicitudVM.Pension.FECHAESTRUCTURACION = prestacionPen.FECHAESTRUCTURACION;

                // The pension is queried again, using code 0 when there is no reference. The
                // result may be null, hence the null-conditional reads.
                var dtspenRef = _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionPen.CODPRESTACIONREF ?? 0);

                solicitudVM.Pension.PorcentajeCapacidadLaboralRef = dtspenRef?.PORCENTAJECAPACIDADLABORAL;
                solicitudVM.Pension.FECHADICTAMENREF = dtspenRef?.FECHADICTAMEN;
                solicitudVM.Pension.FECHAESTRUCTURACIONREF = dtspenRef?.FECHAESTRUCTURACION;

                // EsInvalidez and EsFallecimiento are each set from a fixed set of four
                // CODTIPOPRESTACION codes.
                solicitudVM.Pension.EsInvalidez = prestacionPen.CODTIPOPRESTACION == 19 || prestacionPen.CODTIPOPRESTACION == 20 || prestacionPen.CODTIPOPRESTACION == 21 || prestacionPen.CODTIPOPRESTACION == 24;
                solicitudVM.Pension.EsFallecimiento = prestacionPen.CODTIPOPRESTACION == 17 || prestacionPen.CODTIPOPRESTACION == 15 || prestacionPen.CODTIPOPRESTACION == 18 || prestacionPen.CODTIPOPRESTACION == 14;
            }
            // Each branch overwrites CodPrestacionRef, but tipoPre allows at most one of the
            // pension, auxilio and cesantías branches to run.
            if (solicitudVM.EsAuxilio)
            {
                var auxilio = _prestacionOTBD.SeleccionarPrestacionAux(procesoPrestacion.CODPRESTACION);
                solicitudVM.CodPrestacionRef = auxilio.CODPRESTACIONREF ?? 0;
            }
            if (solicitudVM.EsCesantias)
            {
                var cesantias = _prestacionOTBD.SeleccionarPrestacionCes(procesoPrestacion.CODPRESTACION);
                solicitudVM.CodPrestacionRef = cesantias.CODPRESTACIONREF ?? 0;
            }
            // Fallo data is loaded only when EsFallo is set, that is for trámite 1.
            if (solicitudVM.EsFallo)
                solicitudVM.Fallo = SeleccionarFalloOT(procesoPrestacion.CODPRESTACION);

            solicitudVM.FechaPago = prestacionOT.FECHAPAGOREF;
            solicitudVM.ValorPagado = prestacionOT.VALORPAGOREF;

            // Always true here.
            solicitudVM.EsOrdenValido = true;

            solicitudVM.Suspendido = EsSuspendido(solicitudVM.CodPrestacion);
            // Both texts default to an empty string when the message key is not configured.
            solicitudVM.CertificaTexto = _prestacionPrc.ObtenerMensaje("SOOTPRCER", conexion, "");
            solicitudVM.AutorizaTexto = _prestacionPrc.ObtenerMensaje("SOOTPRAUT", conexion, "");

            // The state is formatted with "#0", giving an integer without decimals. For example,
            // state 3 gives "3", which matches the default list only if that list contains it; the
            // default "0" matches state 0 only.
            var estHabOpc = Motor.LeerConfiguracion2("PREOT_ESTHABOPC", "0").Split(',');
            solicitudVM.HabilitarTodasLasOpciones = estHabOpc.Contains(prestacionOT.CODESTADOPRESTACION.ToString("#0"));
            solicitudVM.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREOT_HAB_OD", "N") == "S";
            // Every PREOT_EST_OD entry must parse as a decimal, otherwise decimal.Parse throws.
            // With the default "3", other documents are shown only in state 3.
            var estadosOtrosDocu = Motor.LeerConfiguracion2("PREOT_EST_OD", "3").Split(',').Select(decimal.Parse).ToList();
            // This compares decimal values, not strings, so no formatting is involved.
            solicitudVM.MostrarOtrosDocumentos = estadosOtrosDocu.Contains(prestacionOT.CODESTADOPRESTACION);

            return solicitudVM;
        }

        /// <summary>
        /// Seleccionar proceso de la prestación
        /// </summary>
        /// <param name="codProceso"></param>
        /// <returns></returns>
        public ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacionOT(Decimal codProceso)
        {
            // Thin pass-through that returns the process record used to locate the prestación.
            return _prestacionOTBD.SeleccionarProcesoPrestacionOT(codProceso);
        }

        /// <summary>
        /// Seleccionar empleado de la prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="cadenaConexion"></param>
        /// <returns></returns>
        public DatosEmpleadoOT_TO SeleccionarEmpleadoOT(Decimal codPrestacion, string cadenaConexion)
        {
            // The employee data is read with the connection string resolved by the caller.
            return _prestacionOTBD.SeleccionarEmpleadoOT(codPrestacion, cadenaConexion);
        }

        /// <summary>
        /// // Obtener Control Ot
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <param name="codTipoTramite"></param>
        /// <returns></returns>
        private PrestacionOTCtrl_MPE ObtenerCtrlOT(Decimal codTipoPrestacion, Decimal codTipoTramite)
        {
            // The control row is looked up by prestación type and trámite pair.
            var ctrlOT = this._prestacionOTBD.ObtenerCtrlOT(codTipoPrestacion, codTipoTramite);
            // When no control row is configured, a default is built in memory and not stored. It
            // requires every section except beneficiary modification (REQMODBEN "N").
            if (ctrlOT == null)
            {
                ctrlOT = new PrestacionOTCtrl_MPE();
                ctrlOT.REQRADPREVPEN = "S";
                ctrlOT.REQFONDOSPRIVADOS = "S";
                ctrlOT.INFBANCMOSTMENSAJE = "S";
                ctrlOT.REQINFOBANCARIA = "S";
                ctrlOT.REQBENEFICIARIOS = "S";
                ctrlOT.REQINFOFALLO = "S";
                ctrlOT.REQMODBEN = "N";
                ctrlOT.REQDDLPRE = "S";
                ctrlOT.REQDDLPEN = "S";
                ctrlOT.REQPCL = "S";
                ctrlOT.REQMOTCES = "S";
            }
            // Never returns null, so callers can read the flags without a null check.
            return ctrlOT;
        }
    }
}
