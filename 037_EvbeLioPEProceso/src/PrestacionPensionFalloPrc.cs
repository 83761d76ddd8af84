/*
 * Handles one kind of benefit process end to end: creating it, showing its step timeline, loading
 * and saving its request form and stored ruling data, withdrawing it, and keeping its
 * beneficiaries and contributed periods. The instance owns one PrestacionPensionFalloBD built on
 * the base class's Motor and released in Dispose. PrestacionOTPrc, PrestacionOTBD and
 * PrestacionPrc are created on that same Motor for a single call and disposed at its end. Rule
 * violations surface as ApplicationException with user-facing text, raised before the method
 * attempts any write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.BD;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ProcesoPrestacionOT = FendaNo.Modelo.PE.TO.ProcesoPrestacionOT_TO;
using PrestacionOTCtrl_MPE = EvbeLio.PE.Modelo.PrestacionOTCtrl_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.Proceso
{
    public class PrestacionPensionFalloPrc : BasePrc
    {
        private PrestacionPensionFalloBD _prestacionPensionFalloBD;

        public PrestacionPensionFalloPrc(Motor MotorBD) : base(MotorBD)
        {
            _prestacionPensionFalloBD = new PrestacionPensionFalloBD(MotorBD);
        }

        /// <summary>
        /// Releases the owned data object only on the explicit Dispose path, but clears the field
        /// on both paths, so a second call finds null and the ?. skips it. Base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _prestacionPensionFalloBD?.Dispose();
            _prestacionPensionFalloBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the code of the new prestación made by PrestacionOTPrc, once validation has
        /// passed and the starting step and requesting user are resolved. When usuarioExterno is
        /// null, the employee in crearViewModel is recorded as the requester.
        /// </summary>
        public Decimal CrearProcesoPrestacion(CrearFalloViewModel crearViewModel, UsuarioExterno_M usuarioExterno = null)
        {
            ValidarCrearProcesoPrestacion(crearViewModel);

            List<ProcesoPasoOT_MPE> procesosPasos = _prestacionPensionFalloBD.SeleccionarProcesoPasos();
            if (procesosPasos == null || procesosPasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            // The starting step is the catalog entry with the lowest ORDEN. Entries with ORDEN 3,
            // 1, 2 yield the CODPROCESOPASO of the ORDEN 1 entry. On ties the first listed wins,
            // because OrderBy is stable.
            Decimal proceso = procesosPasos.OrderBy(x => x.ORDEN).First().CODPROCESOPASO;

            Decimal codUsuario;
            Decimal codTipoUsuario;
            string nombreUsuario;
            string email = null;
            if (usuarioExterno != null)
            {
                // External type 1 maps to user type 2. Any other value, or a missing
                // UsuarioExternoEmpleado (the ?. gives null, which never equals 1), maps to 4.
                // Internal users get type 1 below.
                if(usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1)
                    codTipoUsuario = 2;
                else
                    codTipoUsuario = 4;

                UsuarioExterno_MH usuarioExt = usuarioExterno.UsuarioExterno;
                // A numeric document number becomes the user code, so "80123456" gives 80123456.
                // Anything else stores 0.
                if(Validar.EsNumero(usuarioExt.NUMERODOCUMENTO))
                    codUsuario = Convert.ToDecimal(usuarioExt.NUMERODOCUMENTO);
                else
                    codUsuario = 0;
                // Joins the four name parts and tidies spacing. With NOMBRE2 empty, the join is
                // "Ana  Ruiz Gil" and the Replace gives "Ana Ruiz Gil". The Replace makes one
                // pass, so two adjacent empty parts leave three spaces that end up as two.
                nombreUsuario = (usuarioExt.NOMBRE1 + " " + usuarioExt.NOMBRE2 + " " + usuarioExt.APELLIDO1 + " " + usuarioExt.APELLIDO2).Trim().Replace("  ", " ");
                email = usuarioExt.EMAIL;
            }
            else
            {
                codTipoUsuario = 1;
                codUsuario = crearViewModel.CodEmpleado;
                // An internal user's name comes from the Empleado_VIPP view for CodEmpleado, with
                // "ND" passed as the fallback value. Email stays null on this path.
                nombreUsuario = Motor.LeerEscalar($"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado}", "ND").ToString();
            }

            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                Decimal codPrestacion = prestacionOTPrc.CrearPrestacionOT(
                    crearViewModel.CodEntidad,
                    crearViewModel.CodTipoPrestacionPadre,
                    crearViewModel.CodTipoPrestacion,
                    crearViewModel.CodTipoTramite,
                    crearViewModel.CodEmpleado,
                    proceso,
                    codUsuario,
                    nombreUsuario,
                    codTipoUsuario,
                    email,
                    crearViewModel.RadicadoPorOficio
                );

                return codPrestacion;
            }
        }

        /// <summary>
        /// Creation is blocked unless PREPENFALLOCRE reads exactly "S"; its default here is "N", so
        /// an unset key disables it. It is also blocked when the employee already has an
        /// in-progress request with the same parent type, type and tramite code.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearFalloViewModel crearViewModel)
        {
            string habilitadoCrear = Motor.LeerConfiguracion2("PREPENFALLOCRE", "N");
            if (habilitadoCrear != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
            {
                Boolean existeSolicitudEnCurso = prestacionOTBD.ExisteSolicitudPrestacionEnCurso(
                    crearViewModel.CodEmpleado,
                    crearViewModel.CodTipoPrestacionPadre,
                    crearViewModel.CodTipoPrestacion,
                    crearViewModel.CodTipoTramite
                );

                if (existeSolicitudEnCurso)
                    throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo");
            }
        }

        /// <summary>
        /// Fills filtro.Procesos with the employee's processes and returns the same instance. An
        /// external employee's access reason is passed through, except that 8 is replaced by 1. It
        /// stays null when there is no external employee, because null never equals 8.
        /// </summary>
        public FiltroFalloViewModel CargarProcesoPrestacionFiltro(FiltroFalloViewModel filtro, UsuarioExterno_M usuarioExterno)
        {
            Decimal CODMOTIVOACCESO_EMPLE = 8;
            Decimal USUARIOEXT_EMP = 1;

            Decimal? codMotivoAccesoEmpleado = null;
            if (usuarioExterno?.UsuarioExternoEmpleado != null)
                codMotivoAccesoEmpleado = usuarioExterno.UsuarioExternoEmpleado.CODMOTIVOACCESO;
            if(codMotivoAccesoEmpleado == CODMOTIVOACCESO_EMPLE)
                codMotivoAccesoEmpleado = USUARIOEXT_EMP;

            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
            {
                List<ProcesoPrestacionOT> procesoPrestaciones = prestacionOTBD.CargarProcesoPrestacionFiltro(
                    filtro.CodEmpleado, 
                    null, null, null,
                    codMotivoAccesoEmpleado,
                    TipoFiltroEspecial.NoCandidatoENContrato
                );

                filtro.Procesos = procesoPrestaciones.Select(x => new ProcesoFallo()
                {
                    CodPrestacion = x.CodPrestacion,
                    TipoTramite = x.TipoTramite,
                    TipoPrestacion = x.TipoPrestacion,
                    ProcesoPaso = x.ProcesoPaso,
                    Estado = x.Estado,
                    Fecha = x.Fecha,
                    NumeroDocumento = x.NumeroDocumento,
                    RadicadoPor = x.RadicadoPorOficio,
                    RadicadoPorNit = x.RadicadoPorOficioNit,
                    CodTipoTramite = x.CodTipoTramite
                }).ToList();
            }
            return filtro;
        }

        /// <summary>
        /// Builds the step timeline. Recorded steps come first, in CODPROCESOPRESTACION order and
        /// flagged Existe, followed by catalog steps not yet reached, flagged not Existe. It also
        /// fills the general information and whether withdrawal is allowed.
        /// </summary>
        public ProcesoFalloViewModel CargarProcesoFallo(ProcesoFalloViewModel procesoViewModel)
        {
            Prestacion_MPE prestacion;
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                // Only CODPRESTACION of this record is used below, so the prestación must exist or
                // the later read hits a null reference.
                prestacion = prestacionPrc.Seleccionar(procesoViewModel.CodPrestacion);
                procesoViewModel.InformacionGeneral = _prestacionPensionFalloBD.CargarInformacionGeneral(procesoViewModel.CodPrestacion);
            }

            List<ProcesoPasoOT_MPE> todosPasos = _prestacionPensionFalloBD.SeleccionarProcesoPasos();
            List<ProcesoPrestacionOT_MPE> pasosPrestacion = _prestacionPensionFalloBD.SeleccionarProcesoPrestacion(prestacion.CODPRESTACION);
            List<PasoFalloMD> procesoPasos = new List<PasoFalloMD>();
            foreach (ProcesoPrestacionOT_MPE item in pasosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                // Every recorded step must match a catalog entry. A missing one leaves paso null,
                // and the property reads below then throw.
                ProcesoPasoOT_MPE paso = todosPasos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                // One state lookup runs per recorded step, so the query count grows with the
                // length of the history.
                string estado = _prestacionPensionFalloBD.SeleccionarEstadoOT(item.CODESTADOPRESTACION).ESTADOPRESTACION;
                procesoPasos.Add(new PasoFalloMD
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = paso.PROCESOPASO,
                    Descripcion = paso.DESCRIPCION,
                    CodResponsable = paso.CODRESPONSABLE,
                    Existe = true,
                    Fecha = item.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    EstadoPrestacion = estado,
                    Usuario = item.USUARIOMODIFICACION
                });
            }

            // Pending steps are catalog entries whose CODPROCESOPASO is above the last recorded
            // step's code, listed by ORDEN. Recorded steps 1 and 2 with catalog 1 to 4 append 3
            // and 4. The cut uses codes, not ORDEN, and nothing is appended when no step is
            // recorded.
            ProcesoPrestacionOT_MPE ultimoPasoExistente = pasosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            if (ultimoPasoExistente != null && todosPasos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                foreach (ProcesoPasoOT_MPE item in todosPasos.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    procesoPasos.Add(new PasoFalloMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = item.PROCESOPASO,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null
                    });
                }
            }

            procesoViewModel.ProcesoPasos = procesoPasos;
            // Withdrawal availability is whatever PrestacionOTPrc.ValidarEstadoEfecto reports for
            // the DESISTIR entry on this prestación.
            procesoViewModel.PuedeDesistir = ValidarEstadoEfecto(procesoViewModel.CodPrestacion, "DESISTIR");
            return procesoViewModel;
        }

        public Boolean ValidarEstadoEfecto(Decimal codPrestacion, String codEntrada)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                return prestacionOTPrc.ValidarEstadoEfecto(codPrestacion, codEntrada);
            }
        }

        /// <summary>
        /// Assembles the request form for one process-step record. It gathers the prestación behind
        /// codProceso, its employee, stored ruling data, representative, filing and bank fields,
        /// and two message texts.
        /// </summary>
        public SolicitudFalloViewModel CargarSolicitud(Decimal codProceso, UsuarioExterno_M usuarioExterno = null)
        {
            SolicitudFalloViewModel solicitud = new SolicitudFalloViewModel() { CodProcesoPrestacion = codProceso };
            ProcesoPrestacionOT_MPE procesoPrestacion = _prestacionPensionFalloBD.SeleccionarProcesoPrestacionOT(codProceso);
            PrestacionOT_VPE prestacionVista = _prestacionPensionFalloBD.SeleccionarPrestacionOT(procesoPrestacion.CODPRESTACION);
            PrestacionInfo_MPE prestacionInfo = _prestacionPensionFalloBD.SeleccionarPrestacionInfo(procesoPrestacion.CODPRESTACION);

            // The ownership check runs only when the certificate user is numeric. The external
            // user's employee code, or else that numeric user, must equal the prestación's
            // CODEMPLEADO, so user "1020" may open only employee 1020's prestaciones. A
            // non-numeric certificate user skips the check. With an external user,
            // UsuarioExternoEmpleado must be set.
            if (Validar.EsNumero(Motor.Certificado.Usuario))
            {
                Decimal codUsuario = usuarioExterno != null ? usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO : Convert.ToDecimal(Motor.Certificado.Usuario);
                if (prestacionVista.CODEMPLEADO != codUsuario)
                    throw new ApplicationException("Usuario no Autorizado.");
            }

            TipoPrestacionOT_MPE tipoPrestacion = _prestacionPensionFalloBD.SeleccionarTipoPrestacionOT(prestacionVista.CODTIPOPRESTACION);
            TipoOTXTipoTramite_MPE ctrlOT = _prestacionPensionFalloBD.SeleccionarTipoOTXTipoTramite(prestacionVista.CODTIPOPRESTACION, prestacionVista.CODTIPOTRAMITE);

            solicitud.DatosEmpleado = SeleccionarEmpleadoOT(procesoPrestacion.CODPRESTACION);

            solicitud.CodPrestacion = prestacionVista.CODPRESTACION;
            solicitud.CodTipoPrestacion = prestacionVista.CODTIPOPRESTACION;
            solicitud.CodTipoTramite = prestacionVista.CODTIPOTRAMITE;
            solicitud.CodEstadoPrestacion = prestacionVista.CODESTADOPRESTACION;
            solicitud.TipoPre = _prestacionPensionFalloBD.TipoPresXCodTipoPrestacion(prestacionVista.CODTIPOPRESTACION);
            solicitud.CodTipoPrestacionPadre = tipoPrestacion.CODTIPOPRESTACIONPADRE.GetValueOrDefault();
            solicitud.TipoTramite = prestacionVista.TIPOTRAMITE;
            // Only the presence of the TipoOTXTipoTramite row matters. CtrlOT is rebuilt from the
            // two codes and stays unset when no row exists.
            if (ctrlOT != null)
                solicitud.CtrlOT = new PrestacionOTCtrl_MPE(prestacionVista.CODTIPOPRESTACION, prestacionVista.CODTIPOTRAMITE);

            // Never null here: an empty FalloDatos is returned when no ruling record is stored.
            solicitud.Fallo = SeleccionarFalloDatos(prestacionVista.CODPRESTACION);

            PrestacionOTRepresenta_MPE representante = _prestacionPensionFalloBD.SeleccionarRepresentante(prestacionVista.CODPRESTACION);
            if (representante != null)
            {
                solicitud.CodTipoPersonaRepresent = representante.CODTIPOPERSONA;
                solicitud.CodTipoDocumentoRepresent = representante.CODTIPODOCUMENTO;
                solicitud.NumDocumentoRepresent = representante.NUMDOCUMENTO;
                solicitud.Nombre1Represent = representante.NOMBRE1;
                solicitud.Nombre2Represent = representante.NOMBRE2;
                solicitud.Apellido1Represent = representante.APELLIDO1;
                solicitud.Apellido2Represent = representante.APELLIDO2;
                solicitud.NumeroTarjetaRepresent = representante.NUMTARJETAPROFESIONAL;
                solicitud.CodParentescoRepresent = representante.CODPARENTESCO;
                solicitud.EmailRepresent = representante.EMAIL;
                solicitud.TelefonoRepresent = representante.TELEFONO;
                solicitud.MovilRepresent = representante.MOVIL;
                // Only an exact "S" counts as apoderado. Any other value, null included, gives
                // false.
                solicitud.EsApoderado = representante.ESAPODERADO == "S";
            }

            solicitud.NumRadicado = prestacionVista.NUMERORADICADO;
            solicitud.FechaRadicado = prestacionVista.FECHARADICADO;
            solicitud.NumActo = prestacionVista.NUMEROACTO;
            solicitud.FechaActo = prestacionVista.FECHAACTO;
            solicitud.FechaNotificacion = prestacionVista.FECHANOTIFICACION;
            solicitud.CodBanco = prestacionVista.CODBANCO;
            solicitud.CodCuentaTipo = prestacionVista.CODCUENTATIPO;
            solicitud.NumCuenta = prestacionVista.NUMCUENTA;
            solicitud.EmailAlterno = prestacionVista.EMAILALTERNO;
            // Null motive and reference codes become 0 on the form.
            solicitud.CodMotivo = prestacionVista.CODMOTIVO.GetValueOrDefault();
            solicitud.Descripcion = prestacionVista.DESCRIPCION;
            solicitud.CodPrestacionRef = prestacionVista.CODPRESTACIONREF.GetValueOrDefault();
            // Texts come from MENSAJE_TPE by code, with an empty string passed as the fallback
            // value.
            solicitud.CertificaTexto = Motor.LeerEscalar(@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = 'CERTIPRE'", "").ToString();
            solicitud.AutorizaTexto = Motor.LeerEscalar(@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = 'AUTORPRE'", "").ToString();
            solicitud.EsUsuarioExt = usuarioExterno != null;
            solicitud.EsEditar = false;

            return solicitud;
        }

        /// <summary>
        /// Requires solicitud.Fallo to be set, because ConvertAFallo reads every field from it. The
        /// ruling is stored together with the request first, and the request is updated after.
        /// </summary>
        public void GuardarSolicitud(SolicitudFalloViewModel solicitud)
        {
            PrestacionOTFallo_MPE fallo = ConvertAFallo(solicitud);
            _prestacionPensionFalloBD.GuardarSolicitud(solicitud, fallo);

            _prestacionPensionFalloBD.ActualizarSolicitud(solicitud);
        }

        /// <summary>
        /// Throws only when no prestación exists for the code; otherwise it has no effect.
        /// </summary>
        public void ValidarSolicitud(Decimal codPrestacion)
        {
            PrestacionOT_VPE prestacion = _prestacionPensionFalloBD.SeleccionarPrestacionOT(codPrestacion);
            if (prestacion == null)
            {
                throw new ApplicationException("No se encontró la prestación.");
            }
        }

        /// <summary>
        /// A straight field-by-field copy of the form's Fallo into the storage model, keyed by the
        /// form's CodPrestacion.
        /// </summary>
        private PrestacionOTFallo_MPE ConvertAFallo(SolicitudFalloViewModel solicitud)
        {

            PrestacionOTFallo_MPE fallo = new PrestacionOTFallo_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODTIPOFALLO = solicitud.Fallo.CodTipoFallo,
                JUZGADO = solicitud.Fallo.Juzgado,
                NUMPROCESO = solicitud.Fallo.NumProceso,
                FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria,
                CODTIPODOCUMENTODEMTE = solicitud.Fallo.CodTipoDocumentoDemte,
                NOMBRE1DEMTE = solicitud.Fallo.Nombre1Demte,
                NOMBRE2DEMTE = solicitud.Fallo.Nombre2Demte,
                APELLIDO1DEMTE = solicitud.Fallo.Apellido1Demte,
                APELLIDO2DEMTE = solicitud.Fallo.Apellido2Demte,
                NUMDOCUMENTODEMTE = solicitud.Fallo.NumdocumentoDemte,
                FECHACUMPLIMIENTO = solicitud.Fallo.FechaCumplimiento,
                FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento,
                CODINSTANCIA = solicitud.Fallo.CodInstancia,
                FECHAINSTANCIA = solicitud.Fallo.FechaInstancia
            };

            return fallo;
        }

        /// <summary>
        /// Maps the stored ruling to the form model. Missing cumplimiento and mandamiento dates
        /// become DateTime.MinValue, while the other fields are copied unchanged.
        /// </summary>
        private FalloDatos SeleccionarFalloDatos(Decimal codPrestacion)
        {
            PrestacionOTFallo_MPE fallo = _prestacionPensionFalloBD.SeleccionarFalloOT(codPrestacion);
            if (fallo == null)
                return new FalloDatos();

            FalloDatos datos = new FalloDatos
            {
                CodTipoFallo = fallo.CODTIPOFALLO,
                Juzgado = fallo.JUZGADO,
                NumProceso = fallo.NUMPROCESO,
                FechaEjecutoria = fallo.FECHAEJECUTORIA,
                CodTipoDocumentoDemte = fallo.CODTIPODOCUMENTODEMTE,
                Nombre1Demte = fallo.NOMBRE1DEMTE,
                Nombre2Demte = fallo.NOMBRE2DEMTE,
                Apellido1Demte = fallo.APELLIDO1DEMTE,
                Apellido2Demte = fallo.APELLIDO2DEMTE,
                NumdocumentoDemte = fallo.NUMDOCUMENTODEMTE,
                FechaCumplimiento = fallo.FECHACUMPLIMIENTO ?? DateTime.MinValue,
                FechaMandamiento = fallo.FECHAMANDAMIENTO ?? DateTime.MinValue,
                CodInstancia = fallo.CODINSTANCIA,
                FechaInstancia = fallo.FECHAINSTANCIA
            };

            return datos;
        }

        public DatosEmpleadoOT SeleccionarEmpleadoOT(Decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                return prestacionOTPrc.SeleccionarEmpleadoOT(codPrestacion);
            }
        }

        /// <summary>
        /// Builds the withdrawal notice from message DESISOTP1 by filling its placeholders.
        /// {NUMERORADICADO} takes the filing number, or the prestación code when that is blank. So
        /// with no filing number and code 57, both {NUMERORADICADO} and {CODPRESTACION} become
        /// "57". A missing message yields the text asking for it to be configured.
        /// </summary>
        public DesistirFalloViewModel CargarDesistir(Decimal codPrestacion)
        {
            DesistirFalloViewModel model = new DesistirFalloViewModel
            {
                CodPrestacion = codPrestacion
            };

            PrestacionOT_VPE prestacionVista = _prestacionPensionFalloBD.SeleccionarPrestacionOT(codPrestacion);
            string tipoPrestacion = _prestacionPensionFalloBD.SeleccionarTipoPrestacionOT(prestacionVista.CODTIPOPRESTACION).TIPOPRESTACION;

            string msjParte1 = Motor.LeerEscalar(@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = 'DESISOTP1'", "Configurar mensaje DESISOTP1").ToString();
            model.DesistirParte1 = msjParte1.Replace("{TIPOPRESTACION}", tipoPrestacion).Replace("{NUMERORADICADO}", 
                !string.IsNullOrWhiteSpace(prestacionVista.NUMERORADICADO) ? prestacionVista.NUMERORADICADO : prestacionVista.CODPRESTACION.ToString())
                .Replace("{CODPRESTACION}", prestacionVista.CODPRESTACION.ToString());

            return model;
        }

        public void Desistir(DesistirFalloViewModel desistirModelo, string usuarioDesiste = "")
        {
            PrestacionOT_VPE prestacionVista = _prestacionPensionFalloBD.SeleccionarPrestacionOT(desistirModelo.CodPrestacion);
            // Allowed states come from the comma list PREOTESTDES, default "0", so "3,5" permits
            // states 3 and 5 and rejects 4. An entry that is not a number, such as an empty one
            // from a trailing comma, makes Convert.ToDecimal throw FormatException.
            List<Decimal> estadosPuedeDesistir = Motor.LeerConfiguracion2EF("PREOTESTDES", "0").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            if(!estadosPuedeDesistir.Contains(prestacionVista.CODESTADOPRESTACION))
                throw new ApplicationException("No puede desistir esta prestación");

            // Only these four fields pass to PrestacionOTPrc, which carries out the withdrawal
            // with usuarioDesiste.
            DesistirOTViewModel desistir = new DesistirOTViewModel
            {
                CodPrestacion = desistirModelo.CodPrestacion,
                CodMotivoDesistimiento = desistirModelo.CodMotivoDesistimiento,
                ObsDesistimiento = desistirModelo.ObsDesistimiento,
                DesistirParte1 = desistirModelo.DesistirParte1
            };

            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                prestacionOTPrc.Desistir(desistir, usuarioDesiste);
            }
        }

        public List<PrestacionOTBeneficiario_M> CargarBeneficiarios(Decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                return prestacionOTPrc.CargarBeneficiarios(codPrestacion);
            }
        }

        /// <summary>
        /// PrestacionOTPrc receives an empty string as its second argument here.
        /// </summary>
        public void GuardarBeneficiario(PrestacionOTBeneficiario beneficiario)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                prestacionOTPrc.GuardarBeneficiario(beneficiario, "");
            }
        }

        public PrestacionOTBeneficiario SeleccionarBeneficiario(Decimal codBeneficiario)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                return prestacionOTPrc.SeleccionarBeneficiario(codBeneficiario);
            }
        }

        public void EliminarBeneficiario(Decimal codBeneficiario)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                prestacionOTPrc.EliminarBeneficiario(codBeneficiario);
            }
        }

        #region TAB TIEMPO COTIZADOS

        public List<PresOTFondoPrivado_MPE> CargarTiemposCotizados(Decimal codPrestacion)
        {
            using (PrestacionOTBD pensionBD = new PrestacionOTBD(Motor))
            {
                return pensionBD.CargarPresOTFondosPrivado(codPrestacion);
            }
        }

        /// <summary>
        /// A Sum over nullable values skips nulls and gives 0 for an empty list, so SEMANAS of 50,
        /// null and 25 total 75.
        /// </summary>
        public Decimal ObtenerTotalSemanasCotizadas(Decimal codPrestacion)
        {
            List<PresOTFondoPrivado_MPE> tiemposCotizados = CargarTiemposCotizados(codPrestacion);
            return tiemposCotizados.Sum(x => x.SEMANAS).GetValueOrDefault();
        }

        /// <summary>
        /// Checks run in order and the first failure throws. DateTime.MinValue counts as an unset
        /// date. Equal start and end dates pass, because only an end before the start is rejected.
        /// Fund code 0 counts as missing.
        /// </summary>
        public void GuardarTiempoCotizado(PresOTFondoPrivado_MPE tiempoCotizado)
        {
            if (tiempoCotizado.FECHAINI == DateTime.MinValue)
                throw new ApplicationException("La fecha de inicio es requerida.");
            if (tiempoCotizado.FECHAFIN == DateTime.MinValue)
                throw new ApplicationException("La fecha fin es requerida.");
            if (tiempoCotizado.FECHAFIN < tiempoCotizado.FECHAINI)
                throw new ApplicationException("La fecha fin debe ser mayor a la fecha de inicio.");
            if(tiempoCotizado.CODFONDOPRIVADO == 0)
                throw new ApplicationException("El fondo es requerido.");
            using (PrestacionOTBD pensionBD = new PrestacionOTBD(Motor))
            {
                pensionBD.GuardarPensionFondoPrivado(tiempoCotizado);
            }
        }

        /// <summary>
        /// Removes one contributed period by its own code, not by prestación.
        /// </summary>
        public void EliminarTiempoCotizado(Decimal codTiempoCotizado)
        {
            using (PrestacionOTBD pensionBD = new PrestacionOTBD(Motor))
            {
                pensionBD.EliminarPrestacionFondoPrivado(codTiempoCotizado);
            }
        }
        #endregion
    }
}
