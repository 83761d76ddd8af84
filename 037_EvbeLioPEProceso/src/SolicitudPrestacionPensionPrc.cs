/*
 * Loads, classifies, saves and approves pension benefit requests for three categories: retirement
 * (Jubilado), survivor substitution (SustitucionPensional) and disability (Invalidez). The three
 * Cargar methods read the process record and its pension row into a
 * SolicitudPrestacionPensionViewModel. DefinirTipoPension and DefinirTipoPensionElegida set the
 * pension type, then recompute contributed days, absences and CETIL days up to a status date from
 * ObtenerFechaStatus. GuardarSolicitudPrestacionPension turns that status date into effectivity
 * and prescription dates, builds the row and advances the workflow through
 * TransaccionSiguientePaso. AprobarSolicitudPrestacionPension moves the later review steps, and
 * the beneficiary methods check dependants against a configurable control list.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using FendaNo.Modelo.PE;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using Prestacion_M = EvbeLio.PE.Modelo.Prestacion_M;
using SolicitudPrestacionPensionViewModel = EvbeLio.PE.Modelo.SolicitudPrestacionPensionViewModel;
using PensionBeneficiario_M = EvbeLio.PE.Modelo.PensionBeneficiario_M;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PensionadoOTDatos = EvbeLio.PE.Modelo.PensionadoOTDatos;

#endregion

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Every method reads data and configuration through the Motor property inherited from BasePrc.
    /// Each instance holds three helper objects that it creates in the constructor and releases in
    /// Dispose.
    /// </summary>
    public class SolicitudPrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Data access for request-specific records: legal representative, beneficiaries,
        /// substitution and heirs' allowance records, possession and retirement dates, and DANE
        /// codes. It is shared by all calls on this instance.
        /// </summary>
        private SolicitudPrestacionPensionBD _solicitudPrestacionPensionBD;
        /// <summary>
        /// _prestacionPrc handles workflow transitions, observation lists and alias lists.
        /// _prestacionPensionPrc reads pension rows, maps states and assigns users. Several methods
        /// still open their own short-lived PrestacionPensionPrc or PrestacionPrc in a using block
        /// instead of these fields.
        /// </summary>
        private PrestacionPrc _prestacionPrc;
        private PrestacionPensionPrc _prestacionPensionPrc;

        public SolicitudPrestacionPensionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // All three helpers are built on the same Motor instance that the base class receives.
            _solicitudPrestacionPensionBD = new SolicitudPrestacionPensionBD(MotorBD);
            _prestacionPensionPrc = new PrestacionPensionPrc(MotorBD);
            _prestacionPrc = new PrestacionPrc(MotorBD);
        }
        // Controla la finalización del acceso a datos
        protected override void Dispose(bool disposing)
        {
            // Helpers are disposed only on the explicit disposing path. The fields are nulled on
            // both paths, so any use after Dispose fails with a NullReferenceException rather than
            // reaching a released helper.
            if (disposing)
            {
                _solicitudPrestacionPensionBD.Dispose();
                _prestacionPrc.Dispose();
                _prestacionPensionPrc.Dispose();
            }
            _solicitudPrestacionPensionBD = null;
            _prestacionPrc = null;
            _prestacionPensionPrc = null;
            // The base class is disposed last, after the helpers that were built on its Motor.
            base.Dispose(disposing);
        }

        #region Solicitud PensiOn Jubilado
        /// <summary>
        /// Builds the retirement-category view model from a process code. The process record
        /// supplies CODPRESTACION, which keys every later lookup. Pension-row fields are copied,
        /// codes are resolved to names, and configuration decides which options and document
        /// sections the screen shows. After the using blocks close, a state of 3 adds a
        /// retirement-validation message, and the Prestacion record is attached last.
        /// </summary>
        public SolicitudPrestacionPensionViewModel CargarSolicitudPension(decimal codProcesoPension)
        {
            // The permission check runs before any data is read, so a caller without "S" rights on
            // "PrestacionPension" triggers no reads.
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var solicitudPrestacionPension = new SolicitudPrestacionPensionViewModel
            {
                CodProcesoPrestacionPension = codProcesoPension
            };
            // Only CODPRESTACION is taken from the process record; everything else in this method
            // is keyed on it.
            using (ProcesoPrestacionPensionPrc procesoPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
            {
                ProcesoPrestacionPension_MPE procesoPrestacionPension = procesoPensionPrc.Seleccionar(codProcesoPension);
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionPension_MPE prestacionPension =
                        prestacionPrc.SeleccionarPrestacionPension(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.CodPrestacion = procesoPrestacionPension.CODPRESTACION;
                    // The pension state code set here also drives EsOrdenValido,
                    // HabilitarTodasLasOpciones, MostrarOtrosDocumentos and the state-3 retirement
                    // check at the end of the method.
                    solicitudPrestacionPension.CodEstadoPrestacion = prestacionPension.CODESTADOPRESTACIONPENSION;
                    solicitudPrestacionPension.CodTipoPensionInicial = prestacionPension.CODTIPOPENSIONINICIAL;

                    using (PrestacionPrc procesoPrestacionPrc = new PrestacionPrc(Motor))
                    {
                        // Empleado is assigned early because later lines write DIASCOTIZADOS,
                        // FECHAPOSESION and CODDANE into this same object.
                        solicitudPrestacionPension.Empleado =
                            procesoPrestacionPrc.SeleccionarEmpleadoPrestacion(procesoPrestacionPension.
                                CODPRESTACION);
                    }

                    PensionRepresenLegal_MPE pensionRepresenLegal =
                        _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(
                            procesoPrestacionPension.CODPRESTACION);
                    // A legal representative is optional. When one exists, its DIRECCION also
                    // fills DireccionM.DireccionCompleta so the address field shows the stored
                    // text.
                    if (pensionRepresenLegal != null)
                    {
                        solicitudPrestacionPension.RepresentanteLegal = pensionRepresenLegal;
                        solicitudPrestacionPension.DireccionM.DireccionCompleta = pensionRepresenLegal.DIRECCION;
                    }

                    solicitudPrestacionPension.CodBanco = prestacionPension.CODBANCO;
                    solicitudPrestacionPension.CodCuentaTipo = prestacionPension.CODCUENTATIPO;
                    solicitudPrestacionPension.NumCuenta = prestacionPension.NUMCUENTA;
                    solicitudPrestacionPension.CategoriaPension = EnumCategoriaPension.Jubilado;
                    solicitudPrestacionPension.FechaDeceso = prestacionPension.FECHADECESO;
                    solicitudPrestacionPension.PorcentajeCapacidadLaboral =
                        prestacionPension.PORCENTAJECAPACIDADLABORAL;
                    // The text copy of the capacity percentage is kept beside the numeric value.
                    // DefinirTipoPension and GuardarSolicitudPrestacionPension prefer this text
                    // whenever it is not blank.
                    solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral =
                        prestacionPension.PORCENTAJECAPACIDADLABORAL?.ToString();
                    solicitudPrestacionPension.PorcentajeDeficiencia = prestacionPension.PORCENTAJEDEFICIENCIA;
                    solicitudPrestacionPension.CodMotivoInvalidez = prestacionPension.CODMOTIVOINVALIDEZ;
                    solicitudPrestacionPension.FechaDictamen = prestacionPension.FECHADICTAMEN;
                    solicitudPrestacionPension.FechaEstructuracion = prestacionPension.FECHAESTRUCTURACION;
                    // Flags are stored as strings. Only "S" maps to true; "N", null or any other
                    // value maps to false.
                    solicitudPrestacionPension.ActivoFechaDeceso = prestacionPension.ACTIVOFECHADECESO == "S";
                    solicitudPrestacionPension.PensionOtraEntidad = prestacionPension.PENSIONOTRAENTIDAD == "S";
                    solicitudPrestacionPension.FechaOtraPension = prestacionPension.FECHAOTRAPENSION;
                    solicitudPrestacionPension.CodFondoOtraPension = prestacionPension.CODFONDOOTRAPENSION;
                    // Tells whether this prestación is at the head of the chronological queue for
                    // its current state (see EsOrdenValido).
                    solicitudPrestacionPension.EsOrdenValido = EsOrdenValido(procesoPrestacionPension.CODPRESTACION,
                        prestacionPension.CODESTADOPRESTACIONPENSION);
                    using (PEListaPrc peListaPrc = new PEListaPrc(Motor))
                    {
                        // Each text is the MENSAJE of the first message with the given code, or
                        // null when no such message exists.
                        solicitudPrestacionPension.CertificaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRCER").FirstOrDefault()?.MENSAJE;
                        solicitudPrestacionPension.AutorizaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRAUT").FirstOrDefault()?.MENSAJE;
                    }

                    PrestacionInfo_MPE prestacionInfo =
                        prestacionPrc.SeleccionarPrestacionInfo(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.EmailAlterno = prestacionPension.EMAILALTERNO;
                    solicitudPrestacionPension.CodCertificado = prestacionPension.CODCERTIFICACION;
                    solicitudPrestacionPension.TotalSemanasCotizadas = prestacionPension.SEMANASCOTIZADAS;
                    solicitudPrestacionPension.DiasCotizado = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.DiasAus = prestacionPension.DIASAUS;
                    solicitudPrestacionPension.TieneHijoConDiscapacidad =
                        prestacionPension.TIENEHIJOCONDISCAPACIDAD == "S";
                    // A missing NUMVINCULACION is passed as 0. FECHAINGRESOEMPRESA is then read
                    // directly from whatever vinculation record comes back for that number.
                    solicitudPrestacionPension.FechaUltimoIngreso =
                        prestacionPrc.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION ?? 0)
                            .FECHAINGRESOEMPRESA;
                    solicitudPrestacionPension.CodTipoPension = prestacionPension.CODTIPOPENSION;
                    solicitudPrestacionPension.TipoPension =
                        prestacionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION)?.TIPOPENSION;
                    solicitudPrestacionPension.CodTipoPensionInicial = prestacionPension.CODTIPOPENSIONINICIAL;
                    // The pending flag is true only for type codes 91, 92 and 93.
                    // DefinirTipoPension later overwrites it.
                    solicitudPrestacionPension.TipoPensionPendiente =
                        prestacionPension.CODTIPOPENSION == 91
                        || prestacionPension.CODTIPOPENSION == 92
                        || prestacionPension.CODTIPOPENSION == 93;
                    solicitudPrestacionPension.Empleado.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.Empleado.FECHAPOSESION =
                        ObtenerFechaPosesion(prestacionPension.CODPRESTACION);
                    // The DANE code is looked up from the dependency code in PrestacionInfo.
                    solicitudPrestacionPension.Empleado.CODDANE = ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);
                    solicitudPrestacionPension.CodSubTipoPension = prestacionPension.CODSUBTIPOPENSION;
                    // The subtype name is looked up only when a subtype code exists; otherwise it
                    // is null. The Definir methods use string.Empty for the same case.
                    solicitudPrestacionPension.SubTipoPension =
                        prestacionPension.CODSUBTIPOPENSION.HasValue ? prestacionPrc.SeleccionarSubTipoPension(prestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;
                    // Type 7 loads the substitution record, and type 17 loads the heirs' allowance
                    // record. When nothing is stored, an empty object is used, so the view and
                    // AprobarSolicitudPrestacionPension always get a non-null instance for these
                    // types.
                    if (solicitudPrestacionPension.CodTipoPension == 7)
                        solicitudPrestacionPension.PensionSustitucion =
                            _solicitudPrestacionPensionBD.ObtenerPensionSustitucion(
                                procesoPrestacionPension.CODPRESTACION) ?? new PensionSustitucion_MPE();

                    if (solicitudPrestacionPension.CodTipoPension == 17)
                        solicitudPrestacionPension.PensionMesadaHerederos =
                                _solicitudPrestacionPensionBD.ObtenerPensionMesadaHerederos(procesoPrestacionPension.CODPRESTACION) ?? new PensionMesada_MPE();

                    solicitudPrestacionPension.Suspendido = prestacionPension.SUSPENDIDO;
                    //Se agrega variable para indicar si el tipo de pension es desconocido
                    solicitudPrestacionPension.EsTipoPensionDesconocido =
                        prestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
                    solicitudPrestacionPension.CodTipoPensionElegidaEmp =
                        prestacionPension.CODTIPOPENSIONELEGIDAEMP;
                    solicitudPrestacionPension.TipoPensionElegidaObs = prestacionPension.TIPOPENSIONELEGIDAOBS;
                    // The three texts come from PrestacionPrc.ObtenerMensaje with an empty
                    // default. This method loads all three; the deceased and disability loaders
                    // load only the change message.
                    solicitudPrestacionPension.TipoPensionCambiarMensaje =
                        PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_CAMMEN", "");
                    solicitudPrestacionPension.TipoPensionSugeridaMensaje =
                        PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_SUGMEN", "");
                    solicitudPrestacionPension.TipoPensionElegidaMensaje =
                        PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_ELEMEN", "");
                    // The name of the employee-chosen type is resolved only when the employee
                    // picked one; otherwise TipoPensionElegidaEmp keeps its default.
                    if (prestacionPension.CODTIPOPENSIONELEGIDAEMP != null)
                    {
                        solicitudPrestacionPension.TipoPensionElegidaEmp = prestacionPrc
                            .SeleccionarTipoPension(prestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)
                            ?.TIPOPENSION;
                    }

                    solicitudPrestacionPension.DiasCetil = prestacionPension.DIASCETIL;

                    var observacionLista = _prestacionPrc.SeleccionarObservacionLista(procesoPrestacionPension.CODPRESTACION);
                    // Only observations flagged MOSTRARAEMPLEADO = "S" reach the view. A null list
                    // stays null because of the null-conditional.
                    observacionLista = observacionLista?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
                    solicitudPrestacionPension.ObservacionEmpleadoLista = observacionLista;

                    // PREPEN_ESTHABOPC holds a comma-separated list of state codes (default "0").
                    // The state is formatted with "#0", so a state of 3 becomes "3" and must match
                    // an entry exactly. Entries are compared as written, without trimming.
                    var estadoHabilitarOpcnionesTexto = Motor.LeerConfiguracion2EF("PREPEN_ESTHABOPC", "0").Split(',');
                    solicitudPrestacionPension.HabilitarTodasLasOpciones =
                        estadoHabilitarOpcnionesTexto.Contains(
                            prestacionPension.CODESTADOPRESTACIONPENSION.ToString("#0"));

                    // Other documents are enabled only when PREPEN_HAB_OD is "S"; the default "N"
                    // disables them.
                    solicitudPrestacionPension.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREPEN_HAB_OD", "N") == "S";
                    // PREPEN_EST_OD (default "3") is parsed entry by entry with decimal.Parse, so
                    // a non-numeric entry throws FormatException. MostrarOtrosDocumentos is true
                    // when the current state is in that list.
                    var estadoImagene = Motor.LeerConfiguracion2("PREPEN_EST_OD", "3").Split(',');
                    List <decimal> estadoOtrosDocumentos = estadoImagene.Select(decimal.Parse).ToList();
                    solicitudPrestacionPension.MostrarOtrosDocumentos = estadoOtrosDocumentos.Contains(prestacionPension.CODESTADOPRESTACIONPENSION);
                    // This read uses NUMVINCULACION.Value, so the prestación info must carry a
                    // vinculation number here. The earlier FechaUltimoIngreso lookup falls back to
                    // 0 instead.
                    solicitudPrestacionPension.FechaRetiro = _prestacionPensionPrc.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.Value).RETIROFECHA;
                }
            }

            // The retirement rule is checked only in state 3. A null result means the type does
            // not require retirement or a retirement date exists.
            if (solicitudPrestacionPension.CodEstadoPrestacion == 3)
                solicitudPrestacionPension.MensajeErrorRetiro =
                    ValidarRetiro(solicitudPrestacionPension.CodPrestacion, solicitudPrestacionPension.CodTipoPension,
                        solicitudPrestacionPension.TipoPension);
            // Prestacion is attached after the helper objects are disposed; ObtenerPrestacion uses
            // its own data-access object.
            solicitudPrestacionPension.Prestacion = ObtenerPrestacion(solicitudPrestacionPension.CodPrestacion);
            return solicitudPrestacionPension;
        }

        /// <summary>
        /// Never returns null: a missing prestación yields a new, empty Prestacion_M, so views can
        /// read its properties without a null check.
        /// </summary>
        private Prestacion_M ObtenerPrestacion(decimal codPrestacion)
        {
            using (PrestacionBD prestacionBd = new PrestacionBD(Motor))
            {
                Prestacion_M prestacion = prestacionBd.ObtenerPrestacion(codPrestacion);
                if (prestacion != null) return prestacion;
            }

            return new Prestacion_M();
        }

        /// <summary>
        /// Refreshes only the employee part of an existing view model: employee record, possession
        /// date and DANE code for its CodPrestacion. All other fields are left as they are. The
        /// info record comes from the shared _prestacionPensionPrc rather than the local helper.
        /// </summary>
        public void CargarSolicitudPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                solicitudPrestacionPension.Empleado =
                            prestacionPrc.SeleccionarEmpleadoPrestacion(solicitudPrestacionPension.CodPrestacion);

                solicitudPrestacionPension.Empleado.FECHAPOSESION =
                   ObtenerFechaPosesion(solicitudPrestacionPension.CodPrestacion);
                PrestacionInfo_MPE prestacionInfo =
                       _prestacionPensionPrc.SeleccionarPrestacionInfo(solicitudPrestacionPension.CodPrestacion); solicitudPrestacionPension.Empleado.CODDANE = ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);
            }
        }

        /// <summary>
        /// Deceased (substitution) variant of the loader. It follows the same read path as the
        /// retirement loader. It sets CategoriaPension to SustitucionPensional and adds
        /// EsMesadaHerederos. It does not copy the disability fields, load the substitution or
        /// heirs records, set the document and option flags, or run the state-3 retirement check.
        /// </summary>
        public SolicitudPrestacionPensionViewModel CargarSolicitudPensionFallecido(decimal codProcesoPension)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var solicitudPrestacionPension = new SolicitudPrestacionPensionViewModel
            {
                CodProcesoPrestacionPension = codProcesoPension
            };
            using (ProcesoPrestacionPensionPrc procesoPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
            {
                ProcesoPrestacionPension_MPE procesoPrestacionPension = procesoPensionPrc.Seleccionar(codProcesoPension);
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionPension_MPE prestacionPension =
                        prestacionPrc.SeleccionarPrestacionPension(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.CodPrestacion = procesoPrestacionPension.CODPRESTACION;
                    solicitudPrestacionPension.CodEstadoPrestacion = prestacionPension.CODESTADOPRESTACIONPENSION;

                    using (PrestacionPrc procesoPrestacionPrc = new PrestacionPrc(Motor))
                    {
                        solicitudPrestacionPension.Empleado =
                            procesoPrestacionPrc.SeleccionarEmpleadoPrestacion(procesoPrestacionPension.
                                CODPRESTACION);
                    }

                    PensionRepresenLegal_MPE pensionRepresenLegal =
                        _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(
                            procesoPrestacionPension.CODPRESTACION);
                    if (pensionRepresenLegal != null)
                    {
                        solicitudPrestacionPension.RepresentanteLegal = pensionRepresenLegal;
                        solicitudPrestacionPension.DireccionM.DireccionCompleta = pensionRepresenLegal.DIRECCION;
                    }

                    solicitudPrestacionPension.CodBanco = prestacionPension.CODBANCO;
                    solicitudPrestacionPension.CodCuentaTipo = prestacionPension.CODCUENTATIPO;
                    solicitudPrestacionPension.NumCuenta = prestacionPension.NUMCUENTA;
                    // This category is what GuardarSolicitudPrestacionPension later uses to write
                    // the deceased flags and save the legal representative.
                    solicitudPrestacionPension.CategoriaPension = EnumCategoriaPension.SustitucionPensional;
                    solicitudPrestacionPension.EsOrdenValido = EsOrdenValido(procesoPrestacionPension.CODPRESTACION,
                        prestacionPension.CODESTADOPRESTACIONPENSION);
                    using (PEListaPrc peListaPrc = new PEListaPrc(Motor))
                    {
                        solicitudPrestacionPension.CertificaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRCER").FirstOrDefault()?.MENSAJE;
                        solicitudPrestacionPension.AutorizaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRAUT").FirstOrDefault()?.MENSAJE;
                    }

                    PrestacionInfo_MPE prestacionInfo =
                        prestacionPrc.SeleccionarPrestacionInfo(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.FechaDeceso = prestacionPension.FECHADECESO;
                    solicitudPrestacionPension.EmailAlterno = prestacionPension.EMAILALTERNO;
                    solicitudPrestacionPension.CodCertificado = prestacionPension.CODCERTIFICACION;
                    solicitudPrestacionPension.TotalSemanasCotizadas = prestacionPension.SEMANASCOTIZADAS;
                    solicitudPrestacionPension.DiasCotizado = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.DiasAus = prestacionPension.DIASAUS;
                    solicitudPrestacionPension.ActivoFechaDeceso = prestacionPension.ACTIVOFECHADECESO == "S";
                    solicitudPrestacionPension.PensionOtraEntidad = prestacionPension.PENSIONOTRAENTIDAD == "S";
                    solicitudPrestacionPension.CodFondoOtraPension = prestacionPension.CODFONDOOTRAPENSION;

                    // As in the retirement loader, a missing vinculation number falls back to 0
                    // for this lookup.
                    solicitudPrestacionPension.FechaUltimoIngreso =
                        prestacionPrc.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION ?? 0)
                            .FECHAINGRESOEMPRESA;
                    solicitudPrestacionPension.FechaOtraPension = prestacionPension.FECHAOTRAPENSION;
                    solicitudPrestacionPension.CodTipoPension = prestacionPension.CODTIPOPENSION;
                    solicitudPrestacionPension.TipoPension =
                        prestacionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION)?.TIPOPENSION;
                    solicitudPrestacionPension.CodTipoPensionInicial = prestacionPension.CODTIPOPENSIONINICIAL;
                    solicitudPrestacionPension.TipoPensionPendiente = 
                        prestacionPension.CODTIPOPENSION == 91
                        || prestacionPension.CODTIPOPENSION == 92
                        || prestacionPension.CODTIPOPENSION == 93;
                    solicitudPrestacionPension.Empleado.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.Empleado.FECHAPOSESION =
                        ObtenerFechaPosesion(prestacionPension.CODPRESTACION);
                    solicitudPrestacionPension.Empleado.CODDANE = ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);
                    solicitudPrestacionPension.CodSubTipoPension = prestacionPension.CODSUBTIPOPENSION;
                    solicitudPrestacionPension.SubTipoPension =
                        prestacionPension.CODSUBTIPOPENSION.HasValue ? prestacionPrc.SeleccionarSubTipoPension(prestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;
                    solicitudPrestacionPension.Suspendido = prestacionPension.SUSPENDIDO;
                    //Se agrega variable para indicar si el tipo de pension es desconocido
                    solicitudPrestacionPension.EsTipoPensionDesconocido =
                        prestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
                    solicitudPrestacionPension.CodTipoPensionElegidaEmp =
                        prestacionPension.CODTIPOPENSIONELEGIDAEMP;
                    solicitudPrestacionPension.TipoPensionElegidaObs = prestacionPension.TIPOPENSIONELEGIDAOBS;
                    solicitudPrestacionPension.TipoPensionCambiarMensaje =
                        PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_CAMMEN", "");
                    // The chosen type's name is resolved only when the employee picked a type.
                    if (prestacionPension.CODTIPOPENSIONELEGIDAEMP != null)
                        solicitudPrestacionPension.TipoPensionElegidaEmp = prestacionPrc
                            .SeleccionarTipoPension(prestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)
                            ?.TIPOPENSION;

                    solicitudPrestacionPension.DiasCetil = prestacionPension.DIASCETIL;

                    var observacionLista = _prestacionPrc.SeleccionarObservacionLista(procesoPrestacionPension.CODPRESTACION);
                    observacionLista = observacionLista?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
                    solicitudPrestacionPension.ObservacionEmpleadoLista = observacionLista;

                    // The heirs'-allowance flag is copied as stored, with no "S" conversion.
                    solicitudPrestacionPension.EsMesadaHerederos = prestacionPension.ESSOLICITUDMESADAHEREDEROS;
                }
            }

            solicitudPrestacionPension.Prestacion = ObtenerPrestacion(solicitudPrestacionPension.CodPrestacion);
            return solicitudPrestacionPension;
        }

        /// <summary>
        /// Classifies the pension type for the request and recomputes the contribution figures. The
        /// order matters. Beneficiaries are validated against the stored type. The recognized
        /// pension is fetched so it is on the model before classification. The text percentage is
        /// parsed. Then the main classifier and the second opinion run. An undetermined type (-1)
        /// returns early. Otherwise the subtype, names, status date and day counts follow, all
        /// based on the final CodTipoPension.
        /// </summary>
        public void DefinirTipoPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension,
            decimal codEmpleado)
        {
            // The using declaration disposes the helper at every exit, including the early return
            // for an unknown type.
            using var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            // This check uses the type already stored for the prestación, not the one about to be
            // computed. A category-3 stored type with no entitled beneficiaries throws before any
            // classification.
            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);
            ObtenerPensionReconocida(solicitudPrestacionPension);
            // A non-blank text percentage wins and is converted by UtilHG.ObtenerTexto2Decimal. A
            // blank text keeps the numeric value already on the model.
            solicitudPrestacionPension.PorcentajeCapacidadLaboral = !string.IsNullOrWhiteSpace(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral)
                ? UtilHG.ObtenerTexto2Decimal(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral) 
                : solicitudPrestacionPension.PorcentajeCapacidadLaboral;

            solicitudPrestacionPension.CodTipoPension = prestacionPensionPrc.DefinirTipoPension(solicitudPrestacionPension);
            // The second opinion replaces the main result only when it is non-null and different.
            // For example, main 1 and second 8 gives CodTipoPensionInicial 1 and CodTipoPension 8.
            // When it is equal or null, CodTipoPensionInicial is not touched.
            decimal? codTipoPensionSegundaOpinion = prestacionPensionPrc.DefinirTipoPensionSegundaOpinion(solicitudPrestacionPension);
            if(codTipoPensionSegundaOpinion != null)
            {
                if(codTipoPensionSegundaOpinion != solicitudPrestacionPension.CodTipoPension)
                {
                    solicitudPrestacionPension.CodTipoPensionInicial = solicitudPrestacionPension.CodTipoPension;
                    solicitudPrestacionPension.CodTipoPension = codTipoPensionSegundaOpinion.Value;
                }
            }

            // A type of -1 marks the request unknown and pending and loads the PREPEN_DESMEN
            // message. It returns before the subtype, name or day counts run, so those fields keep
            // their previous values.
            if (solicitudPrestacionPension.CodTipoPension == -1)
            {
                solicitudPrestacionPension.EsTipoPensionDesconocido = true;
                solicitudPrestacionPension.TipoPensionPendiente = true;
                solicitudPrestacionPension.TipoPensionDesconocidoMensaje = PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_DESMEN", "");
                return;
            }

            solicitudPrestacionPension.CodSubTipoPension = prestacionPensionPrc.DefinirSubTipoPension(solicitudPrestacionPension);
            // With no subtype code, the name becomes string.Empty, not null.
            solicitudPrestacionPension.SubTipoPension = solicitudPrestacionPension.CodSubTipoPension != null
                ? prestacionPensionPrc
                    .SeleccionarSubTipoPension(solicitudPrestacionPension.CodSubTipoPension.Value)?.SUBTIPOPENSION
                : string.Empty;

            solicitudPrestacionPension.TipoPension =
                prestacionPensionPrc.SeleccionarTipoPension(solicitudPrestacionPension.CodTipoPension)?.TIPOPENSION;
            solicitudPrestacionPension.EsTipoPensionDesconocido = false;
            solicitudPrestacionPension.TipoPensionPendiente = false;
            // The status date depends on the newly set type and the model's dictamen, death and
            // structuring dates. ObtenerFechaStatus throws for types it does not handle and for
            // types 11 and 14 without a structuring date.
            DateTime fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension);
            int diasTotal = prestacionPensionPrc.ObtenerDiasTotal(codEmpleado,
                solicitudPrestacionPension.CodPrestacion, null, false, true, true, fechaStatus);
            // Weeks are days divided by 7, rounded to two decimals. For example, 9000 days gives
            // 1285.714…, which rounds to 1285.71.
            solicitudPrestacionPension.TotalSemanasCotizadas = decimal.Round((decimal)diasTotal / 7, 2);
            solicitudPrestacionPension.DiasCotizado = diasTotal;
            // The same day total is copied into Empleado so the employee block and the request
            // agree.
            solicitudPrestacionPension.Empleado.DIASCOTIZADOS = solicitudPrestacionPension.DiasCotizado;
            solicitudPrestacionPension.DiasAus = prestacionPensionPrc.ObtenerDiasAusTotal(codEmpleado,
                solicitudPrestacionPension.CodPrestacion, null, fechaStatus);
            solicitudPrestacionPension.TipoPensionCambiarMensaje = PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_CAMMEN", "");
            //Calcular dias Cetil
            solicitudPrestacionPension.DiasCetil = prestacionPensionPrc.ObtenerDiasCetil(codEmpleado,
                fechaStatus);
        }

        /// <summary>
        /// Asks the external pensioner scheme whether the person already has a recognized pension.
        /// The type codes come from configuration CODTPRECON (default "1"); a non-numeric entry
        /// makes decimal.Parse throw. The codes are mapped through HomologarTipoPrestacionPension,
        /// and the scheme is queried once per mapped code with the employee's document. If nothing
        /// matches, the recognized fields are left unchanged.
        /// </summary>
        private void ObtenerPensionReconocida(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            using (PrestacionPrc procesoPrestacionPrc = new PrestacionPrc(Motor))
            {
                string[] prestaciones = Motor.LeerConfiguracion2("CODTPRECON", "1").Split(',');
                //Convertir la lista de string en una lista de decimal
                List<decimal> tipoPrestaciones = prestaciones.Select(decimal.Parse).ToList();
                var codigosHomologados = HomologarTipoPrestacionPension(tipoPrestaciones, Motor);
                List<PensionadoOTDatos> pensionadoLista = new List<PensionadoOTDatos>();
                foreach (decimal tipo in codigosHomologados)
                {
                    AccionEsquemaPensionados_M accionPensionado = new AccionEsquemaPensionados_M
                    {
                        NumeroDocumento = solicitudPrestacionPension.Empleado.NUMDOCUMENTO,
                        CodTipoDocumento = solicitudPrestacionPension.Empleado.CODTIPODOCUMENTO,
                        CodTipoPrestacion = tipo
                    };
                    // Results are appended in the order of the mapped codes, so First() below
                    // prefers a match from an earlier code.
                    pensionadoLista.AddRange(procesoPrestacionPrc.AccionEsquemaPensionadosApi((int)EnumAccionEsquemaPensionados.PensionadoReconocidas, accionPensionado).ListaPensionadoOTDatos);
                }

                if (pensionadoLista.Any())
                {
                    // Only the first match is kept: its NumVinculacionRef becomes the recognized
                    // identifier, and its CodTipoPension becomes the recognized type.
                    solicitudPrestacionPension.CodIdentificadorReconocida = pensionadoLista.First().NumVinculacionRef;
                    solicitudPrestacionPension.CodTipoPensionReconocida = pensionadoLista.First().CodTipoPension;
                }
            }
        }
        /// <summary>
        /// Static so callers can map local type codes to their homologous codes without an
        /// instance. It opens its own PrestacionPensionBD on the given motor and disposes it before
        /// returning.
        /// </summary>
        public static List<decimal> HomologarTipoPrestacionPension(List<decimal> tipoPrestaciones, Motor motor) 
        {
            using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(motor))
            {
                return prestacionPensionBD.ObtenerHomologoTipoPension(tipoPrestaciones);
            }
        }
        /// <summary>
        /// Reverse of HomologarTipoPrestacionPension for a single code, with the same short-lived
        /// data-access object.
        /// </summary>
        public static decimal HomologarTipoPrestacionPensionInversa(decimal tipoPrestacion, Motor motor) 
        {
            using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(motor))
            {
                return prestacionPensionBD.ObtenerHomologoTipoPensionInversa(tipoPrestacion);
            }
        }

        /// <summary>
        /// Uses the type the employee chose instead of the classifier. It throws when none was
        /// chosen. It skips the recognized-pension lookup and the second opinion. It sets
        /// EsTipoPensionDesconocido to true, unlike DefinirTipoPension, which sets it to false. In
        /// GuardarSolicitudPrestacionPension that flag skips the observation requirement and
        /// prevents CODTIPOPENSIONORIGINAL from being filled.
        /// </summary>
        public void DefinirTipoPensionElegida(SolicitudPrestacionPensionViewModel solicitudPrestacionPension,
            decimal codEmpleado)
        {
            using var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);

            if (solicitudPrestacionPension.CodTipoPensionElegidaEmp == null)
                throw new ApplicationException("El tipo de pensión elegido no es válido");

            // The chosen code becomes the effective type, so the subtype, name, status date and
            // day counts below all use it.
            solicitudPrestacionPension.CodTipoPension = solicitudPrestacionPension.CodTipoPensionElegidaEmp.Value;
            solicitudPrestacionPension.CodSubTipoPension = prestacionPensionPrc.DefinirSubTipoPension(solicitudPrestacionPension);
            solicitudPrestacionPension.SubTipoPension = solicitudPrestacionPension.CodSubTipoPension != null
                ? prestacionPensionPrc
                    .SeleccionarSubTipoPension(solicitudPrestacionPension.CodSubTipoPension.Value)?.SUBTIPOPENSION
                : string.Empty;
            solicitudPrestacionPension.TipoPension =
                prestacionPensionPrc.SeleccionarTipoPension(solicitudPrestacionPension.CodTipoPension)?.TIPOPENSION;
            solicitudPrestacionPension.EsTipoPensionDesconocido = true;
            solicitudPrestacionPension.TipoPensionPendiente = false;
            DateTime fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension);
            int diasTotal = prestacionPensionPrc.ObtenerDiasTotal(codEmpleado,
                solicitudPrestacionPension.CodPrestacion, null, false, true, true, fechaStatus);
            // Same weeks and days derivation as in DefinirTipoPension, for example 7300 days
            // giving 1042.86 weeks.
            solicitudPrestacionPension.TotalSemanasCotizadas = decimal.Round((decimal)diasTotal / 7, 2);
            solicitudPrestacionPension.DiasCotizado = diasTotal;
            solicitudPrestacionPension.Empleado.DIASCOTIZADOS = solicitudPrestacionPension.DiasCotizado;
            solicitudPrestacionPension.DiasAus = prestacionPensionPrc.ObtenerDiasAusTotal(codEmpleado,
                solicitudPrestacionPension.CodPrestacion, null, fechaStatus);
            //Calcular dias Cetil
            solicitudPrestacionPension.DiasCetil = prestacionPensionPrc.ObtenerDiasCetil(codEmpleado,
                fechaStatus);
        }
        #endregion

        #region Solicitud de Pension Invalidez

        /// <summary>
        /// Disability variant of the loader. On top of the common fields it adds the favorability
        /// text, the recognized pension fields stored on the row, EsUsuarioExt and DiasIncapacidad.
        /// Like the deceased loader, it leaves the document and option flags and the retirement
        /// check unset.
        /// </summary>
        public SolicitudPrestacionPensionViewModel CargarSolicitudPensionInvalidez(decimal codProcesoPension)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var solicitudPrestacionPension = new SolicitudPrestacionPensionViewModel
            {
                CodProcesoPrestacionPension = codProcesoPension
            };
            using (ProcesoPrestacionPensionPrc procesoPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
            {
                ProcesoPrestacionPension_MPE procesoPrestacionPension = procesoPensionPrc.Seleccionar(codProcesoPension);
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionPension_MPE prestacionPension =
                        prestacionPrc.SeleccionarPrestacionPension(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.CodPrestacion = procesoPrestacionPension.CODPRESTACION;
                    solicitudPrestacionPension.CodEstadoPrestacion = prestacionPension.CODESTADOPRESTACIONPENSION;

                    using (PrestacionPrc procesoPrestacionPrc = new PrestacionPrc(Motor))
                    {
                        solicitudPrestacionPension.Empleado =
                            procesoPrestacionPrc.SeleccionarEmpleadoPrestacion(procesoPrestacionPension.
                                CODPRESTACION);
                    }

                    PensionRepresenLegal_MPE pensionRepresenLegal =
                        _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(
                            procesoPrestacionPension.CODPRESTACION);
                    if (pensionRepresenLegal != null)
                    {
                        solicitudPrestacionPension.RepresentanteLegal = pensionRepresenLegal;
                        solicitudPrestacionPension.DireccionM.DireccionCompleta = pensionRepresenLegal.DIRECCION;
                    }

                    solicitudPrestacionPension.CodBanco = prestacionPension.CODBANCO;
                    solicitudPrestacionPension.CodCuentaTipo = prestacionPension.CODCUENTATIPO;
                    solicitudPrestacionPension.NumCuenta = prestacionPension.NUMCUENTA;
                    solicitudPrestacionPension.CategoriaPension = EnumCategoriaPension.Invalidez;
                    solicitudPrestacionPension.EsOrdenValido = EsOrdenValido(procesoPrestacionPension.CODPRESTACION,
                        prestacionPension.CODESTADOPRESTACIONPENSION);
                    using (PEListaPrc peListaPrc = new PEListaPrc(Motor))
                    {
                        solicitudPrestacionPension.CertificaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRCER").FirstOrDefault()?.MENSAJE;
                        solicitudPrestacionPension.AutorizaTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRAUT").FirstOrDefault()?.MENSAJE;
                        // The disability screen gets a third text, the favorability authorization,
                        // loaded in the same way as the other two.
                        solicitudPrestacionPension.AutorizaFavorabilidadTexto = peListaPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOPEPRAFAV").FirstOrDefault()?.MENSAJE;
                    }

                    PrestacionInfo_MPE prestacionInfo =
                        prestacionPrc.SeleccionarPrestacionInfo(procesoPrestacionPension.CODPRESTACION);

                    solicitudPrestacionPension.FechaDeceso = prestacionPension.FECHADECESO;
                    solicitudPrestacionPension.EmailAlterno = prestacionPension.EMAILALTERNO;
                    solicitudPrestacionPension.CodCertificado = prestacionPension.CODCERTIFICACION;
                    solicitudPrestacionPension.TotalSemanasCotizadas = prestacionPension.SEMANASCOTIZADAS;
                    solicitudPrestacionPension.DiasCotizado = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.DiasAus = prestacionPension.DIASAUS;
                    solicitudPrestacionPension.FechaDictamen = prestacionPension.FECHADICTAMEN;
                    solicitudPrestacionPension.FechaEstructuracion = prestacionPension.FECHAESTRUCTURACION;
                    solicitudPrestacionPension.PorcentajeCapacidadLaboral =
                        prestacionPension.PORCENTAJECAPACIDADLABORAL;
                    solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral =
                        prestacionPension.PORCENTAJECAPACIDADLABORAL?.ToString();
                    solicitudPrestacionPension.PorcentajeDeficiencia = prestacionPension.PORCENTAJEDEFICIENCIA;
                    solicitudPrestacionPension.CodMotivoInvalidez = prestacionPension.CODMOTIVOINVALIDEZ;
                    solicitudPrestacionPension.FechaUltimoIngreso = prestacionPrc.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION ?? 0).FECHAINGRESOEMPRESA;
                    solicitudPrestacionPension.CodTipoPension = prestacionPension.CODTIPOPENSION;
                    solicitudPrestacionPension.TipoPension =
                        prestacionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION)?.TIPOPENSION;
                    solicitudPrestacionPension.CodTipoPensionInicial = prestacionPension.CODTIPOPENSIONINICIAL;
                    // For this category, the recognized pension fields are read back from the
                    // stored row. The other categories get them from ObtenerPensionReconocida
                    // during DefinirTipoPension.
                    solicitudPrestacionPension.CodIdentificadorReconocida = prestacionPension.CODIDENTIFICADORRECONOCIDA;
                    solicitudPrestacionPension.CodTipoPensionReconocida = prestacionPension.CODTIPOPENSIONRECONOCIDA;
                    solicitudPrestacionPension.TipoPensionPendiente =
                        prestacionPension.CODTIPOPENSION == 91
                        || prestacionPension.CODTIPOPENSION == 92
                        || prestacionPension.CODTIPOPENSION == 93;
                    // The requester counts as external when the stored solicitant code differs
                    // from the employee code. GuardarSolicitudPrestacionPension saves the legal
                    // representative for disability requests only in that case.
                    solicitudPrestacionPension.EsUsuarioExt = prestacionInfo.CODEMPLEADO != prestacionPension.CODSOLICITANTE;
                    solicitudPrestacionPension.Empleado.DIASCOTIZADOS = prestacionPension.DIASCOTIZADOS;
                    solicitudPrestacionPension.Empleado.FECHAPOSESION =
                        ObtenerFechaPosesion(prestacionPension.CODPRESTACION);
                    solicitudPrestacionPension.Empleado.CODDANE = ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);
                    solicitudPrestacionPension.CodSubTipoPension = prestacionPension.CODSUBTIPOPENSION;
                    solicitudPrestacionPension.SubTipoPension =
                        prestacionPension.CODSUBTIPOPENSION.HasValue ? prestacionPrc.SeleccionarSubTipoPension(prestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;
                    solicitudPrestacionPension.Suspendido = prestacionPension.SUSPENDIDO;
                    //Se agrega variable para indicar si el tipo de pension es desconocido
                    solicitudPrestacionPension.EsTipoPensionDesconocido =
                        prestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
                    solicitudPrestacionPension.CodTipoPensionElegidaEmp =
                        prestacionPension.CODTIPOPENSIONELEGIDAEMP;
                    solicitudPrestacionPension.TipoPensionElegidaObs = prestacionPension.TIPOPENSIONELEGIDAOBS;
                    solicitudPrestacionPension.TipoPensionCambiarMensaje =
                        PrestacionPrc.ObtenerMensaje(Motor, "PREPEN_CAMMEN", "");
                    if (prestacionPension.CODTIPOPENSIONELEGIDAEMP != null)
                    {
                        solicitudPrestacionPension.TipoPensionElegidaEmp = prestacionPrc
                            .SeleccionarTipoPension(prestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)
                            ?.TIPOPENSION;
                    }

                    solicitudPrestacionPension.DiasCetil = prestacionPension.DIASCETIL;

                    var observacionLista = _prestacionPrc.SeleccionarObservacionLista(procesoPrestacionPension.CODPRESTACION);
                    observacionLista = observacionLista?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
                    solicitudPrestacionPension.ObservacionEmpleadoLista = observacionLista;

                    // Incapacity days are carried so that saving writes them back to
                    // DIASINCAPACIDAD.
                    solicitudPrestacionPension.DiasIncapacidad = prestacionPension.DIASINCAPACIDAD;
                }
            }

            solicitudPrestacionPension.Prestacion = ObtenerPrestacion(solicitudPrestacionPension.CodPrestacion);
            return solicitudPrestacionPension;
        }
        #endregion

        /// <summary>
        /// Saves the request. Category-specific records are written first (the legal representative
        /// for deceased requests and external disability requests). Unless esEditar is true, it
        /// then computes the next state, the responsible users, the status, effectivity and
        /// prescription dates, and the cuota-parte flag. It stores the day totals, builds the full
        /// pension row and advances the workflow one step as approved.
        /// </summary>
        public void GuardarSolicitudPrestacionPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension,
            bool esEditar = false)
        {
            // Observations are required only when the type is known, the employee chose a type and
            // no observation was written. After DefinirTipoPensionElegida the unknown flag is
            // true, so this check does not apply in that flow.
            if (solicitudPrestacionPension.EsTipoPensionDesconocido == false & solicitudPrestacionPension.CodTipoPensionElegidaEmp != null && 
                string.IsNullOrWhiteSpace(solicitudPrestacionPension.TipoPensionElegidaObs))
                throw new ApplicationException("Debe diligenciar las observaciones del cambio de tipo de pensión");

            string activoFechaDeceso = null;
            string pensionOtraEntidad = null;
            bool esJubilado = false, esFallecido = false, esInvalidez = false;
            // Only the three listed categories set a flag; any other value leaves all three false
            // and both S/N strings null. The S/N strings are filled only for SustitucionPensional
            // and remain null on the saved row for the other categories.
            switch (solicitudPrestacionPension.CategoriaPension)
            {
                case EnumCategoriaPension.Jubilado:
                    esJubilado = true;
                    break;
                case EnumCategoriaPension.SustitucionPensional:
                    esFallecido = true;
                    activoFechaDeceso = solicitudPrestacionPension.ActivoFechaDeceso ? "S" : "N";
                    pensionOtraEntidad = solicitudPrestacionPension.PensionOtraEntidad ? "S" : "N";
                    GuardarSolicitudPrestacionPensionFallecido(solicitudPrestacionPension);
                    break;
                case EnumCategoriaPension.Invalidez:
                    esInvalidez = true;
                    if (solicitudPrestacionPension.EsUsuarioExt)
                        GuardarSolicitudPrestacionPensionInvalidez(solicitudPrestacionPension);
                    break;
            }

            // In edit mode only the representative writes above happen. No pension row is built,
            // no day totals are stored and the workflow does not move.
            if (esEditar == false)
            {
                string usuarioDocumentos = string.Empty, usuarioAsignar = string.Empty;
                // ObtenerEstadoPensionXEstado maps the current state to the state written on the
                // row.
                decimal codEstadoPension =
                    _prestacionPensionPrc.ObtenerEstadoPensionXEstado(solicitudPrestacionPension.CodEstadoPrestacion);
                // States 1 and 4 get a documents user, and state 5 gets a user to assign. Every
                // other state passes empty strings for both users to the transition.
                if (1 == solicitudPrestacionPension.CodEstadoPrestacion
                    || 4 == solicitudPrestacionPension.CodEstadoPrestacion)
                {
                    usuarioDocumentos = _prestacionPensionPrc.ObtenerUsuarioDocumentos(
                        solicitudPrestacionPension.CodPrestacion,
                        solicitudPrestacionPension.CodTipoPension);
                }

                if (5 == solicitudPrestacionPension.CodEstadoPrestacion)
                {
                    usuarioAsignar =
                        _prestacionPensionPrc.ObtenerUsuarioAsignar(solicitudPrestacionPension.CodPrestacion);
                }

                // Status date, then effectivity, then prescription. When prescription returns a
                // date, it replaces the effectivity. For example, with a three-year limit, an
                // effectivity five years back moves forward to the limit date.
                var fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension);
                DateTime? fechaEfectividad = ObtenerFechaEfictividad(solicitudPrestacionPension.CodPrestacion,
                    solicitudPrestacionPension.CodTipoPension, fechaStatus);
                DateTime? fechaPrescripcion = null;
                if (fechaEfectividad != null)
                {
                    fechaPrescripcion = ObtenerFechaPrescripcion(solicitudPrestacionPension.Empleado.CODEMPLEADO,
                        fechaEfectividad.Value);
                    fechaEfectividad = fechaPrescripcion ?? fechaEfectividad;
                }

                // Day totals are persisted up to the status date before the row is built, using
                // the type already on the model.
                var esCuotaParte = _prestacionPensionPrc.EsCuotaParte(solicitudPrestacionPension.CodPrestacion);
                _prestacionPensionPrc.GuardarDiasTotal(solicitudPrestacionPension.Empleado.CODEMPLEADO,
                    solicitudPrestacionPension.CodPrestacion, fechaStatus,
                    solicitudPrestacionPension.CodTipoPension);
                // The existing row supplies FECHASOLICITUD (the current time only when none is
                // stored) and CODTIPOPENSIONORIGINAL. The latter is read without a null check, so
                // a pension row must already exist for this prestación.
                var prestacionPensionExistente = _prestacionPensionPrc.SeleccionarPrestacionPension(solicitudPrestacionPension.CodPrestacion);
                // The percentages again prefer the non-blank text fields. DIASAUS and DIASAUSTOTAL
                // both receive the same DiasAus value.
                var prestacionPension = new PrestacionPension_MPE
                {
                    CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                    CODTIPOPENSION = solicitudPrestacionPension.CodTipoPension,
                    CODSUBTIPOPENSION = solicitudPrestacionPension.CodSubTipoPension,
                    CODTIPOPENSIONINICIAL = solicitudPrestacionPension.CodTipoPensionInicial,
                    CODESTADOPRESTACIONPENSION = codEstadoPension,
                    NUMCUENTA = solicitudPrestacionPension.NumCuenta,
                    CODCUENTATIPO = solicitudPrestacionPension.CodCuentaTipo,
                    CODBANCO = solicitudPrestacionPension.CodBanco,
                    EMAILALTERNO = solicitudPrestacionPension.EmailAlterno,
                    ACTIVOFECHADECESO = activoFechaDeceso,
                    PENSIONOTRAENTIDAD = pensionOtraEntidad,
                    CODFONDOOTRAPENSION = solicitudPrestacionPension.CodFondoOtraPension,
                    FECHAOTRAPENSION = solicitudPrestacionPension.FechaOtraPension,
                    FECHADECESO = solicitudPrestacionPension.FechaDeceso,
                    PORCENTAJECAPACIDADLABORAL = !string.IsNullOrWhiteSpace(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral)
                        ? UtilHG.ObtenerTexto2Decimal(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral)
                        : solicitudPrestacionPension.PorcentajeCapacidadLaboral,
                    PORCENTAJEDEFICIENCIA = !string.IsNullOrWhiteSpace(solicitudPrestacionPension.TxtPorcentajeDeficiencia)
                        ? UtilHG.ObtenerTexto2Decimal(solicitudPrestacionPension.TxtPorcentajeDeficiencia)
                        : solicitudPrestacionPension.PorcentajeDeficiencia,
                    CODMOTIVOINVALIDEZ = solicitudPrestacionPension.CodMotivoInvalidez,
                    FECHADICTAMEN = solicitudPrestacionPension.FechaDictamen,
                    FECHAESTRUCTURACION = solicitudPrestacionPension.FechaEstructuracion,
                    FECHASOLICITUD = prestacionPensionExistente?.FECHASOLICITUD ?? DateTime.Now,
                    FECHASTATUS = fechaStatus,
                    FECHAEFECTIVIDAD = fechaEfectividad,
                    FECHAPRESCRIPCION = fechaPrescripcion,
                    SEMANASCOTIZADAS = solicitudPrestacionPension.TotalSemanasCotizadas,
                    DIASCOTIZADOS = solicitudPrestacionPension.DiasCotizado,
                    DIASAUS = solicitudPrestacionPension.DiasAus,
                    DIASAUSTOTAL = solicitudPrestacionPension.DiasAus,
                    ESCUOTAPARTE = esCuotaParte,
                    ESTIPOPENSIONDESCONOCIDO = solicitudPrestacionPension.EsTipoPensionDesconocido ? "S" : "N",
                    CODTIPOPENSIONELEGIDAEMP = solicitudPrestacionPension.CodTipoPensionElegidaEmp,
                    TIPOPENSIONELEGIDAOBS = solicitudPrestacionPension.TipoPensionElegidaObs,
                    DIASCETIL = solicitudPrestacionPension.DiasCetil,
                    CODTIPOPENSIONRECONOCIDA = solicitudPrestacionPension.CodTipoPensionReconocida,
                    CODIDENTIFICADORRECONOCIDA = solicitudPrestacionPension.CodIdentificadorReconocida,
                    DIASINCAPACIDAD = solicitudPrestacionPension.DiasIncapacidad,
                    CODTIPOPENSIONORIGINAL = prestacionPensionExistente.CODTIPOPENSIONORIGINAL,
                };
                // The original type is written once: only when the type is known and no original
                // is stored. Later saves keep that first known type.
                if(!solicitudPrestacionPension.EsTipoPensionDesconocido && prestacionPensionExistente.CODTIPOPENSIONORIGINAL == null)
                    prestacionPension.CODTIPOPENSIONORIGINAL = solicitudPrestacionPension.CodTipoPension;

                // Advances the process one step as approved, with the category flags and the users
                // computed above. The other positional arguments are passed as these fixed values.
                _prestacionPrc.TransaccionSiguientePaso(prestacionPension,
                    solicitudPrestacionPension.CodProcesoPrestacionPension,
                    EnumEstadoPaso.Aprobado, true, esJubilado, esFallecido, esInvalidez,
                    false, false, usuarioDocumentos, usuarioAsignar, null, null, null,
                    false, null, false, null, "N");
            }
        }

        /// <summary>
        /// Saves the legal representative for a deceased request after validating beneficiaries, so
        /// a category-3 type without entitled beneficiaries throws before anything is written. The
        /// view model must carry a RepresentanteLegal. The record is built only from it and the
        /// prestación code.
        /// </summary>
        public void GuardarSolicitudPrestacionPensionFallecido(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);
            PensionRepresenLegal_MPE representanteLegal = new PensionRepresenLegal_MPE
            {
                CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                NOMBRE1 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE1,
                NOMBRE2 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE2,
                APELLIDO1 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO1,
                APELLIDO2 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO2,
                CODTIPODOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.CODTIPODOCUMENTO,
                NUMDOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.NUMDOCUMENTO,
                INDICARELACIONSOLICITANTE = solicitudPrestacionPension.RepresentanteLegal.INDICARELACIONSOLICITANTE,
                DIRECCION = solicitudPrestacionPension.RepresentanteLegal.DIRECCION,
                CODCIUDAD = solicitudPrestacionPension.RepresentanteLegal.CODCIUDAD,
                MOVIL = solicitudPrestacionPension.RepresentanteLegal.MOVIL,
                TELEFONO = solicitudPrestacionPension.RepresentanteLegal.TELEFONO,
                EMAIL = solicitudPrestacionPension.RepresentanteLegal.EMAIL,
                NUMTARJETAPROFESIONAL = solicitudPrestacionPension.RepresentanteLegal.NUMTARJETAPROFESIONAL
            };
            PensionRepresenLegal_MPE pensionRepresentante =
                _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(
                    solicitudPrestacionPension.CodPrestacion);

            // This is an upsert keyed on the prestación code: insert when no representative
            // exists, otherwise update.
            if (pensionRepresentante == null)
            {
                _solicitudPrestacionPensionBD.InsertarPensionRepresentanteLegal(representanteLegal);
            }
            else
            {
                _solicitudPrestacionPensionBD.ActualizarPensionRepresentanteLegal(representanteLegal);
            }
        }

        /// <summary>
        /// Same representative upsert as the deceased version, but without the beneficiary
        /// validation. It is called for disability requests only when EsUsuarioExt is true.
        /// </summary>
        public void GuardarSolicitudPrestacionPensionInvalidez(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            PensionRepresenLegal_MPE representanteLegal = new PensionRepresenLegal_MPE
            {
                CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                NOMBRE1 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE1,
                NOMBRE2 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE2,
                APELLIDO1 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO1,
                APELLIDO2 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO2,
                CODTIPODOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.CODTIPODOCUMENTO,
                NUMDOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.NUMDOCUMENTO,
                INDICARELACIONSOLICITANTE = solicitudPrestacionPension.RepresentanteLegal.INDICARELACIONSOLICITANTE,
                DIRECCION = solicitudPrestacionPension.RepresentanteLegal.DIRECCION,
                CODCIUDAD = solicitudPrestacionPension.RepresentanteLegal.CODCIUDAD,
                MOVIL = solicitudPrestacionPension.RepresentanteLegal.MOVIL,
                TELEFONO = solicitudPrestacionPension.RepresentanteLegal.TELEFONO,
                EMAIL = solicitudPrestacionPension.RepresentanteLegal.EMAIL,
                NUMTARJETAPROFESIONAL = solicitudPrestacionPension.RepresentanteLegal.NUMTARJETAPROFESIONAL
            };
            PensionRepresenLegal_MPE pensionRepresentante =
                _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(
                    solicitudPrestacionPension.CodPrestacion);

            if (pensionRepresentante == null)
            {
                _solicitudPrestacionPensionBD.InsertarPensionRepresentanteLegal(representanteLegal);
            }
            else
            {
                _solicitudPrestacionPensionBD.ActualizarPensionRepresentanteLegal(representanteLegal);
            }
        }

        /// <summary>
        /// Convenience overload that pulls the type, employee, prestación and the three optional
        /// dates from the view model.
        /// </summary>
        public DateTime ObtenerFechaStatus(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            return ObtenerFechaStatus(solicitudPrestacionPension.CodTipoPension,
                solicitudPrestacionPension.Empleado.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion,
                solicitudPrestacionPension.FechaDictamen, solicitudPrestacionPension.FechaDeceso,
                solicitudPrestacionPension.FechaEstructuracion);
        }

        /// <summary>
        /// Picks the date on which the pension right is evaluated, by type code. Type 10 uses the
        /// dictamen date. Types 4, 5, 6, 7, 12 and 17 use the death date. Types 11 and 14 require a
        /// structuring date. Types 13, 15 and 16 and types 1, 2, 8 and 9 combine age, retirement,
        /// structuring or contributed-day dates. Any other case throws "Fecha status sin definir".
        /// </summary>
        public DateTime ObtenerFechaStatus(decimal codTipoPension, decimal codEmpleado,
            decimal codPrestacion, DateTime? fechaDictamen, DateTime? fechaDeceso,
            DateTime? fechaEstructuracion)
        {
            DateTime fechaStatus;
            using (PrestacionPensionBD prestacionPensionBd = new PrestacionPensionBD(Motor))
            {
                Empleado_MPP empleado = prestacionPensionBd.SeleccionarEmpleado(codEmpleado);
                PensionTipoCondicion_MPE pensionTipoCondicion = new PensionTipoCondicion_MPE();
                List<PensionTipoCondicion_MPE> pensionTipoCondicionLista =
                    prestacionPensionBd.SeleccionarPensionTipoCondicion();
                // Picks the condition row matching both the type and the employee's sex. The
                // branches for 16, 15, 13 and 1/2/8/9 read its EDAD or DIASCOTIZADOS with .Value,
                // so those types need a configured row with those values for the employee's sex.
                pensionTipoCondicion = pensionTipoCondicionLista.FirstOrDefault(x =>
                    x.CODTIPOPENSION == codTipoPension && empleado.SEXO == x.CODGENERO);
                // The pension row is read only for its FECHACORTE, which bounds the
                // contributed-day calculations.
                PrestacionPension_MPE pension =
                    prestacionPensionBd.SeleccionarPrestacionPension(codPrestacion,
                        (PEPrestacionContexto)null);
                // A type 10 without a dictamen date matches no later branch and ends in the final
                // throw. The death-based types without a death date end there the same way.
                if (codTipoPension == 10 && fechaDictamen != null)
                    fechaStatus = fechaDictamen.Value;
                else if ((codTipoPension == 6 || codTipoPension == 5 || codTipoPension == 4 || codTipoPension == 12 || codTipoPension == 7 || codTipoPension == 17)
                         && fechaDeceso != null)
                {
                    fechaStatus = fechaDeceso.Value;
                }
                else if (codTipoPension == 16)
                {
                    // Type 16 uses the date on which the required contributed days were reached.
                    fechaStatus = ObtenerFechaXDiasCotizados((int)pensionTipoCondicion.DIASCOTIZADOS.Value,
                        empleado.CODEMPLEADO, codPrestacion, codTipoPension, pension.FECHACORTE);
                }
                else if (codTipoPension == 15)
                {
                    // Type 15 prefers the retirement date, then the structuring date, then the
                    // date the employee reaches the configured age.
                    DateTime? fechaRetiro = ObtenerFechaRetiro(codPrestacion);
                    fechaStatus = fechaRetiro ??
                                  (fechaEstructuracion ??
                                  ObtenerFechaXEdad(empleado.FECHANACIMIENTO, (int)pensionTipoCondicion.EDAD.Value));
                }
                else if(codTipoPension == 11) 
                {
                    if(fechaEstructuracion == null)
                        throw new ApplicationException(
                            "La pensión de invalidez ley 100 requiere que tenga una fecha de estructuración");

                    fechaStatus = fechaEstructuracion.Value;
                }
                else if (codTipoPension == 14) 
                {
                    if(fechaEstructuracion == null)
                        throw new ApplicationException(
                            "La indemnizacion sustitutiva por invalidez ley 100 requiere que tenga una fecha de estructuración");

                    fechaStatus = fechaEstructuracion.Value;
                }
                else if (codTipoPension == 13) 
                {
                    // Type 13 takes the later of the age date and (retirement, else structuring,
                    // else age date). For example, a retirement before the age date yields the age
                    // date.
                    DateTime fechaXEdad = ObtenerFechaXEdad(empleado.FECHANACIMIENTO, (int)pensionTipoCondicion.EDAD.Value);
                    DateTime? fechaRetiro = ObtenerFechaRetiro(codPrestacion);
                    DateTime fecha = fechaRetiro ?? (fechaEstructuracion ?? fechaXEdad);
                    fechaStatus = fechaXEdad > fecha ? fechaXEdad : fecha;
                }
                else if (codTipoPension == 1 || codTipoPension == 2 || codTipoPension == 8 || codTipoPension == 9)
                {
                    // Types 1, 2, 8 and 9 need both the age and the contributed days, so the later
                    // date wins. If the day target is never reached, ObtenerFechaXDiasCotizados
                    // returns default(DateTime), which loses to the age date.
                    DateTime fechaXEdad = ObtenerFechaXEdad(empleado.FECHANACIMIENTO, (int)pensionTipoCondicion.EDAD.Value);
                    DateTime fechaXDias = ObtenerFechaXDiasCotizados((int)pensionTipoCondicion.DIASCOTIZADOS.Value,
                        empleado.CODEMPLEADO, codPrestacion, codTipoPension, pension.FECHACORTE);
                    fechaStatus = fechaXEdad >= fechaXDias ? fechaXEdad : fechaXDias;
                }
                else throw new ApplicationException("Fecha status sin definir");
            }

            return fechaStatus;
        }

        /// <summary>
        /// Effectivity is normally the day after the status date, and type 15 uses the status date
        /// itself. Type 10 uses the retirement date instead and returns null when there is none.
        /// When a recognized identifier exists, type 10 returns the corrected retirement date at
        /// once. Every non-null result passes through CorregirFechaEfectividad. For example, a
        /// status on the 30th of a 31-day month gives the 31st, which moves to the 1st of the next
        /// month.
        /// </summary>
        public DateTime? ObtenerFechaEfictividad(decimal codPrestacion, decimal codTipoPension, DateTime fechaStatus)
        {
            DateTime? fechaEfectividad = fechaStatus.AddDays(1);
            if (codTipoPension == 15)
                fechaEfectividad = fechaStatus;
            if (codTipoPension == 10)
            {
                PrestacionPension_MPE prestacionPension =
                    _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                var fechaRetiro = ObtenerFechaRetiro(codPrestacion);
                if (prestacionPension.CODIDENTIFICADORRECONOCIDA.HasValue)
                    return !fechaRetiro.HasValue ? (DateTime?)null : CorregirFechaEfectividad(fechaRetiro.Value);
                fechaEfectividad = fechaRetiro;
            }

            return fechaEfectividad == null ? (DateTime?)null : CorregirFechaEfectividad(fechaEfectividad.Value);
        }
        /// <summary>
        /// Se corrige la fecha de efectividad en los dias 31 se da la fecha del siguiente mes
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        private static DateTime CorregirFechaEfectividad(DateTime fecha)
        {
            // && binds tighter than ||, so this reads: day 31, or February 29. February 28 in a
            // non-leap year is left as is.
            if (fecha.Day == 31 || (fecha.Month == 2) && fecha.Day == 29)
            { 
               return fecha.AddDays(1);
            }
            return fecha;
        }

        /// <summary>
        /// Returns a prescription limit when the effectivity date is too old, otherwise null. The
        /// base limit is today minus FECHAPRESCRIPCION years (default 3). It considers only the
        /// employee's prestaciones whose state is listed in ESTPRESCRIPCION.
        /// </summary>
        public DateTime? ObtenerFechaPrescripcion(decimal codEmpleado, DateTime fechaEfictividad)
        {
            decimal[] estados = _prestacionPensionPrc.ObtenerArrayDecimal("ESTPRESCRIPCION", "");
            List<PrestacionPension_MPE> prestaciones =
                _prestacionPensionPrc.SeleccionarPrestacionXEmpleado(codEmpleado);
            prestaciones = prestaciones.FindAll(x => estados.Contains(x.CODESTADOPRESTACIONPENSION));
            DateTime? fechaLimite = null;
            var numAnios = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "FECHAPRESCRIPCION", "3");
            fechaLimite = DateTime.Today.AddYears(Convert.ToInt32(numAnios) * -1);
            if (fechaEfictividad < fechaLimite)
            {
                #region analisis de prestaciones previas para ver si puede tener efectividad x prescripcion
                // Going from newest to oldest request, each request dated on or after the current
                // limit pushes the limit back to its own date minus the configured years. For
                // example, with 3 years, requests made 2 and 4 years ago move the limit to 5 and
                // then 7 years back. An effectivity 6 years back then returns null.
                foreach (PrestacionPension_MPE prestacionPension in prestaciones.OrderByDescending(a => a.FECHASOLICITUD)
                )
                {
                    if (prestacionPension.FECHASOLICITUD != null && prestacionPension.FECHASOLICITUD >= fechaLimite)
                    {
                        fechaLimite = prestacionPension.FECHASOLICITUD.Value.AddYears(Convert.ToInt32(numAnios) * -1);
                    }
                }

                // If the effectivity is still older than the possibly extended limit, the limit
                // becomes the new effectivity in GuardarSolicitudPrestacionPension.
                if (fechaEfictividad < fechaLimite)
                {
                    return fechaLimite;
                }
                #endregion
            }
            return null;
        }

        /// <summary>
        /// The date of the birthday on which the employee turns the given age.
        /// </summary>
        public DateTime ObtenerFechaXEdad(DateTime fechaNacimiento, int anios)
        {
            return fechaNacimiento.AddYears(anios);
        }

        /// <summary>
        /// Finds the date on which the employee's accumulated contributed days reach a target.
        /// Configuration PREPEN_CALDIACOLP and then PREPEN_CALDIANEW (both default "S") route to
        /// the newer variants. The body below runs only when both are set to something other than
        /// "S". It returns default(DateTime) when the target is zero or negative or is never
        /// reached.
        /// </summary>
        public DateTime ObtenerFechaXDiasCotizados(int diascotizado, decimal codEmpleado,
            decimal codPrestacion, decimal codTipoPension, DateTime fechaCorte)
        {
            if(Motor.LeerConfiguracion2("PREPEN_CALDIACOLP", "S") == "S") return ObtenerFechaXDiasCotizadosColpensiones(diascotizado, codPrestacion, codTipoPension, fechaCorte);
            if(Motor.LeerConfiguracion2("PREPEN_CALDIANEW", "S") == "S") return ObtenerFechaXDiasCotizadosNew(diascotizado, codPrestacion, codTipoPension, fechaCorte);

            int diasCalculado = 0;
            if (diascotizado > 0)
            {
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
                    {
                        string codFondoColpensiones = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");
                        decimal[] fondosprivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                        decimal[] ley33 = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                        PrestacionInfo_MPE prestacionInfo = prestacionPrc.SeleccionarPrestacionInfo(codPrestacion);
                        // Requires the CODFONCOLPENSIONES entry to be configured. The check runs
                        // after the fund arrays and prestación info are read but before any
                        // history is loaded.
                        if (string.IsNullOrWhiteSpace(codFondoColpensiones))
                            throw new ApplicationException(
                                "Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");
                        // Vinculation novelties count as periods, except those marked as
                        // retirement novelties.
                        var vinculacionLista = historiaPrc.SeleccionarListaXEmpleado(codEmpleado)
                            .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
                        var historiaFondoLista =
                            prestacionPrc.CargarHistoriaFondosNormalizadas(prestacionPrc.CargarHistoriaFondosPrivados(codPrestacion), fechaCorte);
                        // For pension regimes listed in LEY33DE1985 (default "202"), periods in
                        // private funds listed in CODFONPRIVADO are dropped.
                        if(prestacionInfo.CODREGIMENPENSION.HasValue && ley33.Contains(prestacionInfo.CODREGIMENPENSION.Value))
                        {
                            historiaFondoLista = historiaFondoLista.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                        }

                        vinculacionLista.AddRange(historiaFondoLista.Select(x => new HistoriaLabConsolidada_MPP { FECHAINI = x.FechaIni, FECHAFIN = x.FechaFin }));
                        var historiaLab = historiaPrc.CargarHistoriaLabNormalizada(vinculacionLista, fechaCorte);
                        foreach (var vinculacion in historiaLab)
                        {
                            var fechaFin = vinculacion.FECHAFIN ?? fechaCorte;
                            // Each period counts the day difference from its start to its end, or
                            // to the cut date when open, minus recorded absences.
                            var diasv = Fecha.DiferenciaDias(vinculacion.FECHAINI, fechaFin) -
                                        Convert.ToInt32(vinculacion.DIASAUSENCIAS ?? 0);
                            diasCalculado += diasv;
                            // When the running total first reaches the target, the surplus is
                            // removed from the current period. For example, with a target of 1000
                            // and periods of 600 and 500, the total 1100 leaves a surplus of 100,
                            // so the result is 400 days after the second period's start, added
                            // with Fecha.SumaDias30.
                            if (diasCalculado >= diascotizado) // calculo correcto
                            {
                                var difAux = diasCalculado - diascotizado;
                                return Fecha.SumaDias30(vinculacion.FECHAINI, diasv - difAux);
                            }
                        }
                    }
                }
            }

            return new DateTime();
        }
        /// <summary>
        /// Same goal as ObtenerFechaXDiasCotizados, but with different merging and counting. Labor
        /// periods and fund periods are normalized separately, merged, then normalized again.
        /// Periods in the funds returned by CodigosFondoColpensiones count their recorded weeks
        /// times seven instead of calendar days. Periods starting after the cut date count zero. If
        /// the target is not reached, the date is projected from the last period.
        /// </summary>
        public DateTime ObtenerFechaXDiasCotizadosNew(int diascotizado, decimal codPrestacion,
            decimal codTipoPension, DateTime fechaCorte)
        {
            int diasCalculado = 0;
            if (diascotizado > 0)
            {
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
                    {
                        PrestacionInfo_MPE prestacionInfo = prestacionPrc.SeleccionarPrestacionInfo(codPrestacion);
                        var vinculacionLista = historiaPrc.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO)
                            .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
                        List<HistoriaFondoPrivado_M> historiaFondoLista =
                            prestacionPrc.CargarHistoriaFondosPrivados(codPrestacion);
                        
                        decimal[] ley33 = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                        var fondoColpensione = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                        decimal[] fondosprivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                        if(prestacionInfo.CODREGIMENPENSION.HasValue && ley33.Contains(prestacionInfo.CODREGIMENPENSION.Value))
                        {
                            // The same LEY33DE1985 rule removes private-fund periods before
                            // normalization.
                            historiaFondoLista = historiaFondoLista.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                        }

                        var historiaLabList = historiaPrc.CargarHistoriaLabNormalizada(vinculacionLista, fechaCorte);
                        var historialFondoListNormalizadas = prestacionPrc.CargarHistoriaFondosNormalizadas(historiaFondoLista, fechaCorte);

                        var unionVinculacionHistoriaFondoList = new List<HistoriaLabConsolidada_MPP>();
                        unionVinculacionHistoriaFondoList.AddRange(historiaLabList);
                        // Fund periods keep their fund code and weeks, which the per-period count
                        // below needs.
                        unionVinculacionHistoriaFondoList.AddRange(historialFondoListNormalizadas.Select(x => new HistoriaLabConsolidada_MPP { FECHAINI = x.FechaIni, FECHAFIN = x.FechaFin, CodFondoPrivado = x.CodFondoPrivado, CodPensionFondoPrivado = x.CodPensionFondoPrivado, Semanas = x.Semanas  }));

                        var historiaLabNormalizadaList = historiaPrc.CargarHistoriaLabNormalizada(unionVinculacionHistoriaFondoList, fechaCorte);

                        if (historiaLabNormalizadaList != null && historiaLabNormalizadaList.Any())
                        {
                            DateTime fechaInicio = new DateTime();
                            int diasvinculacion = 0;
                            int diasCalcAnterior = 0;
                            foreach (var vinculacion in historiaLabNormalizadaList.OrderBy(x => x.FECHAINI))
                            {
                                fechaInicio = vinculacion.FECHAINI;
                                var fechaFin = vinculacion.FECHAFIN ?? fechaCorte;
                                // Weeks are converted to days and rounded by Convert.ToInt32,
                                // which rounds halves to even. For example, 52.5 weeks gives
                                // 367.5, which becomes 368.
                                if(vinculacion.CodFondoPrivado != null && fondoColpensione.Contains(vinculacion.CodFondoPrivado.Value))
                                    diasvinculacion = Convert.ToInt32((vinculacion.Semanas ?? 0) * 7);
                                else
                                    diasvinculacion = Fecha.DiferenciaDias(fechaInicio, fechaFin) -
                                        Convert.ToInt32(vinculacion.DIASAUSENCIAS ?? 0);

                                // Periods that start after the cut date add nothing, and negative
                                // counts, for example from large absences, are clamped to zero.
                                diasvinculacion = fechaInicio > fechaCorte ? 0 : diasvinculacion;
                                diasvinculacion = diasvinculacion > 0 ? diasvinculacion : 0;
                                diasCalculado += diasvinculacion;
                                if (diasCalculado >= diascotizado) // calculo correcto
                                {
                                    var difAux = diasCalculado - diascotizado;
                                    return Fecha.SumaDias30(fechaInicio, diasvinculacion-difAux);
                                }
                                diasCalcAnterior = diasCalculado;
                            }
                            // If the loop ends short of the target, diasCalcAnterior equals the
                            // final total. The shortfall is added to the last period's own days
                            // and counted from that period's start. For example, with periods of
                            // 300 and 400 and a target of 1000, the result is 700 days after the
                            // second start.
                            diasCalculado = diasvinculacion + (diascotizado - diasCalcAnterior);
                            return Fecha.SumaDias30(fechaInicio, diasCalculado);
                        }
                    }
                }
            }

            return new DateTime();
        }
        /// <summary>
        /// Variant that also counts CETIL labor history. Normalized labor periods are extended with
        /// fund periods normalized by the Colpensiones-specific routine and CETIL periods. The
        /// merged list goes through CargarHistoriaLabNormalizadaColpensiones and then the general
        /// normalization. Days are then accumulated with the same rules and shortfall projection as
        /// ObtenerFechaXDiasCotizadosNew.
        /// </summary>
        public DateTime ObtenerFechaXDiasCotizadosColpensiones(int diascotizado, decimal codPrestacion, decimal codTipoPension, DateTime fechaCorte)
        {
            int diasCalculado = 0;
            if (diascotizado > 0)
            {
                using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    using (HistoriaLabConsolidadaPrc historiaPrc = new HistoriaLabConsolidadaPrc(Motor))
                    {
                        PrestacionInfo_MPE prestacionInfo = prestacionPrc.SeleccionarPrestacionInfo(codPrestacion);
                        var vinculacionLista = historiaPrc.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO)
                            .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
                        List<HistoriaFondoPrivado_M> historiaFondoLista = prestacionPrc.CargarHistoriaFondosPrivados(codPrestacion);
                        List<HistoriaFondoPrivado_M> historiaFondoListaCompletos = prestacionPrc.CargarHistoriaFondosPrivados(codPrestacion);
                        decimal[] ley33 = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                        decimal[] fondosprivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                        // Regimes listed in LEY33DE1985 drop private-fund periods from both fund
                        // lists.
                        if(prestacionInfo.CODREGIMENPENSION.HasValue && ley33.Contains(prestacionInfo.CODREGIMENPENSION.Value))
                        {
                            historiaFondoListaCompletos = historiaFondoListaCompletos.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                            historiaFondoLista = historiaFondoLista.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                        }

                        List<EvbeLio.PP.Modelo.Cetil.Entity.CetilHistoriaLaboral_MPP> cetilHistoriaLaboralist = prestacionPrc.CargarHistoriaLaboralCetil(prestacionInfo.CODEMPLEADO);
                        List<HistoriaLabConsolidada_MPP> historiaNormalizadaTotalColpensioneslist = new List<HistoriaLabConsolidada_MPP>();
                        historiaNormalizadaTotalColpensioneslist.AddRange(vinculacionLista);
                        historiaNormalizadaTotalColpensioneslist.AddRange(prestacionPrc.HistoriaFondoAHistoriaLab(historiaFondoListaCompletos));
                        historiaNormalizadaTotalColpensioneslist.AddRange(prestacionPrc.HistoriaCetilAHistoriaLab(cetilHistoriaLaboralist));
                        
                        var historiaLabNormalizadaSinPension = historiaPrc.CargarHistoriaLabNormalizada(vinculacionLista, fechaCorte);
                        // This list starts as the normalized vinculation periods and then receives
                        // the normalized fund and CETIL periods.
                        var historiaLabNormalizadaConPension = historiaPrc.CargarHistoriaLabNormalizada(vinculacionLista, fechaCorte);
                        var fondoPrivadoListNormalizadas = prestacionPrc.CargarHistoriaFondosNormalizadasColpensiones(historiaFondoLista, fechaCorte);
                        var fondoPrivadoListSinPensionNormalizadas = prestacionPrc.CargarHistoriaFondosNormalizadas(fondoPrivadoListNormalizadas, fechaCorte);
                        List<EvbeLio.PP.Modelo.Cetil.Entity.CetilHistoriaLaboral_MPP> cetilSpnPensionHistoriaLaboralList = prestacionPrc.CargarHistoriaCetilNormalizada(cetilHistoriaLaboralist, fechaCorte);
                        historiaLabNormalizadaConPension.AddRange(prestacionPrc.HistoriaFondoAHistoriaLab(fondoPrivadoListSinPensionNormalizadas));
                        historiaLabNormalizadaConPension.AddRange(prestacionPrc.HistoriaCetilAHistoriaLab(cetilSpnPensionHistoriaLaboralList));
                        // Normalization runs twice: first the Colpensiones-specific pass over the
                        // combined periods, then the general pass whose output is iterated below.
                        historiaLabNormalizadaConPension = prestacionPrc.CargarHistoriaLabNormalizadaColpensiones(historiaLabNormalizadaConPension, fechaCorte);
                        var historiaLabNormalizadaListConPension = historiaPrc.CargarHistoriaLabNormalizada(historiaLabNormalizadaConPension, fechaCorte);
                        var fondoColpensione = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                        if (historiaLabNormalizadaListConPension != null && historiaLabNormalizadaListConPension.Any())
                        {
                            DateTime fechaInicio = new DateTime();
                            int diasvinculacion = 0;
                            int diasCalcAnterior = 0;
                            foreach (var vinculacion in historiaLabNormalizadaListConPension.OrderBy(x => x.FECHAINI))
                            {
                                fechaInicio = vinculacion.FECHAINI;
                                var fechaFin = vinculacion.FECHAFIN ?? fechaCorte;
                                // Same per-period counting as the New variant: fund weeks times
                                // seven for the funds returned by CodigosFondoColpensiones,
                                // calendar days minus absences otherwise.
                                if(vinculacion.CodFondoPrivado != null && fondoColpensione.Contains(vinculacion.CodFondoPrivado.Value))
                                    diasvinculacion = Convert.ToInt32((vinculacion.Semanas ?? 0) * 7);
                                else
                                    diasvinculacion = Fecha.DiferenciaDias(fechaInicio, fechaFin) -
                                        Convert.ToInt32(vinculacion.DIASAUSENCIAS ?? 0);

                                diasvinculacion = fechaInicio > fechaCorte ? 0 : diasvinculacion;
                                diasvinculacion = diasvinculacion > 0 ? diasvinculacion : 0;
                                diasCalculado += diasvinculacion;
                                if (diasCalculado >= diascotizado) // calculo correcto
                                {
                                    var difAux = diasCalculado - diascotizado;
                                    return Fecha.SumaDias30(fechaInicio, diasvinculacion-difAux);
                                }
                                diasCalcAnterior = diasCalculado;
                            }
                            diasCalculado = diasvinculacion + (diascotizado - diasCalcAnterior);
                            return Fecha.SumaDias30(fechaInicio, diasCalculado);
                        }
                    }
                }
            }

            return new DateTime();
        }
        #region beneficiario

        /// <summary>
        /// Deletion is gated by the "D" permission on "PensionBeniciario", spelled as the
        /// permission key is written.
        /// </summary>
        public void EliminarPensionBeneficiario(decimal codPensionBeneficiario)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PensionBeniciario", "D");

            _solicitudPrestacionPensionBD.EliminarPensionBeneficiario(codPensionBeneficiario);
        }

        public PensionBeneficiario SeleccionarPensionBeneficiario(decimal codPensionBeneficiario)
        {
            return _solicitudPrestacionPensionBD.SeleccionarPensionBeneficiario(codPensionBeneficiario);
        }

        /// <summary>
        /// With filtrarTieneDerecho, beneficiaries marked NOTIENEDERECHO = "S" are dropped. Null or
        /// other values stay. A null or empty list is returned as is.
        /// </summary>
        public List<PensionBeneficiario> SeleccionarListaBeneficiario(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
			
		    var lista = _solicitudPrestacionPensionBD.SeleccionarListaBeneficiario(codPrestacion);
            if (filtrarTieneDerecho && lista != null && lista.Any())
                lista = lista.Where(x => x.NOTIENEDERECHO != "S").ToList();
            return lista;
        }

        /// <summary>
        /// Same filter as SeleccionarListaBeneficiario, applied through the PensionBeneficiario
        /// inside each wrapper. ValidarBeneficiario calls it with the filter on.
        /// </summary>
        public List<PensionBeneficiario_M> CargarPensionBeneficiarios(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var lista = _solicitudPrestacionPensionBD.CargarPensionBeneficiarios(codPrestacion);

            if (filtrarTieneDerecho && lista != null && lista.Any())
                lista = lista.Where(x => x.PensionBeneficiario.NOTIENEDERECHO != "S").ToList();
            return lista;
        }

        /// <summary>
        /// Runs the optional beneficiary rules over the stored beneficiaries of the prestación, not
        /// over the passed list. It then marks the matching items in the passed list and stores
        /// each one's last inconsistency: the message for a failing beneficiary, null for the
        /// others. When no stored beneficiary fails, the block is skipped and nothing is written.
        /// </summary>
        public List<PensionBeneficiario_M> BeneficiarioListaValidarInconsistencias(decimal codPrestacion, List<PensionBeneficiario_M> lista)
        {
            #region reglas opcionales
            if (lista == null || !lista.Any()) return lista;
            Dictionary<decimal, string> validacionEntidasInconsistencias = ValidacionesEntidad(codPrestacion);
            if (validacionEntidasInconsistencias != null && validacionEntidasInconsistencias.Any())
            {
                using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(Motor))
                {
                    foreach (var benificiario in lista)
                    {
                        if (validacionEntidasInconsistencias.ContainsKey(benificiario.PensionBeneficiario.CODPENSIONBENEFICIARIO))
                        {
                            benificiario.TieneInconsistencia = true;
                            benificiario.Inconsistencia =
                                validacionEntidasInconsistencias[benificiario.PensionBeneficiario.CODPENSIONBENEFICIARIO];

                            prestacionPensionBD.ActualizarUltimaInconsistencia(benificiario.PensionBeneficiario.CODPENSIONBENEFICIARIO, validacionEntidasInconsistencias[benificiario.PensionBeneficiario.CODPENSIONBENEFICIARIO]);
                        }
                        else
                        {
                            prestacionPensionBD.ActualizarUltimaInconsistencia(benificiario.PensionBeneficiario.CODPENSIONBENEFICIARIO, null);
                        }
                    }
                }
            }


            #endregion

            return lista;
        }

        /// <summary>
        /// Validation runs with the optional rules off, so only the age range by document type is
        /// checked. The insert permission is checked after that validation.
        /// </summary>
        public void GuardarPensionBeneficiario(PensionBeneficiario pensionBeneficiario)
        {
            ValidarPensionBeneficiario(pensionBeneficiario, false);
            PrestacionPrc.ValidarPermiso(Motor, "PensionBeniciario", "I");

            // Full names are joined with single spaces, and blank middle parts are skipped. For
            // example, N1 with no second name plus A1 and A2 becomes "N1 A1 A2".
            pensionBeneficiario.NOMBRECOMPLETO = pensionBeneficiario.NOMBRE1 +
                                                  (string.IsNullOrWhiteSpace(pensionBeneficiario.NOMBRE2)
                                                      ? string.Empty
                                                      : $" {pensionBeneficiario.NOMBRE2}");
            pensionBeneficiario.NOMBRECOMPLETO = $"{pensionBeneficiario.NOMBRECOMPLETO} {pensionBeneficiario.APELLIDO1}" +
                                                  (string.IsNullOrWhiteSpace(pensionBeneficiario.APELLIDO2)
                                                      ? string.Empty
                                                      : $" {pensionBeneficiario.APELLIDO2}");
            // The representative's full name is built only when RPTENOMBRE1 is not "NA"; otherwise
            // RPTENOMBRECOMPLETO is left as received.
            if (pensionBeneficiario.RPTENOMBRE1 != "NA")
            {
                pensionBeneficiario.RPTENOMBRECOMPLETO = pensionBeneficiario.RPTENOMBRE1 +
                                                         (string.IsNullOrWhiteSpace(pensionBeneficiario.RPTENOMBRE2)
                                                             ? string.Empty
                                                             : $" {pensionBeneficiario.RPTENOMBRE2}");
                pensionBeneficiario.RPTENOMBRECOMPLETO =
                    $"{pensionBeneficiario.RPTENOMBRECOMPLETO} {pensionBeneficiario.RPTEAPELLIDO1}" +
                    (string.IsNullOrWhiteSpace(pensionBeneficiario.RPTEAPELLIDO2) ? string.Empty : $" {pensionBeneficiario.RPTEAPELLIDO2}");
            }
   
            _solicitudPrestacionPensionBD.InsertarPensionBeneficiario(pensionBeneficiario);
        }

        /// <summary>
        /// Checks age against the "min-max" range from alias PENBENTIPDOC for the document type,
        /// when one is configured. The optional relationship rules run only when
        /// validarReglasOpcionales is true. EDAD must have a value when a range is configured.
        /// </summary>
        private void ValidarPensionBeneficiario(PensionBeneficiario pensionBeneficiario, bool validarReglasOpcionales = true)
        {
            string aliasEdad = Motor.LeerAliasNumero("PENBENTIPDOC", pensionBeneficiario.CODTIPODOCUMENTO.ToString(), "");
            if (!string.IsNullOrEmpty(aliasEdad))
            {
                decimal edadLim1 = Convert.ToDecimal(aliasEdad.Split('-')[0]);
                decimal edadLim2 = Convert.ToDecimal(aliasEdad.Split('-')[1]);
                // Bounds are inclusive, and the age is truncated to an integer. For example, with
                // "0-17", Range(0, 18) covers 0 to 17, so 17.9 passes and 18 throws a message
                // citing 17.
                if (!Enumerable.Range((int)edadLim1, (int)edadLim2 - (int)edadLim1+1).Contains((int)pensionBeneficiario.EDAD.Value))
                    throw new ApplicationException($"La edad máxima para el tipo de documento seleccionado es {edadLim2}");
            }
            // The control list and existing beneficiaries are read even when the optional rules
            // are skipped.
            var controlLista = SeleccionarPensionBeneficiarioControlLista();
            var pensionBeneficarioLista = _solicitudPrestacionPensionBD.SeleccionarListaBeneficiario(pensionBeneficiario.CODPRESTACION);
            if (validarReglasOpcionales)
            {
                BeneficiarioReglasOpcionales(pensionBeneficiario, controlLista, pensionBeneficarioLista);
            }
        }

        /// <summary>
        /// Applies the relationship rules in order, each throwing a configured message. The
        /// relationship must appear in some control row's PARENTESCO list. The age must not exceed
        /// EDADLIMITE unless TIENEDISCAPACIDAD is something other than "N". With existing
        /// beneficiaries, there must be no duplicate document, no repeat of a non-repeatable
        /// relationship, and at least one existing relationship from PARENTESCOLISTA. An empty
        /// existing list skips the last three checks.
        /// </summary>
        private void BeneficiarioReglasOpcionales(PensionBeneficiario pensionBeneficiario, List<PensionBeneficiarioControl_MPE> controlLista, List<PensionBeneficiario> pensionBeneficiarioLista)
        {
            // The relationship code is turned into text with plain ToString(), so its decimal
            // scale is part of the compared text. Only the first control row listing it is used.
            var existeControl = controlLista.FirstOrDefault(x => x.PARENTESCO.Split(',').Contains(pensionBeneficiario.CODPARENTESCO.ToString()));
            if (existeControl == null)
                throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENBEN_CONAPL", ""));

            if (existeControl.EDADLIMITE != null && pensionBeneficiario.EDAD.Value > existeControl.EDADLIMITE.Value && pensionBeneficiario.TIENEDISCAPACIDAD == "N")
                throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENBEN_EDALIM", ""));

            if (pensionBeneficiarioLista != null && pensionBeneficiarioLista.Any())
            {
                if (pensionBeneficiarioLista.Any(x => x.CODTIPODOCUMENTO == pensionBeneficiario.CODTIPODOCUMENTO && x.NUMDOCUMENTO == pensionBeneficiario.NUMDOCUMENTO))
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENBEN_BENREG", ""));
                if (pensionBeneficiarioLista.Any(x => x.CODPARENTESCO == pensionBeneficiario.CODPARENTESCO) && existeControl.REPETIBLE == "N")
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENBEN_BENREP", ""));
                // Each PARENTESCOLISTA entry goes through Convert.ToDecimal, so a non-numeric
                // entry throws FormatException.
                var parentescoLista = existeControl.PARENTESCOLISTA.Split(',');
                var listaControlEspecial = parentescoLista.Select(x => Convert.ToDecimal(x)).ToList();
                var parentescoListaEmpleado = pensionBeneficiarioLista.Where(x => listaControlEspecial.Contains(x.CODPARENTESCO)).ToList();
                if (parentescoListaEmpleado.Any() == false)
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENBEN_PARPER", ""));
            }
        }

        /// <summary>
        /// Checks every stored beneficiary against all the others, in relationship-priority order.
        /// Any exception from the rules, not only ApplicationException, is caught, and its message
        /// is recorded under that beneficiary's code. An empty result means all passed.
        /// </summary>
        private Dictionary<decimal, string> ValidacionesEntidad(decimal codPrestacion)
        {
            Dictionary<decimal, string> rv = new Dictionary<decimal, string>();
            var lista = SeleccionarListaBeneficiario(codPrestacion);
            lista = ObtenerListaBeneficiarioOrdenadaPorParentesco(lista);
            var controlLista = SeleccionarPensionBeneficiarioControlLista();
            if (lista != null)
                foreach (PensionBeneficiario item in lista)
                {
                    try
                    {
                        // Excluding the beneficiary itself keeps it from matching its own document
                        // or relationship in the duplicate checks.
                        var auxLista = lista.Where(x => x.CODPENSIONBENEFICIARIO != item.CODPENSIONBENEFICIARIO).ToList();
                        BeneficiarioReglasOpcionales(item, controlLista, auxLista);
                    }
                    catch (Exception e)
                    {
                        rv.Add(item.CODPENSIONBENEFICIARIO, e.Message);
                    }
                }
            

            return rv;
        }

        /// <summary>
        /// Orders beneficiaries by the alias list PREPEN_BENORDPAR. Each relationship code,
        /// formatted "#0", maps to a numeric rank in CODSALIDA, and unmapped codes get 99. OrderBy
        /// is stable, so equal ranks keep their original order. For example, relationships mapped
        /// to 1 and 2 and one unmapped come out in that order. A non-numeric CODSALIDA makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private List<PensionBeneficiario> ObtenerListaBeneficiarioOrdenadaPorParentesco(List<PensionBeneficiario> lista)
        {
            List<AliasNumeroDet_MH> ordenParentescoLista = _prestacionPrc.SeleccionarAliasLista("PREPEN_BENORDPAR");

            if (lista != null && lista.Any() 
                && ordenParentescoLista != null && ordenParentescoLista.Any())
            {
                var listaOrdenadaPorParentescoConItem = lista.Select(x =>
                    new { item = x,
                        orden = Convert.ToInt32(ordenParentescoLista
                            .FirstOrDefault(y => y.CODENTRADA == x.CODPARENTESCO.ToString("#0"))?.CODSALIDA ?? "99") })
                    .ToList();
                var listaOrdenadaPorParentesco = listaOrdenadaPorParentescoConItem.OrderBy(x => x.orden).ToList()
                    .Select(x => x.item).ToList();
                return listaOrdenadaPorParentesco;
            }

            return lista;
        }

        public List<PensionBeneficiarioControl_MPE> SeleccionarPensionBeneficiarioControlLista()
        {
            return _solicitudPrestacionPensionBD.SeleccionarPensionBeneficiarioControlLista();
        }
        #endregion

        #region Aprobar
        /// <summary>
        /// Throws only when the stored type belongs to pension category 3 and no beneficiary with a
        /// right (NOTIENEDERECHO other than "S") exists.
        /// </summary>
        private void ValidarBeneficiario(decimal codPrestacion)
        {
            PrestacionPension_MPE prestacionPension =
                        _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            TipoPension_MPE tipoPension = _prestacionPensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);
            var prestacionBeneficiarioLista = CargarPensionBeneficiarios(codPrestacion, true);
            if (prestacionBeneficiarioLista.Any() == false && tipoPension.CODCATEGORIAPENSION == 3)
                throw new ApplicationException("Señor solicitante recuerde que debe agregar los beneficiarios de la pensión , y si usted es el unico beneficiario debe registrar sus datos.");
        }

        /// <summary>
        /// Types listed in PREPEN_TIPOPENSOLRET (default "13,14") require a stored retirement date.
        /// The method returns a display message naming the type when the date is missing, otherwise
        /// null. It does not throw.
        /// </summary>
        private string ValidarRetiro(decimal codPrestacion, decimal codTipoPension, string tipoPension)
        {
            var tipoPensionRetiro = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREPEN_TIPOPENSOLRET", "13,14");
            if (tipoPensionRetiro.Contains(codTipoPension))
                if (ObtenerFechaRetiro(codPrestacion) == null)
                    return $"Para el tipo de pensión {tipoPension} el docente debe estar retirado.";
            return null;
        }

        /// <summary>
        /// Each action argument counts as pressed when it is not blank. Aprobar runs the approval
        /// validation. Devolver or rechazar require an observation. The escalation block applies
        /// when BLOESC_PEN is "S". The step outcome is chosen, the substitution and heirs records
        /// are attached on approval, aceptar files and assigns, the workflow advances, and aceptar
        /// or devolver send mail.
        /// </summary>
        public void AprobarSolicitudPrestacionPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension,
            string aceptar, string devolver, string aprobar, string rechazar)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                // The update permission on "PensionAprobar" is checked before any action-specific
                // work. The local prestacionPrc is used only to log mail errors.
                PrestacionPrc.ValidarPermiso(Motor, "PensionAprobar", "U");
                if(!string.IsNullOrWhiteSpace(aprobar))
                _prestacionPensionPrc.ValidarAprobacion(solicitudPrestacionPension.CodPrestacion);
                if (!string.IsNullOrWhiteSpace(devolver) || !string.IsNullOrWhiteSpace(rechazar))
                {
                        if (string.IsNullOrWhiteSpace(solicitudPrestacionPension.Observacion?.Trim()))
                        {
                            throw new ApplicationException("Si esta devolviendo o rechazando la solicitud, es obligatoria la observación");
                        }
                    
                }

                //Validaciones de bloqueo de escalamientos
                if (!string.IsNullOrWhiteSpace(devolver) || !string.IsNullOrWhiteSpace(rechazar) || !string.IsNullOrWhiteSpace(aprobar) || !string.IsNullOrWhiteSpace(aceptar))
                {
                    // With BLOESC_PEN set to "S", any action is blocked while the prestación has
                    // an open escalation. The message includes the escalation number and entity.
                    if (Motor.LeerConfiguracion2("BLOESC_PEN", "N") == "S")
                    {
                        using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
                        {
                            // The block message comes from alias ESCALAMIENTOCONF; the default
                            // text asks for it to be configured.
                            string mensajeBloqueo = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");
                            PrestacionInfo_MPE prestacionInfo = _prestacionPensionPrc.SeleccionarPrestacionInfo(solicitudPrestacionPension.CodPrestacion);
                            EscalamientoExiste_M escalamientoExiste = escalamientoPrc.TieneProcesoEscalamientoPrestacion(solicitudPrestacionPension.CodPrestacion);
                            if (escalamientoExiste != null) throw new ApplicationException(mensajeBloqueo + String.Format(" Número escalamiento: {0} en la entidad {1}", escalamientoExiste.CodEscalamiento, escalamientoExiste.Entidad));
                            escalamientoExiste = escalamientoPrc.TieneProcesoEscalamientoPrestacion(solicitudPrestacionPension.CodPrestacion);
                            if (escalamientoExiste != null) throw new ApplicationException(mensajeBloqueo + String.Format(" Número escalamiento: {0} en la entidad {1}", escalamientoExiste.CodEscalamiento, escalamientoExiste.Entidad));
                        }
                    }
                }


                // Rechazar is evaluated after devolver, so when both are pressed the step is
                // Rechazado. With neither, it stays Aprobado.
                EnumEstadoPaso estadoPaso = EnumEstadoPaso.Aprobado;
                if (!string.IsNullOrWhiteSpace(devolver))
                    estadoPaso = EnumEstadoPaso.Devuelto;
                if (!string.IsNullOrWhiteSpace(rechazar))
                    estadoPaso = EnumEstadoPaso.Rechazado;

                // The row passed to the transition carries only the code and type. RadicarYAsignar
                // adds the filing number, filing date and assigned user when aceptar is pressed.
                var prestacionPension = new PrestacionPension_MPE
                {
                    CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                    CODTIPOPENSION = solicitudPrestacionPension.CodTipoPension,
                };
                bool radicar = false;
                PensionSustitucion_MPE pensionSustitucion = null;
                // The substitution record is attached only on approval of a type-7 request that
                // carries one. The heirs record below follows the same rule for type 17.
                if (!string.IsNullOrWhiteSpace(aprobar) && solicitudPrestacionPension.PensionSustitucion != null && solicitudPrestacionPension.CodTipoPension == 7)
                {
                    pensionSustitucion = new PensionSustitucion_MPE()
                    {
                       
                        NUMVINCULACION = solicitudPrestacionPension.PensionSustitucion.NUMVINCULACION,
                        VINCULACIONTIPO = solicitudPrestacionPension.PensionSustitucion.VINCULACIONTIPO,
                        CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                        FECHARESOLUCION = solicitudPrestacionPension.PensionSustitucion.FECHARESOLUCION,
                        NUMERORESOLUCION = solicitudPrestacionPension.PensionSustitucion.NUMERORESOLUCION,
                        CODTIPOPRESTACION = solicitudPrestacionPension.PensionSustitucion.CODTIPOPRESTACION,
                        TIPOPRESTACION = solicitudPrestacionPension.PensionSustitucion.TIPOPRESTACION,
                        CODVINCULACIONTIPO = solicitudPrestacionPension.PensionSustitucion.CODVINCULACIONTIPO,
                        IDENTIFICADOR = solicitudPrestacionPension.PensionSustitucion.IDENTIFICADOR
                    };
                }
                

                PensionMesada_MPE pensionMesada = null;
                if (!string.IsNullOrWhiteSpace(aprobar) && solicitudPrestacionPension.PensionMesadaHerederos != null && solicitudPrestacionPension.CodTipoPension == 17)
                {
                    pensionMesada = new PensionMesada_MPE()
                    {

                        NUMVINCULACION = solicitudPrestacionPension.PensionMesadaHerederos.NUMVINCULACION,
                        VINCULACIONTIPO = solicitudPrestacionPension.PensionMesadaHerederos.VINCULACIONTIPO,
                        CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                        FECHARESOLUCION = solicitudPrestacionPension.PensionMesadaHerederos.FECHARESOLUCION,
                        NUMERORESOLUCION = solicitudPrestacionPension.PensionMesadaHerederos.NUMERORESOLUCION,
                        CODTIPOPRESTACION = solicitudPrestacionPension.PensionMesadaHerederos.CODTIPOPRESTACION,
                        TIPOPRESTACION = solicitudPrestacionPension.PensionMesadaHerederos.TIPOPRESTACION,
                        CODVINCULACIONTIPO = solicitudPrestacionPension.PensionMesadaHerederos.CODVINCULACIONTIPO,
                        IDENTIFICADOR = solicitudPrestacionPension.PensionMesadaHerederos.IDENTIFICADOR,
                        FECHASTATUS = solicitudPrestacionPension.PensionMesadaHerederos.FECHASTATUS,
                        FECHAEFECTIVIDAD = solicitudPrestacionPension.PensionMesadaHerederos.FECHAEFECTIVIDAD
                    };
                }
                

                // Filing happens before the transition so its number, date and user travel in the
                // same TransaccionSiguientePaso call, and radicar is passed as true.
                if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    RadicarYAsignar(prestacionPension);
                    radicar = true;
                }

                _prestacionPrc.TransaccionSiguientePaso(prestacionPension,
                    solicitudPrestacionPension.CodProcesoPrestacionPension, estadoPaso,
                    true, false, false, false,
                    solicitudPrestacionPension.EsCambioTipoPension, radicar,
                    null, null, null,
                    solicitudPrestacionPension.Observacion, pensionSustitucion,
                    false, null, false, pensionMesada, "N");
                // Mail goes out after the transition. Mail exceptions are logged through
                // InsertarPrestacionError and do not reach the caller.
                if (!string.IsNullOrWhiteSpace(aceptar) || !string.IsNullOrWhiteSpace(devolver))
                {
                    using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                    {
                        try
                        {
                            prestacionPensionPrc.EnviarCorreo(prestacionPension.CODPRESTACION, string.Empty);
                        }
                        catch (Exception ex)
                        {
                            string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            prestacionPrc.InsertarPrestacionError(prestacionPension.CODPRESTACION,
                                "SolicitudPrestacionPensionPrc", mensaje);
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Keeps an existing filing number and date. Only when they are missing is a new number
        /// drawn from ObtenerNumeroRadicado and the current time used. The assigned user is
        /// recomputed on every call.
        /// </summary>
        private void RadicarYAsignar(PrestacionPension_MPE prestacionPension)
        {
            PrestacionPension_MPE prestacionPensionExistente =
                 _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionPension.CODPRESTACION);

            if (!string.IsNullOrWhiteSpace(prestacionPensionExistente.NUMERORADICADO))
                prestacionPension.NUMERORADICADO = prestacionPensionExistente.NUMERORADICADO;
            else
                prestacionPension.NUMERORADICADO = _prestacionPensionPrc.ObtenerNumeroRadicado(prestacionPension.CODPRESTACION);

            if (prestacionPensionExistente.FECHARADICADO != null)
                prestacionPension.FECHARADICADO = prestacionPensionExistente.FECHARADICADO;
            else
                prestacionPension.FECHARADICADO = DateTime.Now;

            prestacionPension.USUARIOASIGNADO =
                _prestacionPensionPrc.ObtenerUsuarioAsignar(prestacionPension.CODPRESTACION);
        }

        /// <summary>
        /// State 2 is checked against the documentary-validation queue when HABORDGES is "S". Every
        /// other state is checked against the substantiation queue when HABORDGESSUS is "S". In
        /// both cases the order is valid only if the first entry of the "G" filter list is this
        /// prestación. An empty list gives false, and a disabled setting gives true.
        /// </summary>
        private bool EsOrdenValido(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            if (codEstadoPrestacion == 2)
            {
                using var validacionDocumentalPrc = new ValidacionPensionDocumentalPrc(Motor);
                var validacionDocumentalPrevia = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "HABORDGES", "S") == "S";
                if (validacionDocumentalPrevia)
                {
                    // CargarFiltro fills FiltroLista on the passed filter object; only its first
                    // entry is compared.
                    var filtro = new FiltroPensionViewModel {TipoConsulta = "G"};
                    validacionDocumentalPrc.CargarFiltro(filtro);
                    var filtroLista = filtro.FiltroLista;
                    var ordenCronologicoFiltro = filtroLista?.FirstOrDefault();
                    if (ordenCronologicoFiltro == null || ordenCronologicoFiltro.CodPrestacion != codPrestacion)
                        return false;
                }
            }
            else
            {
                using PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                var ordenCronologicoSustanciacion = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "HABORDGESSUS", "S") == "S";
                if (ordenCronologicoSustanciacion)
                {
                    var filtro = new FiltroPensionViewModel {TipoConsulta = "G"};
                    prestacionPensionPrc.CargarFiltro(filtro);
                    var filtroLista = filtro.FiltroLista;
                    var ordenCronologicoFiltro = filtroLista?.FirstOrDefault();
                    if (ordenCronologicoFiltro == null || ordenCronologicoFiltro.CodPrestacion != codPrestacion)
                        return false;
                }
            }

            return true;
        }
        #endregion Aprobar

        public string ObtenerRegimenPension(decimal codEmpleado)
        {
            return _solicitudPrestacionPensionBD.ObtenerRegimenPension(codEmpleado);
        }
        public DateTime? ObtenerFechaPosesion(decimal codPrestacion)
        {
            return _solicitudPrestacionPensionBD.ObtenerFechaPosesion(codPrestacion);
        }
        /// <summary>
        /// Null means no retirement date is recorded. ValidarRetiro, ObtenerFechaEfictividad and
        /// the type 13 and 15 status dates treat that as "not retired".
        /// </summary>
        public DateTime? ObtenerFechaRetiro(decimal codPrestacion)
        {
            return _solicitudPrestacionPensionBD.ObtenerFechaRetiro(codPrestacion);
        }
        public string ObtenerCodigoDane(string codDependencia)
        {
            return _solicitudPrestacionPensionBD.ObtenerCodigoDane(codDependencia);
        }

        public PensionMesada_MPE ObtenerPensionMesadaHerederos(decimal codPrestacion)
        {
            return _solicitudPrestacionPensionBD.ObtenerPensionMesadaHerederos(codPrestacion);
        }

        /// <summary>
        /// Delegates to the process helper and swallows every exception, so the caller gets no sign
        /// that the mail failed.
        /// </summary>
        public void EnviarCorreoNotificacion(decimal codPrestacion, string emailExterno)
        {
            try
            {
                using var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
                procesoPrestacionPensionPrc.EnviarCorreoNotificacion(codPrestacion, emailExterno);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sends the ex officio notice. Any exception from loading the data or sending is swallowed
        /// here.
        /// </summary>
        public void EnviarCorreoNotificacion(decimal codPrestacion)
        {
            try
            {
                using var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
                NotificarSolicitudPensionTramitePorOficio(codPrestacion);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the ex officio notice with template "PREPENSOLINIWEB" from the prestación,
        /// pension row and info records, and then sends it. Errors while loading data propagate,
        /// but a failure during the send itself is swallowed.
        /// </summary>
        private void NotificarSolicitudPensionTramitePorOficio(decimal codPrestacion)
        {
            var datosTramitePorOficio = new DatosEmailTramitePorOficio()
            {
                CodPrestacion = codPrestacion,
                CorreoPlantilla = "PREPENSOLINIWEB"
            };
            using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
            {
                Prestacion_MPE prestacion = procesoPrestacionPensionPrc.SelecionarPrestacion(codPrestacion);
                PrestacionPension_MPE prestacionPension =
                    procesoPrestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                PrestacionInfo_MPE prestacionInfo = procesoPrestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);

                // The "d" format gives the short date pattern of the current culture, or null when
                // no request date is stored.
                datosTramitePorOficio.FechaSolicitud = prestacionPension.FECHASOLICITUD?.ToString("d");
                datosTramitePorOficio.TipoPension = procesoPrestacionPensionPrc
                    .SeleccionarTipoPension(prestacionPension.CODTIPOPENSION).TIPOPENSION;
                // The ex officio filing value fills the Secretaria field; a blank value becomes an
                // empty string.
                datosTramitePorOficio.Secretaria = string.IsNullOrWhiteSpace(prestacion.RADICADOPOROFICIO)
                    ? string.Empty
                    : prestacion.RADICADOPOROFICIO;
                datosTramitePorOficio.DocenteNombre =
                    FormatoTexto_M.FormatoTexto($"{prestacionInfo.NOMBRE1} {prestacionInfo.NOMBRE2} {prestacionInfo.APELLIDO1} {prestacionInfo.APELLIDO2}");
                datosTramitePorOficio.DocenteTipoDocumento = procesoPrestacionPensionPrc
                    .SeleccionarTipoDocumento(prestacionInfo.CODTIPODOCUMENTO).TIPODOCUMENTO;
                datosTramitePorOficio.DocenteNumDocumento = prestacionInfo.NUMDOCUMENTO;

                bool existeApoderado = procesoPrestacionPensionPrc.ExisteApoderado(codPrestacion);
                // Solicitant name and number are added only when someone other than the employee
                // filed the request.
                if (prestacionPension.CODSOLICITANTE != prestacionInfo.CODEMPLEADO)
                {
                    datosTramitePorOficio.SolicitanteNombre = FormatoTexto_M.FormatoTexto(prestacionPension.SOLICITANTE ?? "");
                    datosTramitePorOficio.SolicitanteNumDocumento = prestacionPension.CODSOLICITANTE.ToString();
                }

               
                // Destination priority: the solicitant's email when someone else filed and gave
                // one, then the alternate email, then the employee's own email.
                if (prestacionPension.CODSOLICITANTE != prestacionInfo.CODEMPLEADO && !string.IsNullOrWhiteSpace(prestacionPension.EMAILSOLICITANTE))
                {
                    datosTramitePorOficio.EmailDestino = prestacionPension.EMAILSOLICITANTE;
                }
                else if(!string.IsNullOrWhiteSpace(prestacionPension.EMAILALTERNO))
                {
                    datosTramitePorOficio.EmailDestino = prestacionPension.EMAILALTERNO;
                }
                else
                {
                    datosTramitePorOficio.EmailDestino = prestacionInfo.EMAIL;
                }
            }

            try
            {
                using var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
                procesoPrestacionPensionPrc.NotificarSolicitudPensionTramitePorOficio(datosTramitePorOficio);
            }
            catch (Exception)
            {
            }
        }
    }
}
