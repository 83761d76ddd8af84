/*
 * Runs pensioner benefit requests through a fixed workflow. It creates them from a linked pension
 * record, loads them for the request and liquidation screens, saves them with step transitions,
 * computes capital or liquidation, withdraws them and filters lists. Creation splits a
 * "type-vinculación" link code, validates it, gathers employee, vinculación and pension data, and
 * inserts everything at the lowest-ordered process step. Save paths copy form fields onto a
 * PrestacionOTPensionado_MPE and call TransaccionSiguientePaso, which takes the next step and
 * state from the hard-coded table in ObtenerProcesoAccion. The two data-access objects built in
 * the constructor are shared by every method; most other helpers are opened per call in using
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using Pen_MPP = EvbeLio.PP.Modelo.Pension_MPP;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using PrestacionDocumentoOT = EvbeLio.PE.Modelo.PrestacionDocumentoOT;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ProcesoAccionOT_M = FendaNo.Modelo.PE.TO.ProcesoAccionOT_M_TO;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Every query and write of one instance goes through the Motor handed to the base class.
    /// </summary>
    public class PrestacionPensionadoPrc : BasePrc
    {
        #region Variable

        /// <summary>
        /// Both data-access objects are created once in the constructor over the inherited Motor,
        /// then reused by every method of the instance.
        /// </summary>
        private readonly PrestacionPensionadoBD _prestacionPensionadoBD;
        private readonly PrestacionOTBD _prestacionOTBD;

        #endregion Variable

        #region Constructor

        /// <summary>
        /// The base constructor receives MotorBD first, so the inherited Motor property is already
        /// set when the two data-access fields are built from it.
        /// </summary>
        public PrestacionPensionadoPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _prestacionPensionadoBD = new PrestacionPensionadoBD(Motor);
            _prestacionOTBD = new PrestacionOTBD(Motor);
        }

        #endregion Constructor

        #region Metodo

        /// <summary>
        /// Passes straight through to the pensioner data layer; no permission check is made here.
        /// </summary>
        public EmpleadoPrestacionPensionado SeleccionarEmpleado(decimal codEmpleado)
        {
            return _prestacionPensionadoBD.SeleccionarEmpleado(codEmpleado);
        }

        /// <summary>
        /// Fills filtro.Prestaciones in place. When an external user with a linked employee record
        /// is given, its access-reason code is passed to the query; otherwise null is passed.
        /// </summary>
        public void CargarFiltro(PrestacionPensionadoFiltroViewModel filtro, UsuarioExterno_M usuarioExterno = null)
        {
            decimal? codMotivoAcceso = null;

            if (usuarioExterno?.UsuarioExternoEmpleado != null)
                codMotivoAcceso = usuarioExterno.UsuarioExternoEmpleado.CODMOTIVOACCESO;

            // CodigoEnlace holds two hyphen-separated numbers, type first: "12-345" gives
            // CodTipoPrestacion 12 and NumVinculacion 345. A null code leaves both null. A code
            // with one part throws when [1] is read, and a non-numeric part makes decimal.Parse
            // throw FormatException.
            var enlaceRaw = filtro.CodigoEnlace?.Split('-').Select(decimal.Parse).ToList();
            filtro.CodTipoPrestacion = enlaceRaw?[0];
            filtro.NumVinculacion = enlaceRaw?[1];

            // The query result goes through ConfigurarPrestaciones, so each row's OP value is
            // encrypted before it reaches the caller.
            filtro.Prestaciones = ConfigurarPrestaciones(_prestacionPensionadoBD.SeleccionarPrestacionPensionado(
                filtro.CodEmpleado, filtro.CodTipoPrestacionPadre, filtro.CodTipoPrestacion, filtro.CodTipoTramite,
                filtro.NumVinculacion, filtro.NumeroDocumento, codMotivoAcceso));
        }

        /// <summary>
        /// Returns a new empty list for null or empty input, so callers can bind the result without
        /// a null check. Otherwise it rewrites OP on each item of the same list: non-blank values
        /// are replaced by the output of Motor.Seguridad.Encriptar, and blank or null ones by an
        /// empty string.
        /// </summary>
        private List<PrestacionPensionadoItem_M> ConfigurarPrestaciones(List<PrestacionPensionadoItem_M> prestaciones)
        {
            if (prestaciones == null || !prestaciones.Any())
                return new List<PrestacionPensionadoItem_M>();

            prestaciones.ForEach(x => x.OP = !string.IsNullOrWhiteSpace(x.OP) ? Motor.Seguridad.Encriptar(x.OP) : "");

            return prestaciones;
        }

        public IEnumerable<TipoPrestacionReconocidaItem> CargarListaPrestacionReconocida(List<decimal> filtroTipoPrestacion, decimal codEmpleado)
        {
            return _prestacionPensionadoBD.SeleccionarListaTipoPrestacionReconocida(filtroTipoPrestacion, codEmpleado);
        }

        /// <summary>
        /// Creates a new request and returns its CODPRESTACION. The link code is parsed first
        /// because validation and insertion read CodTipoPrestacion and NumVinculacion from the view
        /// model. Validation runs before the workflow steps are read. Unlike CargarFiltro, a null
        /// CodigoEnlace throws here.
        /// </summary>
        public decimal CrearProcesoPrestacion(CrearPrestacionPensionadoViewModel crearViewModel, UsuarioExterno_M usuarioExterno)
        {
            var enlaceRaw = crearViewModel.CodigoEnlace.Split('-').Select(decimal.Parse).ToList();
            crearViewModel.CodTipoPrestacion = enlaceRaw[0];
            crearViewModel.NumVinculacion = enlaceRaw[1];

            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno);

            var procesoPasos = SeleccionarProcesoPasos();

            // The workflow starts at the step with the lowest ORDEN. SeleccionarProcesoPasos
            // already throws on an empty list, so there are always candidate steps at this point.
            var inicioProcesoPrestacion = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault();
            if (inicioProcesoPrestacion == null)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            var codProcesoPasoInicial = inicioProcesoPrestacion.CODPROCESOPASO;

            decimal codSolicitante;
            decimal codTipoSolicitante;
            decimal codPrestacion;

            // The requester identity depends on the caller. An external user gives tipo 2 when its
            // CODTIPOUSUARIOEXTERNO is 1 and tipo 4 otherwise, which includes a missing employee
            // link because the null-conditional comparison is then false; its document number
            // becomes the requester code. The internal path uses tipo 1 and the employee code
            // itself. The loaders later flag a request as external when the requester code differs
            // from the employee code.
            if (usuarioExterno != null)
            {
                codTipoSolicitante = usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1 ? 2 : 4;

                var usuarioInternoExterno = usuarioExterno.UsuarioExterno;
                // A document number that is not numeric becomes zero instead of failing, so the
                // requester code can be 0 for such users.
                codSolicitante = usuarioInternoExterno.NUMERODOCUMENTO.EsNumero()
                    ? Convert.ToDecimal(usuarioInternoExterno.NUMERODOCUMENTO)
                    : decimal.Zero;

                // Joins the four name parts and collapses the double space left by an empty part:
                // "A", "", "B", "C" first gives "A  B C", and the Replace turns it into "A B C".
                crearViewModel.Solicitante = (usuarioInternoExterno.NOMBRE1 + " " + usuarioInternoExterno.NOMBRE2 + " " + usuarioInternoExterno.APELLIDO1 + " " + usuarioInternoExterno.APELLIDO2)
                    .Trim().Replace("  ", " ");
                crearViewModel.Email = usuarioInternoExterno.EMAIL;
            }
            else
            {
                codTipoSolicitante = 1; //Empleado
                codSolicitante = crearViewModel.CodEmpleado;

                // Internal requests take the display name from Empleado_VIPP for the employee.
                // This branch does not set Email, so the value the view model already carries is
                // passed on.
                crearViewModel.Solicitante = Motor.LeerEscalar($@"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado}", "ND").ToString();
            }

            // The entity comes from the current entity record. RadicadoPorOficio is passed as the
            // optional last argument and stored on the base prestación row.
            codPrestacion = CrearPrestacionOTPensionado(ObtenerEntidadActual(), crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoPrestacionPadre, crearViewModel.CodTipoTramite, crearViewModel.CodEmpleado, crearViewModel.NumVinculacion, codProcesoPasoInicial, codSolicitante, crearViewModel.Solicitante, codTipoSolicitante, crearViewModel.Email, crearViewModel.RadicadoPorOficio);

            return codPrestacion;
        }

        /// <summary>
        /// Builds the four records the generic insert needs: the base prestación, the personal info
        /// row, the pensioner OT detail and the first process step. CrearPrestacionOTGenerico then
        /// writes them and returns the new code. All lookups run before the insert, so a pensioner
        /// without CODPENSION throws before any insert is attempted.
        /// </summary>
        private decimal CrearPrestacionOTPensionado(decimal codEntidad, decimal codTipoPrestacion, decimal codTipoPrestacionPadre,
            decimal codTipoTramite, decimal codEmpleado, decimal numVinculacion, decimal codProcesoPasoInicial,
            decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string emailsolicitante, string solicitudInicia = null)
        {
            var prestacion = new Prestacion_MPE
            {
                CODEMPLEADO = codEmpleado,
                CODENTIDAD = codEntidad,
                FECHACREACION = DateTime.Today,
                RADICADOPOROFICIO = solicitudInicia
            };

            // Both the new prestación and its first step start in state 1.
            // TransaccionSiguientePaso later replaces the prestación state with the one from the
            // transition table.
            const decimal codEstadoPrestacion = 1;
            const decimal codEstadoPaso = 1;

            // The returned short code (such as PEN, INV or FAL) decides below which type-specific
            // fields are copied.
            var tipoPrestacion = _prestacionPensionadoBD.TipoPresXCodTipoPrestacion(codTipoPrestacion);

            var empleado = ObtenerDatosEmpleado(codEmpleado);
            var vinculacion = ObtenerDatosVinculacion(numVinculacion);
            var pensionado = ObtenerDatosPensionado(numVinculacion);
            var vinculacionDetalle = ObtenerDatosVinculacionDetalle(numVinculacion);
            // These lookups all key on the vinculación number. The health discount value and
            // percentage are stored on the request, and the loaders read them from there instead
            // of recomputing them.
            var fechaDictamen = ObtenerFechaDictamen(numVinculacion);
            var valorDevolucionDescuento = ObtenerValorDescuentoSaludPensionado(numVinculacion);
            var porcentajeActualDescuento = ObtenerPorcentajeSaludPensionado(numVinculacion);

            // A pensioner row without CODPENSION is treated as a vinculación that has not loaded;
            // each loader below repeats the same guard.
            if (pensionado.CODPENSION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");
            var pension = _prestacionPensionadoBD.SeleccionarPrestacion((decimal)pensionado.CODPENSION);

            // The number of recognized monthly payments depends on the pension status date, the
            // basic amount from the vinculación detail and its salary scheme; see
            // ObtenerMesadasReconocidas.
            var mesadasReconocidas = ObtenerMesadasReconocidas(pension.FECHASTATUS, vinculacionDetalle.BASICO, vinculacionDetalle.CODESQUEMA);

            // Copies employee, vinculación and vinculación-detail fields into the info row stored
            // with the request. The loaders later read the vinculación number back from this row
            // through SeleccionarPrestacionInfo.
            var info = new PrestacionInfo_MPE
            {
                CODEMPLEADO = codEmpleado,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                NUMVINCULACION = vinculacion.NUMVINCULACION,
                VINCULACIONDET = vinculacionDetalle.VINCULACIONDET,
                CODVINCULACIONTIPO = vinculacionDetalle.CODVINCULACIONTIPO,
                CODCARGOEMPRESA = vinculacionDetalle.CODCARGOEMPRESA,
                CODDEPENDENCIA = vinculacionDetalle.CODDEPENDENCIA,

                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                CODCIUDADUBICACIONLABORAL = vinculacionDetalle.CODCIUDADUBICACIONLABORAL,

                FECHADECESO = vinculacion.FECHAFALLECIMIENTO,
                FECHAPOSESION = vinculacion.POSESIONFECHA,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,

                DIRECCION = empleado.DIRECCION,
                TELEFONO = empleado.TELEFONO,
                EMAIL = empleado.EMAIL
            };

            // The pensioner OT detail starts in state 1, with today as both request date and state
            // date. VALORMESADA takes the detail's BASICO, the same amount the mesada count was
            // derived from.
            var prestacionOT = new PrestacionOTPensionado_MPE
            {
                CODTIPOPRESTACIONENLACE = codTipoPrestacionPadre,
                CODTIPOPRESTACION = codTipoPrestacion,
                CODTIPOTRAMITE = codTipoTramite,
                FECHASOLICITUD = DateTime.Today,
                CODESTADOPRESTACION = codEstadoPrestacion,
                FECHAESTADO = DateTime.Today,
                CODSOLICITANTE = codSolicitante,
                SOLICITANTE = solicitante,
                CODTIPOSOLICITANTE = codTipoSolicitante,
                EMAILSOLICITANTE = emailsolicitante,
                VALORDEVOLUCIONDESCUENTO = valorDevolucionDescuento,
                PORCENTAJEACTUAL = porcentajeActualDescuento,

                //Pensionado
                VALORMESADA = vinculacionDetalle.BASICO,
                NUMEROMESADASRECONOCIDAS = mesadasReconocidas,
            };

            prestacionOT.FECHAESTRUCTURACION = pensionado.FECHAESTRUCTURACION;

            prestacionOT.NUMVINCULACION = numVinculacion;

            // Only INV and FAL get type-specific fields. Invalidity keeps the loss-of-capacity
            // percentage and the dictamen date. A death case keeps the death date and uses the
            // pensioner's RETIROFECHA as the end of the post-mortem pension. Any other code leaves
            // these fields unset.
            switch (tipoPrestacion)
            {
                case "INV":
                    prestacionOT.PERDIDACAPACIDADLABORAL = pensionado.PORCENTAJEINVALIDEZ;
                    prestacionOT.FECHADICTAMEN = fechaDictamen;
                    break;

                case "FAL":
                    prestacionOT.FECHAFALLECIMIENTO = vinculacion.FECHAFALLECIMIENTO;
                    prestacionOT.FECHAFINPENSIONPOSTMORTEM = pensionado.RETIROFECHA;
                    break;
            }

            var procesoPrestacion = new ProcesoPrestacionOT_MPE
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = codEstadoPaso,
                CODESTADOPRESTACION = codEstadoPrestacion
            };

            var codPrestacion = _prestacionOTBD.CrearPrestacionOTGenerico(prestacion, info, prestacionOT, procesoPrestacion);

            return codPrestacion;
        }

        /// <summary>
        /// Returns 13 or 14. A null status date, or one on or after the later cutoff, gives 13; a
        /// date on or before the earlier cutoff gives 14. In between, it is 14 only when the basic
        /// amount is at most three times the scheme's SALMI value for today. With SALMI 1,000,000,
        /// a basic of 2,900,000 is under 3,000,000 and gives 14, while 3,100,000 gives 13.
        /// </summary>
        private decimal ObtenerMesadasReconocidas(DateTime? fechaStatus, decimal basico, decimal codEsquema)
        {
            var salarioMinimo = _prestacionOTBD.ObtenerValorVariableEsquema("SALMI", DateTime.Today, codEsquema);

            if (fechaStatus == null || fechaStatus >= new DateTime(2011, 07, 31))
                return 13;

            if (fechaStatus <= new DateTime(2005, 07, 24))
                return 14;

            if (basico <= (salarioMinimo * 3))
                return 14;

            return 13;
        }

        private decimal? ObtenerPorcentajeSaludPensionado(decimal numVinculacion)
        {
            return _prestacionOTBD.ObtenerPorcentajeSaludPensionado(numVinculacion);
        }

        private decimal? ObtenerValorDescuentoSaludPensionado(decimal numVinculacion)
        {
            return _prestacionOTBD.ObtenerValorDescuentoSaludPensionado(numVinculacion);
        }

        /// <summary>
        /// The document type used to find the dictamen date comes from TDOC_OBTFEDIC, with "14" as
        /// the default. A non-numeric setting makes decimal.Parse throw and stops request creation.
        /// </summary>
        private DateTime? ObtenerFechaDictamen(decimal numVinculacion)
        {
            using (var pensionadoProceso = new PensionadoPrc(Motor))
            {
                var codTipoDocumento = decimal.Parse(Motor.LeerConfiguracion2("TDOC_OBTFEDIC", "14"));
                return pensionadoProceso.ObtenerFechaDictamenPorDocumento(numVinculacion, codTipoDocumento);
            }
        }

        private Pensionado_MPP ObtenerDatosPensionado(decimal numVinculacion)
        {
            return _prestacionPensionadoBD.SeleccionarDatosPensionado(numVinculacion);
        }

        private Vinculacion_MPP ObtenerDatosVinculacion(decimal numVinculacion)
        {
            return _prestacionPensionadoBD.SeleccionarDatosVinculacion(numVinculacion);
        }

        private VinculacionDet_MPP ObtenerDatosVinculacionDetalle(decimal numVinculacion)
        {
            return _prestacionPensionadoBD.SeleccionarDatosVinculacionDetalle(numVinculacion);
        }

        /// <summary>
        /// Throws when no workflow steps are configured, so callers never receive a null or empty
        /// list.
        /// </summary>
        private List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            var procesoPasos = _prestacionPensionadoBD.SeleccionarProcesoPasos();

            if (procesoPasos == null || procesoPasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            return procesoPasos;
        }

        /// <summary>
        /// Creation stays disabled unless HABPREPENSOL is "S"; the default "N" keeps it off
        /// wherever the setting is missing. A duplicate is detected only by employee, parent type,
        /// type and tramite type, so the vinculación number does not tell two open requests apart.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearPrestacionPensionadoViewModel crearViewModel, UsuarioExterno_M usuarioExterno)
        {
            if (Motor.LeerConfiguracion2("HABPREPENSOL", "N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            var existeSolicitudVin = _prestacionPensionadoBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado, crearViewModel.CodTipoPrestacionPadre,
                crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite);
            if (existeSolicitudVin)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo");
        }

        /// <summary>
        /// Opens an EmpleadoPrc for this one read and disposes it afterwards.
        /// </summary>
        private FendaNo.Modelo.Particular.FM.Empleado_MPP ObtenerDatosEmpleado(decimal codEmpleado)
        {
            using (var empleadoPrc = new EmpleadoPrc(Motor))
            {
                return empleadoPrc.SeleccionarModelo(codEmpleado);
            }
        }

        /// <summary>
        /// Completes a view model whose CodPrestacion, CodTipoRepresentante and NumVinculacion are
        /// already set. It fills in employee data, the representative, and the certification and
        /// authorization texts. Here DatosEmpleado keeps the pension record's discount and mesada
        /// figures, while the other two loaders overwrite them with the values stored on the
        /// request.
        /// </summary>
        public void CargarSolicitud(SolicitudPrestacionPensionadoViewModel solicitud)
        {
            var prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(solicitud.CodPrestacion);
            var pensionado = _prestacionPensionadoBD.SeleccionarDatosPensionado(prestacionInfo.NUMVINCULACION.Value);
            var vinculacion = _prestacionPensionadoBD.SeleccionarDatosVinculacionDetalle(prestacionInfo.NUMVINCULACION.Value);

            if (pensionado.CODPENSION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");
            var pension = _prestacionPensionadoBD.SeleccionarPrestacion((decimal)pensionado.CODPENSION);

            solicitud.DatosEmpleado = SeleccionarEmpleadoOT(solicitud.CodPrestacion, pension, vinculacion);

            // "1" marks the representative already on the view model as an attorney, so
            // DatosRepresentanteLegal must be non-null in that case. "2" replaces it with the
            // stored legal representative. Any other value leaves it untouched.
            switch (solicitud.CodTipoRepresentante)
            {
                case "1":
                    solicitud.DatosRepresentanteLegal.EsApoderado = true;
                    break;

                case "2":
                    solicitud.DatosRepresentanteLegal = CargarDatosRepresentanteLegal(solicitud.NumVinculacion, solicitud.CodPrestacion);
                    break;
            }

            // Both texts come from the message codes SOOTPRCER and SOOTPRAUT; a missing message
            // leaves the text null instead of failing.
            using (var mensajePrc = new PEListaPrc(Motor))
            {
                solicitud.CertificaTexto = mensajePrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRCER").FirstOrDefault()?.MENSAJE;
                solicitud.AutorizaTexto = mensajePrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRAUT").FirstOrDefault()?.MENSAJE;
            }
        }

        /// <summary>
        /// Loads a request for display by its process-step code. It checks the read permission,
        /// resolves the process row to its prestación, and refuses access when a numeric user does
        /// not own the request.
        /// </summary>
        public SolicitudPrestacionPensionadoViewModel CargarSolicitud(decimal codProceso, UsuarioExterno_M usuarioExterno)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPensionado", "S");
            var viewModel = new SolicitudPrestacionPensionadoViewModel
            {
                CodProcesoPrestacion = codProceso
            };
            var proceso = SeleccionarProcesoPrestacion(codProceso);
            var prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(proceso.CODPRESTACION);

            var prestacionOTPen = _prestacionPensionadoBD.SeleccionarPrestacionOTPensionado(prestacionOT.CODPRESTACION);
            var prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(proceso.CODPRESTACION);
            if (prestacionInfo.NUMVINCULACION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");

            // Only numeric certificate users are tied to one employee. An external user is
            // compared through its linked employee code, and any other user through its user name
            // read as a number. Non-numeric users skip the ownership check.
            if (Motor.Certificado.Usuario.EsNumero())
            {
                var codEmpleado = usuarioExterno != null ? usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO : Convert.ToDecimal(Motor.Certificado.Usuario);
                if (prestacionOT.CODEMPLEADO != codEmpleado)
                    throw new ApplicationException("Usuario no Autorizado.");
            }


            var tipoPrestacionOT = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION);
            var tipoPrestacion = _prestacionPensionadoBD.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

            var tipoOtXTipoTramite = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(prestacionOT.CODTIPOPRESTACION, prestacionOT.CODTIPOTRAMITE);

            var pensionado = _prestacionPensionadoBD.SeleccionarDatosPensionado(prestacionInfo.NUMVINCULACION.Value);
            var vinculacion = _prestacionPensionadoBD.SeleccionarDatosVinculacionDetalle(prestacionInfo.NUMVINCULACION.Value);

            if (pensionado.CODPENSION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");
            var pension = _prestacionPensionadoBD.SeleccionarPrestacion((decimal)pensionado.CODPENSION);

            // Pension-level figures are loaded first and then overwritten with the values stored
            // on the request. The screen therefore shows the discount and mesada data as captured
            // at creation or at the last save.
            viewModel.DatosEmpleado = SeleccionarEmpleadoOT(proceso.CODPRESTACION, pension, vinculacion);

            viewModel.InformacionBancaria = SeleccionarCuentaBancaria(prestacionInfo.NUMVINCULACION.Value);

            viewModel.DatosEmpleado.ValorDescuentoSalud = prestacionOTPen.VALORDEVOLUCIONDESCUENTO;
            viewModel.DatosEmpleado.ValorDescuentoSaludPorcentaje = prestacionOTPen.PORCENTAJEACTUAL;
            viewModel.DatosEmpleado.ValorUltimaMesada = prestacionOTPen.VALORMESADA;
            viewModel.DatosEmpleado.NumeroMesadasReconocidas = prestacionOTPen.NUMEROMESADASRECONOCIDAS;

            viewModel.CodPrestacion = proceso.CODPRESTACION;
            viewModel.NumVinculacion = vinculacion.NUMVINCULACION;
            viewModel.CodEstadoPrestacion = prestacionOT.CODESTADOPRESTACION;
            viewModel.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            viewModel.CodTipoPrestacion = tipoPrestacionOT.CODTIPOPRESTACION;
            viewModel.CodTipoPrestacionPadre = tipoPrestacionOT.CODTIPOPRESTACIONPADRE;
            viewModel.TipoPensionCorrespondiente = CargarTipoPensionCorrespondiente(tipoPrestacion);
            // FechaDictamen and PerdidaCapacidadLaboral are reassigned further down from the
            // request detail, so those later values are the ones returned.
            viewModel.FechaDictamen = pensionado.FECHADICTAMEN;
            viewModel.TipoTramite = prestacionOT.TIPOTRAMITE;
            viewModel.PerdidaCapacidadLaboral = pensionado.PORCENTAJEINVALIDEZ;
            viewModel.EsUsuarioExterno = prestacionOT.CODSOLICITANTE != prestacionOT.CODEMPLEADO;
            viewModel.FechaDictamen = prestacionOTPen.FECHADICTAMEN;
            viewModel.FechaFallecimiento = prestacionOTPen.FECHAFALLECIMIENTO;
            viewModel.FechaEjecutoria = prestacionOTPen.FECHAEJECUTORIA;
            viewModel.NumeroResolucionObjeto = prestacionOTPen.NUMERORESOLUCIONOBJETO;
            viewModel.FechaResolucionObjeto = prestacionOTPen.FECHARESOLUCIONOBJETO;
            viewModel.FechaFinPension = prestacionOTPen.FECHAFINPENSIONPOSTMORTEM;
            viewModel.FechaEstructuracion = prestacionOTPen.FECHAESTRUCTURACION;
            viewModel.PerdidaCapacidadLaboral = prestacionOTPen.PERDIDACAPACIDADLABORAL;
            viewModel.ValorMesada = prestacionOTPen.VALORMESADA;
            viewModel.CodTipoFallo = prestacionOTPen.CODTIPOFALLO;
            viewModel.Juzgado = prestacionOTPen.JUZGADO;
            viewModel.NumeroProceso = prestacionOTPen.NUMEROPROCESO;
            viewModel.CodInstancia = prestacionOTPen.CODINSTANCIA;
            viewModel.ValorDevolucionDescuento = prestacionOTPen.VALORDEVOLUCIONDESCUENTO;
            // The names shift between layers: the screen's previous percentage is the stored
            // PORCENTAJEACTUAL, and its current percentage is the stored PORCENTAJEORDENADO.
            // CargarDatosActualizarModelo maps them back the same way, so both places must change
            // together.
            viewModel.PorcentajeAnteriorDescuento = prestacionOTPen.PORCENTAJEACTUAL;
            viewModel.PorcentajeActualDescuento = prestacionOTPen.PORCENTAJEORDENADO;
            viewModel.FechaPrescripcionOrdenada = prestacionOTPen.FECHAPRESCRIPCIONORDENADA;
            viewModel.Observaciones = prestacionOTPen.OBSERVACIONES;
            viewModel.ObservacionRpta = prestacionOTPen.OBSERVACIONRPTA;

            using (var mensajePrc = new PEListaPrc(Motor))
            {
                viewModel.CertificaTexto = mensajePrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRCER").FirstOrDefault()?.MENSAJE;
                viewModel.AutorizaTexto = mensajePrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRAUT").FirstOrDefault()?.MENSAJE;
            }

            // The representative type is derived from the stored record: "1" for an attorney and
            // "2" otherwise, the same codes CargarSolicitud(solicitud) switches on. With no stored
            // representative, the type keeps the view model's default.
            viewModel.DatosRepresentanteLegal = _prestacionOTBD.SeleccionarDatosRepresentante(proceso.CODPRESTACION);
            if (viewModel.DatosRepresentanteLegal != null)
            {
                viewModel.CodTipoRepresentante = viewModel.DatosRepresentanteLegal.EsApoderado ? "1" : "2";
            }

            return viewModel;
        }

        private InformacionBancariaOT SeleccionarCuentaBancaria(decimal numVinculacion)
        {
            return _prestacionPensionadoBD.SeleccionarCuentaBancaria(numVinculacion);
        }

        /// <summary>
        /// Loads a request for the liquidation screen. Besides its own permission, it requires the
        /// prestación state to be in the PROT_ESTADOS_LIQ list. The default "7" is the state
        /// ObtenerProcesoAccion assigns when step 3 advances to step 4.
        /// </summary>
        public LiquidacionPrestacionPensionadoViewModel CargarLiquidacion(decimal codProceso)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPensionadoLiq", "S");
            var viewModel = new LiquidacionPrestacionPensionadoViewModel
            {
                CodProcesoPrestacion = codProceso
            };
            var proceso = SeleccionarProcesoPrestacion(codProceso);
            var prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(proceso.CODPRESTACION);
            // The setting is a comma-separated list of decimals, such as "7,9"; a blank or
            // non-numeric entry makes decimal.Parse throw.
            var codEstadoPrestacionLiq = Motor.LeerConfiguracion2("PROT_ESTADOS_LIQ", "7")
                .Split(',').Select(decimal.Parse).ToList();
            if (!codEstadoPrestacionLiq.Contains(prestacionOT.CODESTADOPRESTACION))
                throw new ApplicationException("La prestación no está en liquidación");

            var prestacionOTPen = _prestacionPensionadoBD.SeleccionarPrestacionOTPensionado(prestacionOT.CODPRESTACION);
            var prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(proceso.CODPRESTACION);
            if (prestacionInfo.NUMVINCULACION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");

            var tipoPrestacionOT = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacionOT.CODTIPOPRESTACION);
            var tipoPrestacion = _prestacionPensionadoBD.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

            var pensionado = _prestacionPensionadoBD.SeleccionarDatosPensionado(prestacionInfo.NUMVINCULACION.Value);
            var vinculacion = _prestacionPensionadoBD.SeleccionarDatosVinculacionDetalle(prestacionInfo.NUMVINCULACION.Value);

            if (pensionado.CODPENSION == null)
                throw new ApplicationException("No se ha cargado la vinculación, por favor intente nuevamente");
            var pension = _prestacionPensionadoBD.SeleccionarPrestacion((decimal)pensionado.CODPENSION);

            viewModel.DatosEmpleado = SeleccionarEmpleadoOT(proceso.CODPRESTACION, pension, vinculacion);

            viewModel.DatosEmpleado.ValorDescuentoSalud = prestacionOTPen.VALORDEVOLUCIONDESCUENTO;
            viewModel.DatosEmpleado.ValorDescuentoSaludPorcentaje = prestacionOTPen.PORCENTAJEACTUAL;
            viewModel.DatosEmpleado.ValorUltimaMesada = prestacionOTPen.VALORMESADA;
            viewModel.DatosEmpleado.NumeroMesadasReconocidas = prestacionOTPen.NUMEROMESADASRECONOCIDAS;

            viewModel.CodPrestacion = proceso.CODPRESTACION;
            viewModel.NumVinculacion = vinculacion.NUMVINCULACION;
            viewModel.CodEstadoPrestacion = prestacionOT.CODESTADOPRESTACION;
            viewModel.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            viewModel.CodTipoPrestacion = tipoPrestacionOT.CODTIPOPRESTACION;
            viewModel.CodTipoPrestacionPadre = tipoPrestacionOT.CODTIPOPRESTACIONPADRE;
            viewModel.TipoPensionCorrespondiente = CargarTipoPensionCorrespondiente(tipoPrestacion);
            viewModel.FechaDictamen = pensionado.FECHADICTAMEN;
            viewModel.TipoTramite = prestacionOT.TIPOTRAMITE;
            viewModel.PerdidaCapacidadLaboral = pensionado.PORCENTAJEINVALIDEZ;
            viewModel.EsUsuarioExterno = prestacionOT.CODSOLICITANTE != prestacionOT.CODEMPLEADO;
            viewModel.FechaSolicitud = prestacionOTPen.FECHASOLICITUD;
            viewModel.FechaDictamen = prestacionOTPen.FECHADICTAMEN;
            viewModel.FechaFallecimiento = prestacionOTPen.FECHAFALLECIMIENTO;
            viewModel.FechaEjecutoria = prestacionOTPen.FECHAEJECUTORIA;
            viewModel.FechaResolucionObjeto = prestacionOTPen.FECHARESOLUCIONOBJETO;
            viewModel.FechaFinPension = prestacionOTPen.FECHAFINPENSIONPOSTMORTEM;
            viewModel.FechaEstructuracion = prestacionOTPen.FECHAESTRUCTURACION;
            viewModel.PerdidaCapacidadLaboral = prestacionOTPen.PERDIDACAPACIDADLABORAL;
            viewModel.ValorMesada = prestacionOTPen.VALORMESADA;
            viewModel.NuevoPorcentajeDescuento = prestacionOTPen.PORCENTAJESUCESIVO;
            viewModel.CodTipoFallo = prestacionOTPen.CODTIPOFALLO;
            viewModel.Juzgado = prestacionOTPen.JUZGADO;
            viewModel.NumeroProceso = prestacionOTPen.NUMEROPROCESO;
            viewModel.CodInstancia = prestacionOTPen.CODINSTANCIA;
            viewModel.ValorDevolucionDescuento = prestacionOTPen.VALORDEVOLUCIONDESCUENTO;
            viewModel.PorcentajeAnteriorDescuento = prestacionOTPen.PORCENTAJEACTUAL;
            viewModel.PorcentajeActualDescuento = prestacionOTPen.PORCENTAJEORDENADO;
            viewModel.FechaPrescripcionOrdenada = prestacionOTPen.FECHAPRESCRIPCIONORDENADA;
            viewModel.EsIndexacion = prestacionOTPen.ESINDEXACION == "S";
            viewModel.ReconoceMesadaSucesiva = prestacionOTPen.RECONOCEMESADASUCESIVA == "S";
            viewModel.ValorCostas = prestacionOTPen.VALORCOSTA;
            viewModel.FechaPagoLimIntereses = prestacionOTPen.FECHAPAGOLIMINTERES;
            viewModel.CondicionPorcentajeDevolucion = prestacionOTPen.CONDICIONPORCENTAJEDEVOLUCION;

            viewModel.Observaciones = prestacionOTPen.OBSERVACIONES;

            viewModel.DatosRepresentanteLegal = _prestacionOTBD.SeleccionarDatosRepresentante(proceso.CODPRESTACION);
            viewModel.TipoCondicionPorcentajeDevolucion = prestacionOTPen.CODTIPOCONDICIONDEVOLUCION;
            if (viewModel.DatosRepresentanteLegal != null)
            {
                viewModel.CodTipoRepresentante = viewModel.DatosRepresentanteLegal.EsApoderado ? "1" : "2";
            }

            // The liquidation detail is always loaded. The capital rows need the vinculación
            // stored on the request and stay unset when it is missing.
            viewModel.ListaLiquidacion = CargarListaLiquidacion(proceso.CODPRESTACION);

            if (prestacionOTPen.NUMVINCULACION != null)
                viewModel.ListaFalloCapital = _prestacionPensionadoBD.SeleccionarFalloCapital(proceso.CODPRESTACION, prestacionOTPen.NUMVINCULACION.Value);
            return viewModel;
        }

        private List<PrestacionLiquidacionDet_M> CargarListaLiquidacion(decimal codPrestacion)
        {
            return _prestacionPensionadoBD.SeleccionarLiquidacionDet(codPrestacion);
        }

        /// <summary>
        /// esHumanoEL selects the pensioner-side save, which ignores accion and always advances as
        /// Documento; otherwise the payroll-side save interprets accion. Both paths first need
        /// update permission on PrestacionPensionado, and the payroll side also checks
        /// OtrosTramitesAprobar.
        /// </summary>
        public void GuardarSolicitud(SolicitudPrestacionPensionadoViewModel solicitud, bool esHumanoEL = false,
            EnumAccionPrestacionPensionado accion = EnumAccionPrestacionPensionado.Guardado)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionPensionado", "U");
            if (esHumanoEL)
                GuardarSolicitudPensionado(solicitud);
            else
                GuardarSolicitudNomina(solicitud, accion);
        }

        /// <summary>
        /// Saves the liquidation form, then acts on accion. The form is written before the switch
        /// because the capital calculation reads the prescription and payment dates back from the
        /// database, not from the view model. CalcularCapital and Liquidar compute and return
        /// without moving the workflow. Devolver steps back, Guardado and Rechazar advance as
        /// Documento, and any other action, including Borrador, throws.
        /// </summary>
        public void GuardarLiquidacion(LiquidacionPrestacionPensionadoViewModel solicitud, EnumAccionPrestacionPensionado accion = EnumAccionPrestacionPensionado.Guardado)
        {
            PrestacionPrc.ValidarPermiso(Motor, "OtrosTramitesAprobar", "U");

            var estadoPaso = EnumEstadoPaso.Documento;

            // Set only by the two calculation actions; when true, the method returns before
            // TransaccionSiguientePaso, so the step does not change.
            var actualizarEstadoPrestacion = false;
            var prestacion = new PrestacionOTPensionado_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion
            };

            ActualizarDatosPrestacion(solicitud);

            switch (accion)
            {
                case EnumAccionPrestacionPensionado.Devolver:
                    estadoPaso = EnumEstadoPaso.RegresarAnterior;
                    break;
                case EnumAccionPrestacionPensionado.Rechazar:
                    break;
                case EnumAccionPrestacionPensionado.Guardado:
                    estadoPaso = EnumEstadoPaso.Documento;
                    break;
                case EnumAccionPrestacionPensionado.CalcularCapital:
                    CargarCapitalLiquidacionPrestacionPensionado(solicitud.CodPrestacion);
                    actualizarEstadoPrestacion = true;
                    break;
                case EnumAccionPrestacionPensionado.Liquidar:
                    CalcularLiquidacionPrestacionPensionado(solicitud.CodPrestacion);
                    actualizarEstadoPrestacion = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accion), accion, null);
            }

            if (actualizarEstadoPrestacion)
                return;

            // Only CODPRESTACION is set on the model, and the transition fills in the state.
            // Filing data is not refreshed here because actualizarRadicado is passed as false.
            TransaccionSiguientePaso(prestacion, solicitud.CodProcesoPrestacion, estadoPaso, true, actualizarRadicado: false);
        }

        /// <summary>
        /// Builds and inserts the capital rows for a request. The stored prescription date is the
        /// start of the period and the interest payment limit is its end, and each must be present.
        /// Mesada14 tramites use one concept collection filtered to month 6, court-order tramites
        /// use the contribution refund rules, and any other tramite type throws. An empty result
        /// throws before anything is inserted.
        /// </summary>
        private void CargarCapitalLiquidacionPrestacionPensionado(decimal codPrestacion)
        {
            var prestacionOt = _prestacionPensionadoBD.SeleccionarPrestacionOTPensionado(codPrestacion);

            if (!prestacionOt.NUMVINCULACION.HasValue)
                throw new ApplicationException("No se ha cargado la vinculación");
            var numVinculacion = prestacionOt.NUMVINCULACION.GetValueOrDefault();

            if (!prestacionOt.FECHAPRESCRIPCIONORDENADA.HasValue)
                throw new ApplicationException("No se ha cargado la fecha de prescripción ordenada");
            var fechaIni = prestacionOt.FECHAPRESCRIPCIONORDENADA.GetValueOrDefault();

            if (!prestacionOt.FECHAPAGOLIMINTERES.HasValue)
                throw new ApplicationException("No se ha cargado la fecha de pago");
            var fechaFin = prestacionOt.FECHAPAGOLIMINTERES.GetValueOrDefault();

            List<PrestacionFalloCapital_MPE> listaLiquidacionCapital;

            // CODTIPOTRAMITE is cast through int, so a fractional code is truncated before it is
            // matched against the enum.
            switch ((EnumTipoTramiteOT)(int)prestacionOt.CODTIPOTRAMITE)
            {
                case EnumTipoTramiteOT.Mesada14:
                    listaLiquidacionCapital = ObtenerLiquidacionCapitalMesada14(numVinculacion, codPrestacion, fechaIni, fechaFin);
                    break;

                case EnumTipoTramiteOT.OrdenJudicial:
                    if (!prestacionOt.CONDICIONPORCENTAJEDEVOLUCION.HasValue)
                        throw new ApplicationException("No se ha cargado el porcentaje de devolución");
                    var porcentajeDevolucion = prestacionOt.CONDICIONPORCENTAJEDEVOLUCION.GetValueOrDefault();

                    if (!prestacionOt.CODTIPOCONDICIONDEVOLUCION.HasValue)
                        throw new ApplicationException("No se ha cargado la condición de porcentaje de devolución");
                    var condicionPorcentajeDevolucion = prestacionOt.CODTIPOCONDICIONDEVOLUCION.GetValueOrDefault();

                    listaLiquidacionCapital = ObtenerLiquidacionCapitalDevolucionAportes(numVinculacion, codPrestacion, porcentajeDevolucion, condicionPorcentajeDevolucion, fechaIni, fechaFin);
                    break;

                default:
                    throw new ApplicationException("Tipo de tramite no parametrizado para obtener capital");
            }

            if (listaLiquidacionCapital == null || listaLiquidacionCapital.Count == 0)
                throw new ApplicationException("No se encontró liquidaciones para el capital del trámite.");

            _prestacionOTBD.InsertarPrestacionFalloCapital(numVinculacion, codPrestacion, listaLiquidacionCapital);
        }

        /// <summary>
        /// Reads the ordinary and additional concept collections and the month filter (default
        /// "6,11") from configuration. It checks the collection the condition needs, fetches
        /// capital rows for it, and scales every row by the refund percentage. Under the sum
        /// condition, the ordinary rows come first, followed by the additional ones limited to the
        /// filter months.
        /// </summary>
        private List<PrestacionFalloCapital_MPE> ObtenerLiquidacionCapitalDevolucionAportes(decimal numVinculacion, decimal codPrestacion,
            decimal porcentajeDevolucion, decimal tipoCondicionPorcentajeDevolucion, DateTime fechaIni, DateTime fechaFin)
        {
            var coleccionOrd = Motor.LeerConfiguracion2("PREOT_PENCCAPDEVORD", "");
            var coleccionAdc = Motor.LeerConfiguracion2("PREOT_PENCCAPDEVAD", "");
            var mesesFiltro = Motor.LeerConfiguracion2("PREOT_PENCCAPMES", "6,11").Split(',').Select(int.Parse).ToArray();

            var tipo = (EnumTipoCondicionDevolucionAportes)(int)tipoCondicionPorcentajeDevolucion;
            ValidarConfiguraciones(tipo, coleccionOrd, coleccionAdc);
            var listaFalloCapital = new List<PrestacionFalloCapital_MPE>();
            switch (tipo)
            {
                case EnumTipoCondicionDevolucionAportes.Colocar35OrdinarioDeberaColocar40:
                    listaFalloCapital.AddRange(ObtenerLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccionOrd));
                    break;
                case EnumTipoCondicionDevolucionAportes.Colocar35AdicionalYalComoEstaColocando:
                    listaFalloCapital.AddRange(ObtenerLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccionAdc, mesesFiltro));
                    break;
                case EnumTipoCondicionDevolucionAportes.SumatoriaOrdinarioYAdicional:
                    listaFalloCapital.AddRange(ObtenerLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccionOrd));
                    listaFalloCapital.AddRange(ObtenerLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccionAdc, mesesFiltro));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tipoCondicionPorcentajeDevolucion), tipoCondicionPorcentajeDevolucion, "Tipo de condición de devolución no válido");
            }
            return AplicarPorcentajeDevolucion(listaFalloCapital, porcentajeDevolucion);
        }

        /// <summary>
        /// Each condition needs its own collection. The sum condition fails only when both
        /// collections are blank, so one configured collection is enough to pass. An unknown
        /// condition throws before any check.
        /// </summary>
        private void ValidarConfiguraciones(EnumTipoCondicionDevolucionAportes tipo, string colOrdinarias, string colAdicionales)
        {
            string missingConfig = null;

            switch (tipo)
            {
                case EnumTipoCondicionDevolucionAportes.Colocar35OrdinarioDeberaColocar40:
                    if (string.IsNullOrWhiteSpace(colOrdinarias))
                        missingConfig = "PREOT_PENCCAPDEVORD";
                    break;
                case EnumTipoCondicionDevolucionAportes.Colocar35AdicionalYalComoEstaColocando:
                    if (string.IsNullOrWhiteSpace(colAdicionales))
                        missingConfig = "PREOT_PENCCAPDEVAD";
                    break;
                case EnumTipoCondicionDevolucionAportes.SumatoriaOrdinarioYAdicional:
                    if (string.IsNullOrWhiteSpace(colOrdinarias) && string.IsNullOrWhiteSpace(colAdicionales))
                        missingConfig = "PREOT_PENCCAPDEVORD y PREOT_PENCCAPDEVAD";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tipo), tipo, null);
            }

            if (missingConfig != null)
            {
                throw new ApplicationException($"No se ha configurado la colección de conceptos para la liquidación de capital: {missingConfig}");
            }
        }

        /// <summary>
        /// A null month filter is passed on unchanged; both calls for the ordinary collection fetch
        /// it this way.
        /// </summary>
        private List<PrestacionFalloCapital_MPE> ObtenerLiquidacionCapital(decimal numVinculacion, decimal codPrestacion, DateTime fechaIni, DateTime fechaFin, string coleccion, int[] mesesFiltro = null)
        {
            return _prestacionOTBD.SeleccionarLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccion, mesesFiltro);
        }

        /// <summary>
        /// Returns new row objects and leaves the input untouched. VALOR is scaled by a
        /// whole-number percentage: 1,000,000 at 40 becomes 400,000. Only the five copied
        /// properties carry over to the new rows.
        /// </summary>
        private List<PrestacionFalloCapital_MPE> AplicarPorcentajeDevolucion(List<PrestacionFalloCapital_MPE> lista, decimal porcentajeDevolucion)
        {
            return lista.Select(x => new PrestacionFalloCapital_MPE()
            {
                CODPRESTACION = x.CODPRESTACION,
                NUMVINCULACION = x.NUMVINCULACION,
                FECHA = x.FECHA,
                VALOR = x.VALOR * porcentajeDevolucion / 100,
                CODCONCEPTO = x.CODCONCEPTO
            }).ToList();
        }

        /// <summary>
        /// Requires the PREOT_PENCCAPM14 collection, and the month filter is fixed to 6.
        /// </summary>
        private List<PrestacionFalloCapital_MPE> ObtenerLiquidacionCapitalMesada14(decimal numVinculacion, decimal codPrestacion, DateTime fechaIni, DateTime fechaFin)
        {
            var coleccion = Motor.LeerConfiguracion2("PREOT_PENCCAPM14", "");

            if (string.IsNullOrWhiteSpace(coleccion))
                throw new ApplicationException("No se ha configurado la colección de conceptos para la liquidación de capital con la configuracion: PREOT_PENCCAPM14");

            return ObtenerLiquidacionCapital(numVinculacion, codPrestacion, fechaIni, fechaFin, coleccion, new[] { 6 });
        }

        private void ActualizarDatosPrestacion(LiquidacionPrestacionPensionadoViewModel solicitud)
        {
            _prestacionPensionadoBD.ActualizarDatosPrestacion(solicitud);
        }

        /// <summary>
        /// Delegates the full calculation to LiquidacionPrestacionProcesoPrc, with both optional
        /// arguments null, and disposes the helper afterwards.
        /// </summary>
        private void CalcularLiquidacionPrestacionPensionado(decimal codPrestacion)
        {
            using (var liquidacionPrestacionProceso = new LiquidacionPrestacionProcesoPrc(Motor))
            {
                liquidacionPrestacionProceso.Calcular(codPrestacion, null, null);
            }
        }

        /// <summary>
        /// Pensioner-side save. It loads the stored request, picks the documents user and the
        /// representative, copies the editable fields onto the request and advances as Documento,
        /// passing the user and representative to the transaction. A missing parent type throws
        /// before any user lookup.
        /// </summary>
        private void GuardarSolicitudPensionado(SolicitudPrestacionPensionadoViewModel solicitud)
        {
            var prestacionOT = _prestacionOTBD.SeleccionarPrestacionPensionadoBase(solicitud.CodPrestacion);
            var tipoPrestacion = _prestacionPensionadoBD.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);
            if (solicitud.CodTipoPrestacionPadre == null)
                throw new ApplicationException("No se ha cargado la prestación correctamente, por favor intente nuevamente");
            // The parent type, not the type, is passed as codTipoPrestacion, so the role name
            // built in ObtenerUsuarioDocumentos contains the parent type.
            var usuarioDocumentos = ObtenerUsuarioDocumentos(solicitud.CodPrestacion, solicitud.CodTipoPrestacionPadre.Value);

            var representante = ObtenerRepresentante(solicitud.DatosRepresentanteLegal, solicitud.CodPrestacion);

            prestacionOT.NUMERORESOLUCIONOBJETO = solicitud.NumeroResolucionObjeto;
            prestacionOT.FECHARESOLUCIONOBJETO = solicitud.FechaResolucionObjeto;
            prestacionOT.FECHAEJECUTORIA = solicitud.FechaEjecutoria;
            prestacionOT.FECHAEJECUTORIA = solicitud.FechaEjecutoria;
            prestacionOT.OBSERVACIONES = solicitud.Observaciones;
            prestacionOT.FECHAESTRUCTURACION = solicitud.FechaEstructuracion;
            prestacionOT.PERDIDACAPACIDADLABORAL = solicitud.PerdidaCapacidadLaboral;
            prestacionOT.FECHAFALLECIMIENTO = solicitud.FechaFallecimiento;
            prestacionOT.CODTIPOFALLO = solicitud.CodTipoFallo;
            prestacionOT.JUZGADO = solicitud.Juzgado;
            prestacionOT.NUMEROPROCESO = solicitud.NumeroProceso;
            prestacionOT.CODINSTANCIA = solicitud.CodInstancia;

            TransaccionSiguientePaso(prestacionOT, solicitud.CodProcesoPrestacion, EnumEstadoPaso.Documento, true, usuarioDocumentos, representante);
        }

        /// <summary>
        /// Returns null, meaning there is no representative to save, when nothing was sent or the
        /// first name is blank. Otherwise it maps the form into the stored row, with EsApoderado
        /// written as "S" or "N".
        /// </summary>
        private PrestacionOTRepresenta_MPE ObtenerRepresentante(DatosRepresentanteLegal datosRepresentanteLegal, decimal codPrestacion)
        {
            if (datosRepresentanteLegal == null || string.IsNullOrWhiteSpace(datosRepresentanteLegal.Nombre1))
                return null;
            PrestacionOTRepresenta_MPE representante = new PrestacionOTRepresenta_MPE
            {
                CODPRESTACION = codPrestacion,
                NOMBRE1 = datosRepresentanteLegal.Nombre1,
                NOMBRE2 = datosRepresentanteLegal.Nombre2,
                APELLIDO1 = datosRepresentanteLegal.Apellido1,
                APELLIDO2 = datosRepresentanteLegal.Apellido2,
                CODTIPODOCUMENTO = datosRepresentanteLegal.CodTipoDocumento,
                NUMDOCUMENTO = datosRepresentanteLegal.NumeroDocumento,
                TELEFONO = datosRepresentanteLegal.Telefono,
                EMAIL = datosRepresentanteLegal.Email,
                CODPARENTESCO = datosRepresentanteLegal.CodParentesco,
                NUMTARJETAPROFESIONAL = datosRepresentanteLegal.TarjetaProfesional,
                ESAPODERADO = datosRepresentanteLegal.EsApoderado ? "S": "N"
            };

            return representante;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private void TransaccionSiguientePaso(PrestacionOTPensionado_MPE prestacion, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso,
            bool actualizarEstadoPrestacion, string usuarioSustanciacion = null, PrestacionOTRepresenta_MPE representante = null, bool actualizarRadicado = true)
        {
            // Moves a request one workflow step. The current process row gives the step, and
            // ObtenerProcesoAccion gives the next step and state. The state is written onto
            // prestacion, and a new step row is prepared with step state 1. When the most recent
            // process row already has that step and state, the method returns without calling the
            // data layer, so the form fields carried on prestacion are not written either.
            ProcesoPrestacionOT_MPE procesoSiguientePaso = null;

            var codEstadoPaso = (decimal)estadoPaso;

            var procesoPrestacion = ObtenerProcesoPrestacion(codProcesoPrestacion);
            var procesoAccion = ObtenerProcesoAccion(prestacion.CODPRESTACION, procesoPrestacion.CODPROCESOPASO, estadoPaso);

            if (procesoAccion != null)
            {
                prestacion.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;

                procesoSiguientePaso = new ProcesoPrestacionOT_MPE
                {
                    CODPRESTACION = prestacion.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.GetValueOrDefault(),
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION
                };

                var listaProceso = SeleccionarProcesoPrestacionLista(prestacion.CODPRESTACION);
                if (listaProceso == null || !listaProceso.Any())
                    throw new ApplicationException($"No se ha configurado el proceso de la prestación {prestacion.CODPRESTACION}");

                // The most recent row is the one with the highest CODPROCESOPRESTACION, which is
                // why the list is ordered before the last element is taken.
                var maxProceso = listaProceso.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                if (maxProceso != null)
                    if (maxProceso.CODPROCESOPASO == procesoSiguientePaso.CODPROCESOPASO &&
                        maxProceso.CODESTADOPRESTACION == procesoSiguientePaso.CODESTADOPRESTACION)
                        return;// Si el ultimo paso es igual al paso que se va a crear, no se debe crear, porque es un error del sistema
            }

            _prestacionOTBD.TransaccionSiguientePasoGenerico(prestacion, codProcesoPrestacion, codEstadoPaso, procesoSiguientePaso, actualizarEstadoPrestacion, false, actualizarRadicado, null, usuarioSustanciacion, null, representante);
        }

        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionLista(decimal prestacionCodprestacion)
        {
            using (var prestacionProceso = new PrestacionOTPrc(Motor))
            {
                return prestacionProceso.SeleccionarProcesoPrestacion(prestacionCodprestacion);
            }
        }

        /// <summary>
        /// Hard-coded transition table. Step 1 with Documento goes to step 3, state 3. Step 3 goes
        /// to step 4, state 7 on Documento, or back to step 1, state 5 on RegresarAnterior. Step 4
        /// goes to step 99, state 26 on Documento, or back to step 3, state 14 on RegresarAnterior.
        /// Every other combination of step and step state throws, so a request at step 1 cannot be
        /// sent back.
        /// </summary>
        private ProcesoAccionOT_M ObtenerProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPaso estadoPaso)
        {
            var prestacionOt = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            if (codProcesoPaso == 1 && estadoPaso == EnumEstadoPaso.Documento)
            {
                return new ProcesoAccionOT_M
                {
                    CODPROCESOPASOSIGUIENTE = 3,
                    CODESTADOPRESTACION = 3
                };
            }
            else if (codProcesoPaso == 3)
            {
                switch (estadoPaso)
                {
                    case EnumEstadoPaso.Documento:
                        return new ProcesoAccionOT_M
                        {
                            CODPROCESOPASOSIGUIENTE = 4,
                            CODESTADOPRESTACION = 7,
                        };

                    case EnumEstadoPaso.RegresarAnterior:
                        return new ProcesoAccionOT_M
                        {
                            CODPROCESOPASOSIGUIENTE = 1,
                            CODESTADOPRESTACION = 5,
                        };

                    default:
                        throw new ArgumentOutOfRangeException(nameof(estadoPaso), estadoPaso, null);
                }
            }
            else if (codProcesoPaso == 4)
            {
                switch (estadoPaso)
                {
                    case EnumEstadoPaso.Documento:
                        return new ProcesoAccionOT_M
                        {
                            CODPROCESOPASOSIGUIENTE = 99,
                            CODESTADOPRESTACION = 26,
                        };

                    case EnumEstadoPaso.RegresarAnterior:
                        return new ProcesoAccionOT_M
                        {
                            CODPROCESOPASOSIGUIENTE = 3,
                            CODESTADOPRESTACION = 14,
                        };

                    default:
                        throw new ArgumentOutOfRangeException(nameof(estadoPaso), estadoPaso, null);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(codProcesoPaso), codProcesoPaso, null);
            }
        }

        /// <summary>
        /// Chooses who handles the documents. A previous assignment with CODASIGNACION 1 is reused
        /// while that user is active. Otherwise a user is requested for a role built from the type
        /// code and the tramite type, with person kind "U" and sede type 2: type 5 with tramite 2
        /// gives "GestionarDocumentosOT-5-2". If no user exists for the role, it throws with the
        /// role name in the message.
        /// </summary>
        private string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPrestacion)
        {
            var asignaDet = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 1);

            if (asignaDet != null)
            {
                if (asignaDet.CODASIGNACION == 1) // Asignado anteriormente a un usuario
                {
                    var usuario = CargarUsuarioSED(asignaDet.USUARIO);
                    if (usuario.INACTIVO == "N")  // El usuario no está inactivo
                        return asignaDet.USUARIO;
                }
            }

            var otPrestacion = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            var rol = $"GestionarDocumentosOT-{codTipoPrestacion}-{otPrestacion.CODTIPOTRAMITE}";
            var persona = "U";
            var codTipoSede = new List<decimal>() { 2 };
            var usuarioAsignacion = _prestacionOTBD.ObtenerUsuarioAsignar(rol, persona, codTipoSede, 1);

            if (string.IsNullOrWhiteSpace(usuarioAsignacion))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rol + ".");

            return usuarioAsignacion;
        }

        private Usuario_MH CargarUsuarioSED(string usuario)
        {
            return _prestacionOTBD.SeleccionarUsuarioSED(usuario);
        }

        /// <summary>
        /// Payroll-side save. Borrador only stores the form data and keeps the step. Devolver needs
        /// a non-blank response note, stores the data and steps back. Guardado stamps the filing
        /// date and number, then advances. Rechazar advances as Documento without them. The
        /// transaction updates filing data only when a filing date was set, which happens only for
        /// Guardado.
        /// </summary>
        private void GuardarSolicitudNomina(SolicitudPrestacionPensionadoViewModel solicitud, EnumAccionPrestacionPensionado accion)
        {
            PrestacionPrc.ValidarPermiso(Motor, "OtrosTramitesAprobar", "U");

            var estadoPaso = EnumEstadoPaso.Documento;

            var prestacionOt = new PrestacionOTPensionado_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion
            };

            CargarDatosActualizarModelo(prestacionOt, solicitud);

            switch (accion)
            {
                case EnumAccionPrestacionPensionado.Borrador:
                    _prestacionPensionadoBD.GuardarSoloDatosSolicitud(prestacionOt);
                    return;

                case EnumAccionPrestacionPensionado.Devolver:
                    // Because of the Trim, a note made only of whitespace counts as empty.
                    if (string.IsNullOrEmpty(solicitud.ObservacionRpta?.Trim()))
                    {
                        throw new ApplicationException("Si esta devolviendo la solicitud, es obligatoria la observación");
                    }
                    _prestacionPensionadoBD.GuardarSoloDatosSolicitud(prestacionOt);
                    estadoPaso = EnumEstadoPaso.RegresarAnterior;
                    break;
                case EnumAccionPrestacionPensionado.Rechazar:
                    break;
                case EnumAccionPrestacionPensionado.Guardado:
                    // The filing number embeds the filing date, so the date must be computed
                    // first.
                    prestacionOt.FECHASOLICITUDCUMPLIMIENTO = ObtenerFechaRadicado();
                    prestacionOt.NUMERORADICADO = ObtenerNumeroRadicado(solicitud.CodPrestacion,
                        prestacionOt.FECHASOLICITUDCUMPLIMIENTO.Value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accion), accion, null);
            }

            TransaccionSiguientePaso(prestacionOt, solicitud.CodProcesoPrestacion, estadoPaso, true,
                actualizarRadicado: prestacionOt.FECHASOLICITUDCUMPLIMIENTO.HasValue);
        }

        /// <summary>
        /// Copies the editable request fields. The screen's previous and current percentages go to
        /// PORCENTAJEACTUAL and PORCENTAJEORDENADO, the reverse of the mapping used when loading.
        /// </summary>
        private void CargarDatosActualizarModelo(PrestacionOTPensionado_MPE prestacionOt, SolicitudPrestacionPensionadoViewModel solicitud)
        {
            prestacionOt.NUMERORESOLUCIONOBJETO = solicitud.NumeroResolucionObjeto;
            prestacionOt.FECHARESOLUCIONOBJETO = solicitud.FechaResolucionObjeto;
            prestacionOt.FECHAEJECUTORIA = solicitud.FechaEjecutoria;

            prestacionOt.CODTIPOFALLO = solicitud.CodTipoFallo;
            prestacionOt.JUZGADO = solicitud.Juzgado;
            prestacionOt.NUMEROPROCESO = solicitud.NumeroProceso;
            prestacionOt.CODINSTANCIA = solicitud.CodInstancia;
            prestacionOt.VALORDEVOLUCIONDESCUENTO = solicitud.ValorDevolucionDescuento;
            prestacionOt.PORCENTAJEACTUAL = solicitud.PorcentajeAnteriorDescuento;
            prestacionOt.PORCENTAJEORDENADO = solicitud.PorcentajeActualDescuento;
            prestacionOt.FECHAPRESCRIPCIONORDENADA = solicitud.FechaPrescripcionOrdenada;
            prestacionOt.OBSERVACIONES = solicitud.Observaciones;
            prestacionOt.OBSERVACIONRPTA = solicitud.ObservacionRpta;

            prestacionOt.FECHAESTRUCTURACION = solicitud.FechaEstructuracion;
            prestacionOt.PERDIDACAPACIDADLABORAL = solicitud.PerdidaCapacidadLaboral;
            prestacionOt.FECHAFALLECIMIENTO = solicitud.FechaFallecimiento;
        }

        /// <summary>
        /// Maps the short type code to the pension kind shown on screen. FAL and SUS both map to
        /// substitution, and any other code, including null, throws.
        /// </summary>
        private EnumTipoPensionCorrespondiente CargarTipoPensionCorrespondiente(string tipoPrestacion)
        {
            switch (tipoPrestacion)
            {
                case "PEN":
                    return EnumTipoPensionCorrespondiente.Pension;

                case "INV":
                    return EnumTipoPensionCorrespondiente.PensionInvalidez;

                case "FAL":
                case "SUS":
                    return EnumTipoPensionCorrespondiente.Sustitucion;

                default:
                    throw new ApplicationException("No se ha configurado el tipo de prestación correspondiente" + tipoPrestacion);
            }
        }

        /// <summary>
        /// Starts from the stored pensioner data for the request, then overlays the status and
        /// effective-date amounts from the vinculación detail and the pension record.
        /// ValorMesadaEstatus is the detail's current basic amount.
        /// </summary>
        private DatosPensionadoPrestacion SeleccionarEmpleadoOT(decimal codPrestacion, Pen_MPP pension, VinculacionDet_MPP vinculacionDet)
        {
            var empleado = _prestacionPensionadoBD.SeleccionarDatosPensionadoPrestacion(codPrestacion);
            empleado.ValorMesadaEstatus = vinculacionDet.BASICO;
            empleado.FechaEfectividad = pension.FECHAEFECTIVA;
            empleado.ValorMesadaEfectividad = pension.MESADAFECHAEFECTIVA;
            empleado.FechaEstatus = pension.FECHASTATUS;
            empleado.FechaResolucion = pension.FECHARESOLUCION;
            empleado.NumeroResolucion = pension.NUMERORESOLUCION;
            empleado.ValorDescuentoSalud = pension.VALORCUOTAPARTE;
            empleado.ValorDescuentoSaludPorcentaje = pension.VALORCUOTAPARTE;
            empleado.NumeroMesadasReconocidas = pension.MESADAFECHASOLICITUD;

            return empleado;
        }

        private ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacion(decimal codProceso)
        {
            using (var prestacionProceso = new PrestacionOTPrc(Motor))
            {
                return prestacionProceso.SeleccionarProcesoPrestacionOT(codProceso);
            }
        }

        public List<PrestacionDocumentoOT> CargarDocumentosPrestacion(decimal codPrestacion, decimal? codTipoTramite, decimal? codTipoPrestacion, decimal? codTipoPrestacionPadre)
        {
            using (var docBD = new PrestacionDocumentoBD(Motor))
            {
                return docBD.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            }
        }

        public ProcesoPrestacionOT_MPE ObtenerProcesoPrestacion(decimal codProceso)
        {
            return _prestacionOTBD.SeleccionarProcesoPrestacionOT(codProceso);
        }

        /// <summary>
        /// A request that is already desisted or rejected cannot be withdrawn again; otherwise the
        /// reason and note are stored. No permission check is made here.
        /// </summary>
        public void Desistir(DesistirOTViewModel desistirModelo)
        {
            var prestacion = _prestacionPensionadoBD.SeleccionarPrestacionOTPensionado(desistirModelo.CodPrestacion);

            if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.Desistido ||
                prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.Rechazado)
                throw new ApplicationException("No puede desistir una prestación que ya ha sido rechazada o desistida");

            _prestacionPensionadoBD.ActualizarDesistimiento(desistirModelo.CodPrestacion, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento);
        }

        /// <summary>
        /// Lists requests for the payroll and document-validation screens. After the read
        /// permission check, the FiltroOTValDoc permission is probed: if Permiso returns normally,
        /// the caller is not treated as payroll, and any exception marks the caller as payroll.
        /// </summary>
        public void CargarFiltroNomina(PrestacionPensionadoFiltroViewModel filtro)
        {
            PrestacionPrc.ValidarPermiso(Motor, "ValidarOTDoc", "S");

            bool esNomina;
            try
            {
                Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                esNomina = false;
            }
            catch
            {
                esNomina = true;
            }

            // Allowed states come from ESTGES and ESTCON, which default to "3,7" and "4,5".
            // TipoConsulta "G" uses the first list, "C" the second, and "T" both, so with the
            // defaults "T" yields 3, 7, 4, 5. Any other value passes an empty list.
            var estadosGestionPermitidas = PrestacionOTPrc.ObtenerListaDecimal(Motor, "ESTGES", "3,7");
            var estadosConciliacionPermitidas = PrestacionOTPrc.ObtenerListaDecimal(Motor, "ESTCON", "4,5");
            var rolesPermitdos = new List<decimal>();

            if (filtro.TipoConsulta == "G")
            {
                rolesPermitdos = estadosGestionPermitidas;
            }
            else if (filtro.TipoConsulta == "C")
            {
                rolesPermitdos = estadosConciliacionPermitidas;
            }
            else if (filtro.TipoConsulta == "T")
            {
                rolesPermitdos = estadosGestionPermitidas;
                // AddRange appends to the same list object that was returned for gestion, so that
                // list now holds both sets.
                rolesPermitdos.AddRange(estadosConciliacionPermitidas);
            }

            filtro.Prestaciones = ConfigurarPrestaciones(_prestacionPensionadoBD.CargarFiltro(filtro, esNomina, rolesPermitdos));
        }

        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
        }

        private decimal ObtenerEntidadActual()
        {
            using (var prestacionBd = new PrestacionBD(Motor))
            {
                return prestacionBd.ObtenerEntidadActual().CODENTIDAD;
            }
        }
        public List<PensionadoRepresentante_MPP> CargarListaRepresentanteLegal(decimal numVinculacion)
        {
            using (var pensionadoPrc = new PensionadoConsultaPrc(Motor))
            {
                return pensionadoPrc.CargarListaRepresentanteLegal(numVinculacion);
            }
        }

        /// <summary>
        /// Returns today when it is a working day for sede type 1, otherwise the next working day
        /// after today.
        /// </summary>
        private DateTime ObtenerFechaRadicado()
        {
            const decimal codTipoSedeXCodEntidad = 1;

            var utilHgBd = new UtilHGBD(Motor);

            var esNoHabil = utilHgBd.EsNoHabil(codTipoSedeXCodEntidad, DateTime.Today);
            return esNoHabil ? new UtilHGBD(this.Motor).FechaHabilSiguiente(1, DateTime.Today) : DateTime.Today;
        }

        /// <summary>
        /// Builds the filing number from the entity SIGLA, the date as yyyyMMdd, the tramite LETRA
        /// and the prestación code: SIGLA "XY", LETRA "M" and code 1234 give "XY", eight date
        /// digits, then "M1234".
        /// </summary>
        private string ObtenerNumeroRadicado(decimal codPrestacion, DateTime fecha)
        {
            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                var prestacion = prestacionPrc.Seleccionar(codPrestacion);
                var prestacionOt = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var entidad = _prestacionOTBD.SeleccionarEntidad(prestacion.CODENTIDAD);
                var tipoTramiteOt = _prestacionOTBD.SeleccionarTipoTramite(prestacionOt.CODTIPOTRAMITE);

                var codigoEntidad = entidad.SIGLA;
                var anio = fecha.ToString("yyyyMMdd");
                var codigoTipoTramite = tipoTramiteOt.LETRA;

                var numeroRadicado = codigoEntidad + anio + codigoTipoTramite;

                // "#0" prints the code without decimals or group separators.
                numeroRadicado += codPrestacion.ToString("#0");

                return numeroRadicado;
            }
        }

        public DatosRepresentanteLegal CargarDatosRepresentanteLegal(decimal numVinculacion, decimal codPrestacion)
        {
            return _prestacionPensionadoBD.CargarDatosRepresentanteLegal(numVinculacion, codPrestacion);
        }

        public void ActualizarRepresentanteLegal(DatosRepresentanteLegal datosRepresentanteLegal)
        {
            _prestacionPensionadoBD.ActualizarRepresentanteLegal(datosRepresentanteLegal);
        }

        #endregion Metodo
    }
}
