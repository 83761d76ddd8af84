/*
 * Runs the SXM prestación workflow: it maps a Legis spreadsheet into Conciliacion_MPE and
 * Fallo_MPE lists and shares them among users, validates and creates requests, builds the step
 * view, handles desistance, approval, assignment and e-mail, and computes business-day deadlines,
 * prescription and the liquidation scenario. Many methods take a prestación code, read its row
 * through PrestacionOTBD, then fill a view model or advance the flow through a
 * TransaccionSiguientePaso overload, which finds the next step from the current step, current
 * state and EnumEstadoPaso. The data helpers built in the constructor share the Motor passed to
 * it, and configuration read through that Motor switches features, state lists and day counts.
 */
#region Directivas

using ClosedXML.Excel;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Configuration;
using System.Web.Mvc;
using System.Globalization;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using Fallo_MPE = EvbeLio.PE.Modelo.Fallo_MPE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PEFiltroReparto = EvbeLio.PE.Modelo.PEFiltroReparto;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoCasoXModelo_MPE = EvbeLio.PE.Modelo.TipoCasoXModelo_MPE;
using CrearOTViewModel = FendaNo.Modelo.PE.TO.CrearOTViewModel_TO;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;
using ProcesoOTFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoOTFiltroViewModel_TO;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;
using ProcesoPasoOTMD = FendaNo.Modelo.PE.TO.ProcesoPasoOTMD_TO;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using HistoriaLaboralPreViewModel = EvbeLio.PE.Modelo.HistoriaLaboralPreViewModel;
using RespuestaRegistraduria_M = FendaNo.Modelo.PE.RespuestaRegistraduria_M;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;

#endregion

namespace EvbeLio.PE.Proceso
{
    public class SancionMoraPrc : BasePrc
    {
        #region Propiedades de Negocio

        /// <summary>
        /// Main data access for prestaciones, process steps, assignments and beneficiaries; built
        /// in the constructor on the shared Motor and used by most methods below.
        /// </summary>
        private PrestacionOTBD _prestacionOTBD;
        /// <summary>
        /// SXM-specific queries: document checks, embargos, negation motives, reference
        /// prestaciones, process-state updates and embargo observations.
        /// </summary>
        private readonly PrestacionSXMBD _sxmBD;
        /// <summary>
        /// Public and settable; the Legis import reads its header-to-property map and its
        /// case-type-to-model table through it.
        /// </summary>
        public ConciliacionBD _conciliacionBD { get; set; }
        public FalloBD _falloBD { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the data helpers on the Motor handed to BasePrc, so they read and write through
        /// the same Motor the rest of the class uses for configuration, permissions and the
        /// certificate user.
        /// </summary>
        public SancionMoraPrc(Motor MotorBD) : base(MotorBD)
        {
            //Instancias de la DB   
            _conciliacionBD = new ConciliacionBD(MotorBD);
            _falloBD = new FalloBD(MotorBD);
            _prestacionOTBD = new PrestacionOTBD(MotorBD);
            _sxmBD = new PrestacionSXMBD(MotorBD);
        }

        #endregion

        #region Carga Archivo Legis

        /// <summary>
        /// Reads the configured sheet of a Legis workbook and turns each data row into a Fallo_MPE
        /// or Conciliacion_MPE by matching header texts to model property names. The header is the
        /// row of the first used cell; data starts on the row below and stops at the first row
        /// whose column 1 is empty. The result holds two lists, conciliations at index 0 and fallos
        /// at index 1, so callers cast by position before handing them to
        /// AsignarUsuariosValidacionDocumentos.
        /// </summary>
        public List<Object> EnlazarModelosConArchivoLegis(string codLegis)
        {
            var archivo = CargarArchivoLegis(codLegis);
            List<Conciliacion_MPE> listaConciliacion = new List<Conciliacion_MPE>();
            List<Fallo_MPE> listaFallo = new List<Fallo_MPE>();

            using (var archivoMemoria = new MemoryStream())
            {
                // The downloaded stream is copied into memory and rewound, so the workbook is read
                // from its first byte whatever position the source stream was left at.
                archivo.CopyTo(archivoMemoria);
                archivoMemoria.Seek(0, SeekOrigin.Begin);

                using (var workbook = new XLWorkbook(archivoMemoria))
                {
                    // Sheet position comes from the NUMHO_ARCHLEGGIS_SM parameter and is used as
                    // ClosedXML's 1-based sheet number; a non-numeric value makes int.Parse throw
                    // before any row is read.
                    var noHoja = ObtenerConfiguracionParametro("NUMHO_ARCHLEGGIS_SM");
                    var worksheet = workbook.Worksheet(int.Parse(noHoja));

                    // Column count is the column number of the header row's last used cell, or 0
                    // when there is none. Reading starts at column 1 even when the header starts
                    // further right, so a header spanning C to F gives columnaCount 6 and columns
                    // A and B are looked up with empty header text.
                    var primerFilaXnoHoja = worksheet.FirstCellUsed();
                    var primerFilaXnoName = primerFilaXnoHoja.WorksheetRow();
                    var ultimaFilaColumnaXnoName = primerFilaXnoName?.LastCellUsed();
                    int columnaCounts = ultimaFilaColumnaXnoName != null ? ultimaFilaColumnaXnoName.Address.ColumnNumber : 0;
                    int columnaCount = columnaCounts;

                    var filaDatos = primerFilaXnoHoja.WorksheetRow().RowBelow();
                    var listCamposArchivo = CargarListaCampos();
                    var tipoCasosModelo = CargarTiposXModeloFC();

                    // A blank cell in column 1 ends the import, so rows after a gap in that column
                    // are not read.
                    while (!filaDatos.Cell(1).IsEmpty())
                    {
                        Conciliacion_MPE conciliacion = new Conciliacion_MPE();
                        Fallo_MPE fallo = new Fallo_MPE();
                        Object objeto = null;

                        // The case-type column is read from configuration on every row; its cell
                        // text picks the TipoCasoXModelo_MPE row, compared in upper case so
                        // "Fallo" and "FALLO" match the same entry.
                        int numCampoXTipoCaso = int.Parse(ObtenerConfiguracionParametro("NUMCAM_TICASO_LEGGIS"));
                        var valueCampoXTipoCaso = filaDatos.Cell(numCampoXTipoCaso).Value;
                        var tipoCasoModelo = tipoCasosModelo.Where(m => m.TIPOCASO.ToUpper() == valueCampoXTipoCaso.ToString().ToUpper()).FirstOrDefault();

                        // Rows whose case type has no mapping are skipped; the row has to be
                        // advanced before continue, or the loop would look at the same row again.
                        if (tipoCasoModelo == null)
                        {
                            filaDatos = filaDatos.RowBelow();
                            continue;
                        }

                        // MODELO 1 builds a Fallo_MPE and MODELO 2 a Conciliacion_MPE; the
                        // property filling below works on objeto, not on the typed locals declared
                        // above.
                        if (tipoCasoModelo.MODELO == 1)
                            objeto = new Fallo_MPE();
                        else if (tipoCasoModelo.MODELO == 2)
                            objeto = new Conciliacion_MPE();

                        for (int columnaActual = 1; columnaActual <= columnaCount; columnaActual++)
                        {
                            // Header text is matched exactly, case and spaces included, against
                            // CAMPOARCHIVO; columns whose header has no match are ignored.
                            string nombrePropiedad = primerFilaXnoName.Cell(columnaActual).Value.ToString();
                            CampoArchivoLegis_MPE campoArchivoLegis = listCamposArchivo.FirstOrDefault(p => p.CAMPOARCHIVO == nombrePropiedad);

                            if (campoArchivoLegis != null)
                            {
                                // PROPIEDADMODELO names the target property and reflection looks
                                // it up on the runtime type, so one field map serves both models
                                // and a name the current model lacks is skipped for that row.
                                PropertyInfo property = objeto.GetType().GetProperty(campoArchivoLegis.PROPIEDADMODELO);
                                var value = filaDatos.Cell(columnaActual).Value;

                                if (property == null)
                                {
                                    continue;
                                }
                                else if (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?))
                                {
                                    if (!string.IsNullOrEmpty(value.ToString()))
                                    {
                                        // Dates are taken from the cell text as day/month/year,
                                        // dropping anything after the first space, so "DD/MM/YYYY
                                        // hh:mm" becomes new DateTime(YYYY, MM, DD); text in
                                        // another shape makes the index or int.Parse throw and
                                        // stops the whole import.
                                        var fechaString = value.ToString().Split(' ')[0].Split('/');
                                        DateTime fecha = new DateTime(int.Parse(fechaString[2]), int.Parse(fechaString[1]), int.Parse(fechaString[0]));
                                        property.SetValue(objeto, fecha);
                                    }
                                }
                                else if (property.PropertyType == typeof(decimal) || property.PropertyType == typeof(decimal?))
                                {
                                    // Decimals go through TryParse with the current culture; a
                                    // value that fails to parse leaves the property at its default
                                    // rather than stopping the import.
                                    if (decimal.TryParse(value.ToString(), out decimal valor))
                                    {
                                        property.SetValue(objeto, valor);
                                    }
                                }
                                else
                                {
                                    // Every other property receives the cell text, so mapped
                                    // properties that are neither date nor decimal need to be
                                    // strings for SetValue to accept the value.
                                    property.SetValue(objeto, value.ToString());
                                }

                            }
                        }

                        // Each built model lands in the list that matches its MODELO value.
                        if (tipoCasoModelo.MODELO == 1)
                            listaFallo.Add(objeto as Fallo_MPE);
                        else if (tipoCasoModelo.MODELO == 2)
                            listaConciliacion.Add(objeto as Conciliacion_MPE);

                        filaDatos = filaDatos.RowBelow();
                    }
                }
            }

            List<Object> respuesta = new List<Object>() { listaConciliacion, listaFallo };
            return respuesta;
        }

        /// <summary>
        /// Fetches the workbook through SancionMoraNasPrc from the Legis folder; codLegis
        /// identifies the document there.
        /// </summary>
        private Stream CargarArchivoLegis(string codLegis)
        {
            SancionMoraNasPrc sancionMoraNasPrc = new SancionMoraNasPrc();
            return sancionMoraNasPrc.DescargarDocumento(codLegis, EvbeLio.PE.Modelo.EnumPEConciliacionCarpeta.Legis);
        }

        /// <summary>
        /// Case-type to model rows that decide whether a spreadsheet row becomes a fallo or a
        /// conciliation.
        /// </summary>
        private List<TipoCasoXModelo_MPE> CargarTiposXModeloFC()
        {
            return _conciliacionBD.CargarTiposXModeloFC();
        }

        /// <summary>
        /// Header-to-property map used by the Legis import.
        /// </summary>
        private List<CampoArchivoLegis_MPE> CargarListaCampos()
        {
            return _conciliacionBD.CargarListaCampos();
        }

        /// <summary>
        /// Hands out the conciliations so each user ends as close as possible to an even share,
        /// counting work already held in Cantidad. Quotas are cantidadModelos / users, with the
        /// remainder added to the first positions of the sorted list: 7 items and 3 users give
        /// quotas [3, 2, 2]. The method writes USUARIO on each model and increments Cantidad on the
        /// caller's UsuarioAsignar_M objects, so that list shows the new load afterwards. An empty
        /// user list throws DivideByZeroException at the division.
        /// </summary>
        public void AsignarUsuariosValidacionDocumentos(List<Conciliacion_MPE> listaModelo, List<UsuarioAsignar_M> usuarios)
        {
            int cantidadUsuarios = usuarios.Count;
            int cantidadModelos = listaModelo.Count;

            // Least-loaded users come first, so the extra quota slots from the remainder go to
            // them.
            List<UsuarioAsignar_M> ordenarUsuarios = usuarios.OrderBy(x => x.Cantidad).ToList();

            int modelosPorUsuario = cantidadModelos / cantidadUsuarios;
            int usuariosExtra = cantidadModelos % cantidadUsuarios;
            int[] asignadosPorUsuario = Enumerable.Repeat(modelosPorUsuario, cantidadUsuarios).ToArray();

            for (int i = 0; i < usuariosExtra; i++)
            {
                asignadosPorUsuario[i]++;
            }

            int usuarioActual = 0;

            // Trace with three users at 0 and 7 items: A, B and C get one each, the index wraps
            // and the list is re-sorted, then A, B, C again, then A, ending with A=3, B=2, C=2.
            for (int i = 0; i < cantidadModelos; i++)
            {
                var usuario = ordenarUsuarios[usuarioActual];

                // The quota is compared with the user's total Cantidad, prior load included; when
                // it is reached the item moves to the next position once, and that next user is
                // taken without checking its own quota.
                if (usuario.Cantidad >= asignadosPorUsuario[usuarioActual])
                {
                    usuarioActual = (usuarioActual + 1) % cantidadUsuarios;
                    usuario = ordenarUsuarios[usuarioActual];
                }

                listaModelo[i].USUARIO = usuario.Usuario;
                usuario.Cantidad++;

                usuarioActual = (usuarioActual + 1) % cantidadUsuarios;

                // Each time the index wraps to 0 the users are re-sorted by their updated
                // Cantidad; OrderBy is stable, so ties keep their order in usuarios.
                if (usuarioActual == 0)
                {
                    ordenarUsuarios = usuarios.OrderBy(x => x.Cantidad).ToList();
                }
            }
        }
        
        /// <summary>
        /// Same balancing as the Conciliacion_MPE overload, applied to fallos; both mutate the
        /// shared UsuarioAsignar_M objects, so calling one after the other with the same list
        /// carries the load from the first call into the second.
        /// </summary>
        public void AsignarUsuariosValidacionDocumentos(List<Fallo_MPE> listaModelo, List<UsuarioAsignar_M> usuarios)
        {
            int cantidadUsuarios = usuarios.Count;
            int cantidadModelos = listaModelo.Count;

            List<UsuarioAsignar_M> ordenarUsuarios = usuarios.OrderBy(x => x.Cantidad).ToList();

            int modelosPorUsuario = cantidadModelos / cantidadUsuarios;
            int usuariosExtra = cantidadModelos % cantidadUsuarios;
            int[] asignadosPorUsuario = Enumerable.Repeat(modelosPorUsuario, cantidadUsuarios).ToArray();

            for (int i = 0; i < usuariosExtra; i++)
            {
                asignadosPorUsuario[i]++;
            }

            int usuarioActual = 0;

            for (int i = 0; i < cantidadModelos; i++)
            {
                var usuario = ordenarUsuarios[usuarioActual];

                if (usuario.Cantidad >= asignadosPorUsuario[usuarioActual])
                {
                    usuarioActual = (usuarioActual + 1) % cantidadUsuarios;
                    usuario = ordenarUsuarios[usuarioActual];
                }

                listaModelo[i].USUARIO = usuario.Usuario;
                usuario.Cantidad++;

                usuarioActual = (usuarioActual + 1) % cantidadUsuarios;

                if (usuarioActual == 0)
                {
                    ordenarUsuarios = usuarios.OrderBy(x => x.Cantidad).ToList();
                }
            }
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Reads a configuration value with an empty default; the Legis import int.Parses what
        /// comes back, so the values it asks for must be whole numbers.
        /// </summary>
        private string ObtenerConfiguracionParametro(string codConfiguracion)
        {
            var parametro = Motor.LeerConfiguracion2(codConfiguracion, "");
            return parametro;
        }

        #endregion

        #region Prestacion

        /// <summary>
        /// Loads the process filter for the SXM flow. An external employee's access motive 8 is
        /// replaced by 1 before querying, callers without an external employee query with a null
        /// motive, and the result is narrowed to CodTipoTramite 4, the same code EsSancionMora
        /// tests.
        /// </summary>
        public ProcesoOTFiltroViewModel CargarProcesoPrestacionSXMFiltro(ProcesoOTFiltroViewModel procesoPrestacionFiltro, UsuarioExterno_M usuarioExterno)
        {
            const decimal modalidadReclacionOT = 8;
            const decimal empleado = 1;
            decimal? codMotivoAccesoEmpleado = null;
            if (usuarioExterno != null && usuarioExterno.UsuarioExternoEmpleado != null)
            {
                codMotivoAccesoEmpleado = usuarioExterno.UsuarioExternoEmpleado.CODMOTIVOACCESO;

                codMotivoAccesoEmpleado = codMotivoAccesoEmpleado == modalidadReclacionOT ? empleado : codMotivoAccesoEmpleado;
            }

            procesoPrestacionFiltro.Procesos = _prestacionOTBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodEmpleado, procesoPrestacionFiltro.CodTipoPrestacionPadre, procesoPrestacionFiltro.CodTipoPrestacion, procesoPrestacionFiltro.CodTipoTramite, codMotivoAccesoEmpleado, TipoFiltroEspecial.DiferenteFecha).Where(x => x.CodTipoTramite == 4).ToList();
            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Both validations run before anything is written, so a failed check creates nothing. The
        /// first step is the flow step with the lowest ORDEN. External users give tipoUsuario 2
        /// when their external type is 1 and 4 otherwise (also when there is no employee record),
        /// use their document number as reference (0 if not numeric) and their e-mail; internal
        /// callers get tipoUsuario 1, the employee code as reference and the name from
        /// Empleado_VIPP, or "ND". Returns what CrearPrestacionOT returns.
        /// </summary>
        public object CrearProcesoPrestacion(CrearOTViewModel crearViewModel, UsuarioExterno_M usuarioExterno = null)
        {
            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno != null);
            ValidarCrearProcesoPrestacionSXM(crearViewModel, usuarioExterno != null);
            var lista = SeleccionarProcesoPasosSXM();
            // SeleccionarProcesoPasosSXM throws on an empty flow, so FirstOrDefault here has a row
            // to read.
            var codProcesoPaso = lista.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            decimal codReferencia, tipoUsuario;
            string nombreSolicitante;
            string emailSolicitante = null;

            if (usuarioExterno != null)
            {
                tipoUsuario = usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1 ? 2 : 4;
                var usuarioExt = usuarioExterno.UsuarioExterno;
                codReferencia = Validar.EsNumero(usuarioExt.NUMERODOCUMENTO) ? Convert.ToDecimal(usuarioExt.NUMERODOCUMENTO) : 0;
                // Blank middle parts leave double spaces that Replace collapses once: "ANA", "",
                // "PEREZ", "" gives "ANA  PEREZ " and then "ANA PEREZ".
                nombreSolicitante = (usuarioExt.NOMBRE1 + " " + usuarioExt.NOMBRE2 + " " + usuarioExt.APELLIDO1 + " " + usuarioExt.APELLIDO2).Trim().Replace("  ", " ");
                emailSolicitante = usuarioExt.EMAIL;
            }
            else
            {
                tipoUsuario = 1;
                codReferencia = crearViewModel.CodEmpleado;
                nombreSolicitante = Motor.LeerEscalar(string.Format("SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {0}", crearViewModel.CodEmpleado), "ND").ToString();
            }
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {                
                var codPrestacion = prestacionOTPrc.CrearPrestacionOT(
                    crearViewModel.CodEntidad,
                    crearViewModel.CodTipoPrestacionPadre,
                    crearViewModel.CodTipoPrestacion,
                    crearViewModel.CodTipoTramite,
                    crearViewModel.CodEmpleado,
                    codProcesoPaso,
                    codReferencia,
                    nombreSolicitante,
                    tipoUsuario,
                    emailSolicitante,
                    crearViewModel.RadicadoPorOficio
                );

                return codPrestacion;
            }
        }

        /// <summary>
        /// Three checks for an SXM request: the employee must have paid economic prestaciones from
        /// the lookup called with 44; their types, after homologation, must include the requested
        /// type; and a registry answer marking the employee deceased blocks internal callers while
        /// external users may go on. InteroperacionRegistraduria answers DocenteFallecido false
        /// when its call fails, so a registry error does not block creation here.
        /// </summary>
        private void ValidarCrearProcesoPrestacionSXM(CrearOTViewModel crearViewModel, bool esUsuarioExterno)
        {
            List<PrestacionEconomica_MPE> prestacionesEco = _prestacionOTBD.ExistePrestacionEcoPaga(crearViewModel.CodEmpleado, 44);
            if (!prestacionesEco.Any())
                throw new ApplicationException("El empleado no cuenta con cesantías parciales o definitivas reconocidas y pagadas.");

            List<decimal> codTipoPrestaciones = prestacionesEco.Select(x => x.CODTIPOPRESTACION).Distinct().ToList();
            codTipoPrestaciones = _prestacionOTBD.ObtenerHomologacionTipoPres(codTipoPrestaciones);
            if (!codTipoPrestaciones.Contains(crearViewModel.CodTipoPrestacion))
                throw new ApplicationException("No puede iniciar una prestación por Sanción Mora VA de un tipo de prestación no reconocida.");

            Empleado_MPP empleado = _prestacionOTBD.ObtenerDatosEmpleado(crearViewModel.CodEmpleado);
            DatosEmpleadoRegSXM respuesta = InteroperacionRegistraduria(empleado.NUMDOCUMENTO);
            if (respuesta.DocenteFallecido == true && esUsuarioExterno == false)
                throw new ApplicationException("El empleado esta fallecido, esta solicitud la debe realizar un tercero o beneficiario.");
        }

        /// <summary>
        /// Creation is allowed only when configuration 6450 reads "S" (default "N") and the
        /// employee has no open request with the same parent type, type and tramite.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearOTViewModel crearViewModel, bool esUsuarioExterno)
        {
            if (Motor.LeerConfiguracion(6450, "N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            bool existeEnCurso = _prestacionOTBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado, crearViewModel.CodTipoPrestacionPadre, crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite);
            if (existeEnCurso)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo");
        }

        /// <summary>
        /// Builds the step list shown for a prestación: first every recorded process row in
        /// CODPROCESOPRESTACION order, marked Existe with its date, step state, state name and
        /// user; then every flow step whose CODPROCESOPASO is greater than that of the last
        /// recorded row, sorted by ORDEN and marked as not reached. The split compares step codes,
        /// not ORDEN, so flow step codes need to grow along the flow for it to be right.
        /// PuedeDesistir comes from the SXMESTEFE-DESISTIR alias.
        /// </summary>
        public ProcesoPrestacionOTViewModel CargarProcesoSXM(ProcesoPrestacionOTViewModel procesoprestacion)
        {
            Prestacion_MPE prestacion;
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                prestacion = prestacionPrc.Seleccionar(procesoprestacion.CodPrestacion);
                procesoprestacion.InformacionGeneral = _prestacionOTBD.CargarInformacionGeneral(procesoprestacion.CodPrestacion);
            }

            var procesoPasos = _prestacionOTBD.SeleccionarProcesoPasosSXM();
            var pasosDistintos = procesoPasos.Distinct().ToList();
            var procesoPrestaciones = _prestacionOTBD.SeleccionarProcesoPrestacion(prestacion.CODPRESTACION);
            var listaPasos = new List<ProcesoPasoOTMD>();

            foreach (var item in procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                var paso = pasosDistintos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                // One state lookup per recorded row, to show the state name next to each step.
                var estadoPrestacion = _prestacionOTBD.SeleccionarEstadoOT(item.CODESTADOPRESTACION).ESTADOPRESTACION;
                listaPasos.Add(new ProcesoPasoOTMD()
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = paso.PROCESOPASO,
                    Descripcion = paso.DESCRIPCION,
                    CodResponsable = paso.CODRESPONSABLE,
                    Existe = true,
                    Fecha = item.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    EstadoPrestacion = estadoPrestacion,
                    Usuario = item.USUARIOMODIFICACION
                });
            }

            // The newest row by CODPROCESOPRESTACION decides where the pending steps start.
            var ultimoPasoExistente = procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            if (pasosDistintos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                foreach (var paso in pasosDistintos.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    listaPasos.Add(new ProcesoPasoOTMD()
                    {
                        CodProcesoPaso = paso.CODPROCESOPASO,
                        ProcesoPaso = paso.PROCESOPASO,
                        Descripcion = paso.DESCRIPCION,
                        CodResponsable = paso.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null
                    });
                }
            }

            using (new PrestacionOTPrc(Motor))
            {
                procesoprestacion.ProcesoPasos = listaPasos;
                procesoprestacion.PuedeDesistir = ValidarEstadoEfecto(procesoprestacion.CodPrestacion, "DESISTIR");
            }

            return procesoprestacion;
        }

        /// <summary>
        /// The SXMESTEFE alias for codEntrada holds a comma list of prestación states in CODSALIDA;
        /// the result is true when the current state's text equals one entry, so "3,7" with state 7
        /// gives true. A missing alias throws rather than returning false.
        /// </summary>
        public bool ValidarEstadoEfecto(decimal codPrestacion, string codEntrada)
        {
            var prestacion = SeleccionarPrestacionOT(codPrestacion);
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                var alias = prestacionPrc.SeleccionarAlias("SXMESTEFE", codEntrada);
                if (alias == null)
                    throw new ApplicationException("Debe parametrizar el alias SXMESTEFE-" + codEntrada + " para identificar si puede ejecutar la acción con el estado actual de la prestación");

                var configuracion = alias.CODSALIDA.Split(',');
                return configuracion.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());
            }
        }

        /// <summary>
        /// Shared entry to the SXM flow steps; a null or empty flow throws instead of returning an
        /// empty list.
        /// </summary>
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasosSXM()
        {
            var lista = _prestacionOTBD.SeleccionarProcesoPasosSXM();
            if (lista == null || lista.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            return lista;
        }

        #endregion

        #region Desistir

        /// <summary>
        /// Builds the desistance text: the message code comes from the DESISOTP1 SQL string, its
        /// text from MENSAJE_TPE, and {TIPOPRESTACION}, {NUMERORADICADO} and {CODPRESTACION} are
        /// replaced. With a blank radicado and prestación 1234, both {NUMERORADICADO} and
        /// {CODPRESTACION} become "1234".
        /// </summary>
        public DesistirOTViewModel CargarDesistir(decimal codPrestacion)
        {
            DesistirOTViewModel desistirViewModel = new DesistirOTViewModel();

            using (ClasesGeneralesPrc classPrc = new ClasesGeneralesPrc(Motor))
            {
                desistirViewModel.CodPrestacion = codPrestacion;
                var prestacion = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION).TIPOPRESTACION.ToString();
                var mensaje = Motor.Sql.Cadena("DESISOTP1");

                string parte1 = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + mensaje, "Configurar mensaje DESISOTP1").ToString();
                desistirViewModel.DesistirParte1 = parte1.Replace("{TIPOPRESTACION}", tipoPrestacion)
                                                         .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(prestacion.NUMERORADICADO) ? prestacion.NUMERORADICADO : prestacion.CODPRESTACION.ToString())
                                                         .Replace("{CODPRESTACION}", prestacion.CODPRESTACION.ToString());
            }

            return desistirViewModel;
        }

        /// <summary>
        /// States 98 and 99 are refused, as the message says, for already rejected or desisted
        /// prestaciones. Otherwise three writes follow in this order: the desistance data on the
        /// prestación, process state 4 through the SXM helper, and a desisted process row.
        /// </summary>
        public void Desistir(DesistirOTViewModel desistirModelo)
        {
            var prestacion = _prestacionOTBD.SeleccionarPrestacionOT(desistirModelo.CodPrestacion);
            if (prestacion.CODESTADOPRESTACION == 98 || prestacion.CODESTADOPRESTACION == 99)
                throw new ApplicationException("No puede desistir una prestación que ya ha sido rechazada o desistida");
            _prestacionOTBD.ActualizarDesistimiento(desistirModelo.CodPrestacion, prestacion.CODTIPOPRESTACION, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento);
            _sxmBD.ActualizarEstadoProcesoPrestacion(desistirModelo.CodPrestacion, 4);
            _sxmBD.InsertarProcesoPrestacionDesistido(desistirModelo.CodPrestacion);
        }

        #endregion

        #region MasDetalle

        /// <summary>
        /// Refreshes only the employee data of an existing view model.
        /// </summary>
        public void CargarSolicitud(SolicitudOTViewModel solicitud)
        {
            using (PrestacionOTPrc prestacionPrc = new PrestacionOTPrc(Motor))
            {
                solicitud.DatosEmpleado = prestacionPrc.SeleccionarEmpleadoOT(solicitud.CodPrestacion);
            }
        }

        /// <summary>
        /// Loads the detail view of one process row after a read-permission check. When the
        /// certificate user is numeric the request must belong to that employee, or to the external
        /// user's employee when one is passed, otherwise it throws; non-numeric users skip this
        /// ownership check. The rest maps prestación, type, representative, cesantías, message and
        /// configuration data onto SolicitudOTViewModel.
        /// </summary>
        public SolicitudOTViewModel CargarSolicitud(decimal codProceso, UsuarioExterno_M usuarioExterno = null)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionOT", "S");
            SolicitudOTViewModel solicituOT = new SolicitudOTViewModel() { CodProcesoPrestacion = codProceso };
            using (PrestacionOTPrc prestacionPrc = new PrestacionOTPrc(Motor))
            {
                ProcesoPrestacionOT_MPE procesoPrestacionOT = prestacionPrc.SeleccionarProcesoPrestacionOT(codProceso);
                PrestacionOT_VPE prestacion = _prestacionOTBD.SeleccionarPrestacionOT(procesoPrestacionOT.CODPRESTACION);
                PrestacionInfo_MPE prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(procesoPrestacionOT.CODPRESTACION);

                if (Validar.EsNumero(Motor.Certificado.Usuario))
                {
                    decimal usuario = 0;
                    if (usuarioExterno != null) usuario = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
                    else usuario = Convert.ToDecimal(Motor.Certificado.Usuario);

                    if (prestacion.CODEMPLEADO != usuario)
                        throw new ApplicationException("Usuario no Autorizado.");
                }

                TipoPrestacionOT_MPE tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION);
                string tipoPre = prestacionPrc.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
                TipoOTXTipoTramite_MPE codHomologoPensionadoXCodTipoPrestacion = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);

                solicituOT.DatosEmpleado = prestacionPrc.SeleccionarEmpleadoOT(procesoPrestacionOT.CODPRESTACION);
                solicituOT.DatosEmpleado.FechaPosesion = prestacionPrc.ObtenerFechaPosesion(prestacion.CODPRESTACION);
                solicituOT.DatosEmpleado.CodDane = prestacionPrc.ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);

                solicituOT.CodCertificado = prestacion.NUMCERTIFICADO ?? 0;
                solicituOT.DiasCotizado = prestacion.DIASCOTIZADOS ?? 0;
                // Weeks are days / 7 rounded to two decimals: 365 days gives 52.14.
                solicituOT.TotalSemanasCotizadas = prestacion.DIASCOTIZADOS == null ? 0 : Math.Round(prestacion.DIASCOTIZADOS.Value / 7, 2);
                solicituOT.CodPrestacion = procesoPrestacionOT.CODPRESTACION;
                solicituOT.CodEstadoPrestacion = procesoPrestacionOT.CODESTADOPRESTACION;
                solicituOT.CodTipoTramite = prestacion.CODTIPOTRAMITE;
                solicituOT.CodTipoPrestacion = tipoPrestacion.CODTIPOPRESTACION;
                // Value requires the type to have a parent; a null parent throws
                // InvalidOperationException here.
                solicituOT.CodTipoPrestacionPadre = tipoPrestacion.CODTIPOPRESTACIONPADRE.Value;
                solicituOT.CodTipoPrestacionHomologo = tipoPrestacion.CODHOMOLOGO == null ? 0 : tipoPrestacion.CODHOMOLOGO.Value;
                solicituOT.CodTipoPrestacionHomologoPensionado = codHomologoPensionadoXCodTipoPrestacion?.CODHOMOLOGOPENSIONADO ?? 0;
                solicituOT.CodProcesoPrestacion = codProceso;
                solicituOT.EsCesantias = tipoPre == "CES";
                solicituOT.EsPension = tipoPre == "PEN";
                solicituOT.EsAuxilio = tipoPre == "AUX";
                solicituOT.TipoPre = tipoPre;
                // Tramite 1 sets EsFallo, 3 EsReliquidacion, 6 EsAjuste and 2 EsAjusteCesantia.
                solicituOT.EsFallo = 1 == prestacion.CODTIPOTRAMITE;
                solicituOT.EsReliquidacion = 3 == prestacion.CODTIPOTRAMITE;
                solicituOT.EsAjuste = 6 == prestacion.CODTIPOTRAMITE;
                solicituOT.EsAjusteCesantia = 2 == prestacion.CODTIPOTRAMITE;
                solicituOT.CodBanco = prestacion.CODBANCO;
                solicituOT.CodCuentaTipo = prestacion.CODCUENTATIPO;
                solicituOT.NumCuenta = prestacion.NUMCUENTA;
                solicituOT.EmailAlterno = prestacion.EMAILALTERNO;
                solicituOT.NumRadicado = prestacion.NUMERORADICADOREF;
                solicituOT.FechaRadicado = prestacion.FECHARADICADOREF;
                solicituOT.NumActo = prestacion.NUMEROACTOREF;
                solicituOT.FechaActo = prestacion.FECHAACTOREF;
                solicituOT.FechaNotificacion = prestacion.FECHANOTIFICACIONREF;
                solicituOT.Descripcion = prestacion.DESCRIPCION;
                solicituOT.CodMotivo = prestacion.CODMOTIVO ?? 0;
                solicituOT.EmailAlterno = prestacion.EMAILALTERNO;
                // Treated as an external request when the solicitant is not the employee.
                solicituOT.EsUsuarioExt = prestacion.CODEMPLEADO != prestacion.CODSOLICITANTE;
                solicituOT.Liquidar = prestacion.LIQUIDAR;
                solicituOT.CodTipoCesantia = prestacion.CODTIPOCES;
                solicituOT.CodMotivoCesantia = prestacion.CODMOTIVOCES;
                solicituOT.CodMotivoCambioRegimen = prestacion.CODMOTIVOCAMREG;
                solicituOT.CodRegimenParcial = prestacion.CODREGIMENPARCIAL;
                solicituOT.RegimenParcialFechaDesde = prestacion.RPFECHADESDE;
                solicituOT.RegimenParcialFechaHasta = prestacion.RPFECHAHASTA;
                // The PREOT_MXR_HW setting is passed through as text, with "0" as the default.
                var habilitaRegimenParcial = Motor.LeerConfiguracion2("PREOT_MXR_HW", "0");
                solicituOT.CodHabilitaRegimenParcial = habilitaRegimenParcial;
                solicituOT.FechaDeceso = prestacionInfo.FECHADECESO;
                // NUMVINCULACION.Value requires the prestación info to carry a vinculación.
                solicituOT.FechaRetiro = _prestacionOTBD.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.Value).RETIROFECHA;
                solicituOT.CtrlOT = prestacionPrc.ObtenerCtrlOT(solicituOT.CodTipoPrestacion, solicituOT.CodTipoTramite);

                // The representative is optional; without one the Represent fields keep their
                // defaults.
                PrestacionOTRepresenta_MPE representa = _prestacionOTBD.SeleccionarRepresentante(solicituOT.CodPrestacion);
                if (representa != null)
                {
                    solicituOT.Nombre1Represent = representa.NOMBRE1;
                    solicituOT.Nombre2Represent = representa.NOMBRE2;
                    solicituOT.Apellido1Represent = representa.APELLIDO1;
                    solicituOT.Apellido2Represent = representa.APELLIDO2;
                    solicituOT.CodParentescoRepresent = representa.CODPARENTESCO;
                    solicituOT.CodTipoDocumentoRepresent = representa.CODTIPODOCUMENTO;
                    solicituOT.NumDocumentoRepresent = representa.NUMDOCUMENTO;
                    solicituOT.NumeroTarjetaRepresent = representa.NUMTARJETAPROFESIONAL;
                    solicituOT.EsApoderado = representa.ESAPODERADO == "S";
                    solicituOT.EmailRepresent = representa.EMAIL;
                    solicituOT.TelefonoRepresent = representa.TELEFONO;
                    solicituOT.MovilRepresent = representa.MOVIL;
                    solicituOT.CodParentescoRepresent = representa.CODPARENTESCO;
                }

                // Only cesantías load the reference, SXM radicado and reclamation data;
                // RECLAMACIONANTERIOR "S" maps to true.
                if (solicituOT.EsCesantias)
                {
                    PrestacionOTCes_MPE presCes = _prestacionOTBD.SeleccionarPrestacionCes(procesoPrestacionOT.CODPRESTACION);
                    solicituOT.CodPrestacionRef = presCes.CODPRESTACIONREF ?? 0;
                    solicituOT.CodPrestacionSXM = presCes.CODPRESTACIONSXM ?? 0;
                    solicituOT.FechaRadicadoSXM = presCes.FECHARADICADOSXM;
                    solicituOT.NumRadicadoSXM = presCes.NUMRADICADOSXM;
                    solicituOT.ReclamacionAnterior = presCes.RECLAMACIONANTERIOR == "S" ? true : false;
                    solicituOT.FechaPagoSXM = presCes.FECHAPAGOREF;
                    solicituOT.ValorPagoSXM = presCes.VALORPAGOREF;
                }

                solicituOT.FechaPago = prestacion.FECHAPAGOREF;
                solicituOT.ValorPagado = prestacion.VALORPAGOREF;

                solicituOT.EsOrdenValido = prestacionPrc.EsOrdenValido(solicituOT.CodPrestacion);
                solicituOT.Suspendido = prestacionPrc.EsSuspendido(solicituOT.CodPrestacion);
                using (PEListaPrc pastPrc = new PEListaPrc(Motor))
                {
                    solicituOT.CertificaTexto = pastPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOSXMPRCER").FirstOrDefault()?.MENSAJE;
                    solicituOT.AutorizaTexto = pastPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOSXMPRAUT").FirstOrDefault()?.MENSAJE;
                }

                // PREOT_ESTHABOPC is a comma list compared with the state formatted "#0", so state
                // 7 matches the entry "7" with no decimals.
                var estados = Motor.LeerConfiguracion2EF("PREOT_ESTHABOPC", "0").Split(',');
                solicituOT.HabilitarTodasLasOpciones = estados.Contains(prestacion.CODESTADOPRESTACION.ToString("#0"));

                // Lógica DOCUMENTOS ASOCIADOS
                solicituOT.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREOT_HAB_OD", "N") == "S" ? true : false;
                // PREOT_EST_OD defaults to "3"; each entry must parse as decimal or the load
                // throws.
                var codEstOtroDoc = Motor.LeerConfiguracion2("PREOT_EST_OD", "3").Split(',').Select(s => decimal.Parse(s)).ToList();
                solicituOT.MostrarOtrosDocumentos = codEstOtroDoc.Contains(prestacion.CODESTADOPRESTACION);

                using (PrestacionPrc prestacionObsPrc = new PrestacionPrc(Motor))
                {
                    // Only observations flagged MOSTRARAEMPLEADO "S" reach the employee view; a
                    // null list stays null.
                    List<PrestacionObs_MPE> listaObservacion = prestacionObsPrc.SeleccionarObservacionLista(procesoPrestacionOT.CODPRESTACION); //Lógica OBSERVACION
                    solicituOT.ObservacionEmpleadoLista = listaObservacion?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
                }
            }

            return solicituOT;
        }

        /// <summary>
        /// Saves a request and moves it forward as Pendiente. It first requires the ACCHLSOL action
        /// for the current state and throws otherwise. In states 1 or 4 it picks the
        /// document-validation user, in state 5 the sustanciación user; other states pass empty
        /// users. Cesantías also send their PrestacionOTCes_MPE data with actualizarCes set, and
        /// the representative is always converted and passed along.
        /// </summary>
        public void GuardarSolicitud(SolicitudOTViewModel solicitud, bool esEditar = false)
        {

            using (var prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                //Valida al guardar que la prestación se encuentre en un artefacto donde exista la acción ACCHLSOL (Habilita la solicitud para poder guardar datos)
                ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHLSOL", true);

                PrestacionOTCes_MPE insertCes = null;
                bool actualizarCes = false;
                string usuarioDocumentos = string.Empty;
                string usuarioSustanciacion = string.Empty;

                var prestacion = prestacionOTPrc.SeleccionarPrestacionOT(solicitud.CodPrestacion);
                var codEstado = prestacion.CODESTADOPRESTACION;
                var esReconocimiento = 1 == prestacion.CODTIPOTRAMITE;
                var solicitudOT = _prestacionOTBD.TipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);

                if (1 == codEstado || 4 == codEstado) //Estados "FALLOS EN ASIGNACIÓN"  o "FALLOS SOLICITUD DEVUELTA"
                {
                    // Para que el proceso de ValidacionDocumentos cambie a "Pendiente Validación Documento"
                    usuarioDocumentos = ObtenerUsuarioDocumentos(solicitud.CodPrestacion, solicitud.CodTipoPrestacion);
                }
                if (5 == codEstado) //Estado FALLOS SOLICITUD EN SUSTANCIACIÓN
                {
                    // Para que el proceso sustanciacion entre en estado "Pendiente Sustanciación"
                    usuarioSustanciacion = ObtenerUsuarioAsignar(solicitud.CodPrestacion);
                }

                if (String.Equals(solicitudOT, "CES"))
                {
                    insertCes = ConvertAPrestacionCes(solicitud);
                    actualizarCes = true;
                }

                PrestacionOTRepresenta_MPE insertRepresenta = prestacionOTPrc.ConvertARepresenta(solicitud);

                TransaccionSiguientePaso(insertCes, solicitud.CodProcesoPrestacion, EnumEstadoPaso.Pendiente, actualizarCes, usuarioDocumentos, usuarioSustanciacion, insertRepresenta);
            }
        }

        /// <summary>
        /// Picks who validates documents: an explicit type-1 assignment wins when that user's
        /// INACTIVO is "N"; otherwise a user is drawn for role "ValidarSXM-{tipo}-{tramite}" in
        /// role group 2, so type 12 and tramite 4 give "ValidarSXM-12-4". No user for the role
        /// throws.
        /// </summary>
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPrestacion)
        {
            //ASIGNAR POR INTERVINIENTE
            var asigDocumento = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 1);
            if (asigDocumento != null && asigDocumento.CODASIGNACION == 1)
            {
                var usuario = UsuariosSED(asigDocumento.USUARIO);
                if (usuario.INACTIVO == "N")
                    return asigDocumento.USUARIO;
            }

            //ASIGNAR POR ROL Y GRUPO DE ROL
            var modelPrestacion = SeleccionarPrestacionOT(codPrestacion);
            string rol = string.Format("ValidarSXM-{0}-{1}", codTipoPrestacion, modelPrestacion.CODTIPOTRAMITE);
            const string objeto = "U";//Usuario
            var grupoRol = new List<decimal> { 2 };//Master Rol
            var usuarioResp = _prestacionOTBD.ObtenerUsuarioAsignar(rol, objeto, grupoRol, 1);

            if (string.IsNullOrWhiteSpace(usuarioResp))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rol + ".");

            return usuarioResp;
        }

        /// <summary>
        /// Same SXMESTEFE alias check as the two-argument overload, but on the given Motor with its
        /// own PrestacionOTBD (the local shadows the field), and it throws instead of returning
        /// false when retornarError is true.
        /// </summary>
        public bool ValidarEstadoEfecto(Motor motor, decimal codPrestacion, string codEntrada, bool retornarError)
        {
            using (var prestacionPrc = new PrestacionPrc(motor))
            using (PrestacionOTBD _prestacionOTBD = new PrestacionOTBD(motor))
            {
                var prestacion = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var alisas = prestacionPrc.SeleccionarAlias("SXMESTEFE", codEntrada);

                if (alisas == null)
                    throw new ApplicationException("Debe parametrizar el alias SXMESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");

                var configuracion = alisas.CODSALIDA.Split(',');

                bool existe = configuracion.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());

                if (!existe && retornarError)
                    throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");

                return existe;
            }
        }

        /// <summary>
        /// Fails the save unless the SXM document check finds the required documents for this type,
        /// tramite and the two flags.
        /// </summary>
        public void ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite, bool tramAntiguo, bool docConyugue)
        {
            bool existe = _sxmBD.ValidarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite, tramAntiguo, docConyugue);
            if (!existe) throw new ApplicationException("Debe incluir los documentos obligatorios.");
        }

        /// <summary>
        /// Copies the SXM request fields into a cesantías row; ReclamacionAnterior becomes "S" or
        /// "N". CODESTADOPRESTACION is left for TransaccionSiguientePaso to set.
        /// </summary>
        public PrestacionOTCes_MPE ConvertAPrestacionCes(SolicitudOTViewModel solicitud)
        {
            PrestacionOTCes_MPE model = new PrestacionOTCes_MPE()
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODPRESTACIONREF = solicitud.CodPrestacionRef,
                NUMERORADICADOREF = solicitud.NumRadicado,
                FECHARADICADOREF = solicitud.FechaRadicado,
                NUMEROACTOREF = solicitud.NumActo,
                FECHAACTOREF = solicitud.FechaActo,
                FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
                FECHAPAGOREF = solicitud.FechaPago,
                VALORPAGOREF = solicitud.ValorPagado,
                CODMOTIVO = solicitud.CodMotivo,
                DESCRIPCION = solicitud.Descripcion,
                NUMCUENTA = solicitud.NumCuenta,
                CODBANCO = solicitud.CodBanco,
                CODCUENTATIPO = solicitud.CodCuentaTipo,
                EMAILALTERNO = solicitud.EmailAlterno,
                CODTIPOCES = solicitud.CodTipoCesantia,
                CODMOTIVOCES = solicitud.CodMotivoCesantia,
                NUMRADICADOSXM = solicitud.NumRadicadoSXM,
                FECHARADICADOSXM = solicitud.FechaRadicadoSXM,
                CODPRESTACIONSXM = solicitud.CodPrestacionSXM,
                RECLAMACIONANTERIOR = solicitud.ReclamacionAnterior ? "S" : "N"
            };
            return model;
        }

        /// <summary>
        /// Advances one process row. The next action is found from the row's step, the prestación's
        /// current state and estadoPaso. With an action, the cesantías row takes the next state and
        /// a next process row is built; if the newest recorded row already has that step and state
        /// nothing is written, so a repeated submit does nothing. Without an action the write still
        /// runs, passing null as the next row.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionOTCes_MPE prestacionCes, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso,
                                             bool actualizarCes = false, string usuarioDocumentos = null, string usuarioSustanciacion = null, PrestacionOTRepresenta_MPE representante = null
                                             )
        {
            ProcesoPrestacionOT_MPE kProcesoPrestacionOT_MPE = null;

            // The enum's numeric value is what is passed to the data layer as the step state.
            decimal codEstadoPaso = (decimal)estadoPaso;
            ProcesoPrestacionOT_MPE procesoPrestacionOT_MPE = ProcesoPrestacion(codProcesoPrestacion);
            ProcesoAccionSM_MPE procesoAccion = SeleccionarProcesoAccion(procesoPrestacionOT_MPE.CODPRESTACION, procesoPrestacionOT_MPE.CODPROCESOPASO, estadoPaso);

            if (procesoAccion != null)
            {
                if (prestacionCes != null) prestacionCes.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACIONSTE;

                kProcesoPrestacionOT_MPE = new ProcesoPrestacionOT_MPE()
                {
                    CODPRESTACION = procesoPrestacionOT_MPE.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSTE,
                    CODESTADOPASO = procesoAccion.CODESTADOPASOSTE,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACIONSTE
                };

                var listaPasos = _prestacionOTBD.SeleccionarProcesoPrestacion(procesoPrestacionOT_MPE.CODPRESTACION);
                var ultimoPaso = listaPasos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                // The duplicate guard compares only step and prestación state of the newest row,
                // not its step state.
                if (ultimoPaso.CODPROCESOPASO == kProcesoPrestacionOT_MPE.CODPROCESOPASO && ultimoPaso.CODESTADOPRESTACION == kProcesoPrestacionOT_MPE.CODESTADOPRESTACION)
                    return; // Evitar ingreso duplicado

            }

            _prestacionOTBD.TransaccionSiguientePasoSXM(
                prestacionCes,
                codProcesoPrestacion,
                codEstadoPaso,
                kProcesoPrestacionOT_MPE,
                actualizarCes,
                usuarioDocumentos,
                usuarioSustanciacion,
                representante
                );
        }

        /// <summary>
        /// Full overload used by approval and MoverASiguientePaso. soloSED overrides the found
        /// action to step 5 and state 12 before anything reads it. Cesantías get the action's next
        /// state, while pensión and auxilio rows get its CODESTADOPRESTACION; the duplicate guard
        /// and the null-action path match the short overload, and the remaining arguments go
        /// through to PrestacionOTBD.TransaccionSiguientePaso.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionOTCes_MPE prestacionCes, PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE prestacionAux, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso,
                                             bool actualizarCes = false, bool actualizarPen = false, bool actualizarAux = false, bool actualizarEstadoPrestacion = true, bool actualizarRadicado = false, bool esFallo = false, bool actualizarCronograma = false, bool actualizarMensajePago = false,
                                             string usuarioDocumentos = null, string usuarioSustanciacion = null, string usuarioGALBEDEX = null, string observacion = null, string cronograma = null, string mensajePago = null, PrestacionOTRepresenta_MPE representante = null, PrestacionOTFallo_MPE fallo = null,
                                             decimal? valorPago = null, string usuarioPagoGALBEDEX = null, DateTime? fechaDeceso = null, PensionSustitucion_MPE sustitucion = null, bool insertarNotificacion = false, decimal? codActo = null, string respuestaNegada = "N",
                                             bool soloSED = false)
        {
            ProcesoPrestacionOT_MPE kProcesoPrestacionOT_MPE = null;

            decimal codEstadoPaso = (decimal)estadoPaso;
            ProcesoPrestacionOT_MPE procesoPrestacionOT_MPE = ProcesoPrestacion(codProcesoPrestacion);
            ProcesoAccionSM_MPE procesoAccion = SeleccionarProcesoAccion(procesoPrestacionOT_MPE.CODPRESTACION, procesoPrestacionOT_MPE.CODPROCESOPASO, estadoPaso);

            if (soloSED && procesoAccion != null)
            {
                // The override applies only when an action exists; with none, soloSED has no
                // effect.
                procesoAccion.CODPROCESOPASOSTE = 5;
                procesoAccion.CODESTADOPRESTACIONSTE = 12;
            }
            if (procesoAccion != null)
            {
                if (prestacionCes != null) prestacionCes.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACIONSTE;
                if (prestacionPen != null) prestacionPen.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                if (prestacionAux != null) prestacionAux.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;

                kProcesoPrestacionOT_MPE = new ProcesoPrestacionOT_MPE()
                {
                    CODPRESTACION = procesoPrestacionOT_MPE.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSTE,
                    CODESTADOPASO = procesoAccion.CODESTADOPASOSTE,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACIONSTE
                };

                var listaPasos = SeleccionarProcesoPrestacion(procesoPrestacionOT_MPE.CODPRESTACION);
                var ultimoPaso = listaPasos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

                if (ultimoPaso.CODPROCESOPASO == kProcesoPrestacionOT_MPE.CODPROCESOPASO && ultimoPaso.CODESTADOPRESTACION == kProcesoPrestacionOT_MPE.CODESTADOPRESTACION)
                    return; // Evitar ingreso duplicado
            }

            _prestacionOTBD.TransaccionSiguientePaso(
                prestacionCes,
                prestacionPen,
                prestacionAux,
                codProcesoPrestacion,
                codEstadoPaso,
                kProcesoPrestacionOT_MPE,
                actualizarCes,
                actualizarPen,
                actualizarAux,
                actualizarEstadoPrestacion,
                actualizarRadicado,
                esFallo,
                actualizarCronograma,
                actualizarMensajePago,
                usuarioDocumentos,
                usuarioSustanciacion,
                usuarioGALBEDEX,
                observacion,
                cronograma,
                mensajePago,
                representante,
                fallo,
                valorPago,
                usuarioPagoGALBEDEX,
                fechaDeceso,
                sustitucion,
                insertarNotificacion,
                codActo
                );
        }

        /// <summary>
        /// Reads a single process row by its code.
        /// </summary>
        public ProcesoPrestacionOT_MPE ProcesoPrestacion(decimal codProcesoPrestacion) { return _prestacionOTBD.ProcesoPrestacion(codProcesoPrestacion); }

        /// <summary>
        /// The action key is step, current prestación state and step state; a missing prestación
        /// throws, and callers treat a null action as no transition.
        /// </summary>
        public ProcesoAccionSM_MPE SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPaso estadoPaso)
        {
            PrestacionOT_VPE prestacionOT_VPE = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            if (prestacionOT_VPE == null)
                throw new ApplicationException("No se encontro una prestación para definir el siguiente paso");

            return _prestacionOTBD.SeleccionarProcesoAccion(codProcesoPaso, prestacionOT_VPE.CODESTADOPRESTACION, (decimal)estadoPaso);
        }

        #endregion

        #region Beneficiarios Sanción Mora

        /// <summary>
        /// Inserts a beneficiary after an insert-permission check. For non-cesantías it builds
        /// NOMBRECOMPLETO from the name parts, skipping blank middle parts: "ANA", "", "PEREZ",
        /// "GOMEZ" gives "ANA PEREZ GOMEZ"; the representative name is built the same way unless
        /// RPTENOMBRE1 is "NA".
        /// </summary>
        public void GuardarBeneficiario(PrestacionOTBeneficiario beneficiario, string tipo = "")
        {
            PrestacionPrc.ValidarPermiso(Motor, "SXMBeniciario", "I");

            // CALCULAR NOMBRE COMPLETO DEL BENEFICIARIO
            if (tipo != "CES") //Las cesantías no guardan datos en nombrecompleto y rpntenombrecompleto
            {
                beneficiario.NOMBRECOMPLETO = beneficiario.NOMBRE1;
                beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.NOMBRE2) ? string.Empty : " " + beneficiario.NOMBRE2;
                beneficiario.NOMBRECOMPLETO = beneficiario.NOMBRECOMPLETO + " " + beneficiario.APELLIDO1;
                beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.APELLIDO2) ? string.Empty : " " + beneficiario.APELLIDO2;

                // CALCULAR NOMBRE COMPLETO DEL RESPETIVO BENEFICIARIO
                if (beneficiario.RPTENOMBRE1 != "NA")
                {
                    beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRE1;
                    beneficiario.RPTENOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.RPTENOMBRE2) ? string.Empty : " " + beneficiario.RPTENOMBRE2;
                    beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRECOMPLETO + " " + beneficiario.RPTEAPELLIDO1;
                    beneficiario.RPTENOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.RPTEAPELLIDO2) ? string.Empty : " " + beneficiario.RPTEAPELLIDO2;
                }
            }

            _prestacionOTBD.InsertarBeneficiario(beneficiario);
        }

        /// <summary>
        /// Beneficiaries of a prestación as stored, with no filtering.
        /// </summary>
        public List<PrestacionOTBeneficiario_M> CargarBeneficiarios(decimal codPrestacion)
        {
            List<PrestacionOTBeneficiario_M> beneficiarios = _prestacionOTBD.CargarBeneficiarios(codPrestacion);
            return beneficiarios;
        }

        #endregion

        #region llamar_SP

        /// <summary>
        /// Reads the prestación view row used by most checks in this class.
        /// </summary>
        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
        }

        #endregion

        #region ValidarSXM

        /// <summary>
        /// Fills the validation filter after a read-permission check. The FiltroSXMValDoc
        /// permission call serves as a test: if it throws, opcionParaUsuario becomes true and is
        /// passed to the query. TipoConsulta "G" uses the ESTGES states, "C" ESTCON and "T" both;
        /// any other value queries with an empty state list.
        /// </summary>
        public void CargarFiltro(PrestacionSXMFiltroViewModel filtro)
        {
            PrestacionPrc.ValidarPermiso(Motor, "ValidarSXMDoc", "S");

            bool opcionParaUsuario;
            try
            {
                Motor.Seguridad.Permiso("FiltroSXMValDoc", "S");
                opcionParaUsuario = false;
            }
            catch
            {
                opcionParaUsuario = true;
            }

            var estadosGestion = ObtenerListaDecimal(Motor, "ESTGES", "0");
            var estadosConcilia = ObtenerListaDecimal(Motor, "ESTCON", "0");

            var lista = new List<decimal>();
            if (filtro.TipoConsulta == "G") lista = estadosGestion;
            else if (filtro.TipoConsulta == "C") lista = estadosConcilia;
            else if (filtro.TipoConsulta == "T")
            {
                // AddRange extends the estadosGestion list itself; both lists come freshly built
                // from ObtenerListaDecimal, so nothing shared is altered.
                lista = estadosGestion;
                lista.AddRange(estadosConcilia);
            }

            filtro.FiltroLista = _sxmBD.CargarFiltro(filtro, opcionParaUsuario, lista);
        }

        /// <summary>
        /// Process rows of a prestación; callers order them by CODPROCESOPRESTACION to find the
        /// newest.
        /// </summary>
        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion) { return _prestacionOTBD.SeleccionarProcesoPrestacion(codPrestacion); }

        #endregion

        #region MasDetalleValidacion

        /// <summary>
        /// Same read as SeleccionarPrestacionOT.
        /// </summary>
        public PrestacionOT_VPE SeleccionarPrestacionSXM(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
        }

        /// <summary>
        /// Refreshes only the employee data of an existing SXM view model.
        /// </summary>
        public void CargarSolicitudHW(SolicitudSXMViewModel solicitud)
        {
            solicitud.DatosEmpleado = SeleccionarEmpleadoOT(solicitud.CodPrestacion);
        }

        /// <summary>
        /// SXM variant of CargarSolicitud: checks PrestacionSXM read permission and ownership the
        /// same way, maps the same fields plus ObservacionEmbargo, reads PRESXM_* settings and the
        /// SOOTPR message codes, and in states 3 and 111 also loads embargos, negation motives and
        /// prescription data.
        /// </summary>
        public SolicitudSXMViewModel CargarSolicitudHW(decimal codProceso, UsuarioExterno_M usuarioExterno = null)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionSXM", "S");
            SolicitudSXMViewModel solicitudViewModel = new SolicitudSXMViewModel() { CodProcesoPrestacion = codProceso };

            using (PrestacionOTPrc prestacionPrc = new PrestacionOTPrc(Motor))
            {
                ProcesoPrestacionOT_MPE procesoPrestacionOT = prestacionPrc.SeleccionarProcesoPrestacionOT(codProceso);
                PrestacionOT_VPE prestacion = _prestacionOTBD.SeleccionarPrestacionOT(procesoPrestacionOT.CODPRESTACION);
                PrestacionInfo_MPE prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(procesoPrestacionOT.CODPRESTACION);

                if (Validar.EsNumero(Motor.Certificado.Usuario))
                {
                    decimal usuario = 0;
                    if (usuarioExterno != null) usuario = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
                    else usuario = Convert.ToDecimal(Motor.Certificado.Usuario);
                    if (prestacion.CODEMPLEADO != usuario)
                        throw new ApplicationException("Usuario no Autorizado.");
                }

                TipoPrestacionOT_MPE tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION);
                string tipoPre = prestacionPrc.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
                TipoOTXTipoTramite_MPE codHomologoPensionadoXCodTipoPrestacion = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);

                solicitudViewModel.DatosEmpleado = SeleccionarEmpleadoOT(procesoPrestacionOT.CODPRESTACION);
                solicitudViewModel.DatosEmpleado.FechaPosesion = prestacionPrc.ObtenerFechaPosesion(prestacion.CODPRESTACION);
                solicitudViewModel.DatosEmpleado.CodDane = prestacionPrc.ObtenerCodigoDane(prestacionInfo.CODDEPENDENCIA);

                solicitudViewModel.CodCertificado = prestacion.NUMCERTIFICADO ?? 0;
                solicitudViewModel.DiasCotizado = prestacion.DIASCOTIZADOS ?? 0;
                solicitudViewModel.TotalSemanasCotizadas = prestacion.DIASCOTIZADOS == null ? 0 : Math.Round(prestacion.DIASCOTIZADOS.Value / 7, 2);
                solicitudViewModel.CodPrestacion = procesoPrestacionOT.CODPRESTACION;
                solicitudViewModel.CodEstadoPrestacion = procesoPrestacionOT.CODESTADOPRESTACION;
                solicitudViewModel.CodTipoTramite = prestacion.CODTIPOTRAMITE;
                solicitudViewModel.CodTipoPrestacion = tipoPrestacion.CODTIPOPRESTACION;
                solicitudViewModel.CodTipoPrestacionPadre = tipoPrestacion.CODTIPOPRESTACIONPADRE.Value;
                solicitudViewModel.CodTipoPrestacionHomologo = tipoPrestacion.CODHOMOLOGO == null ? 0 : tipoPrestacion.CODHOMOLOGO.Value;
                solicitudViewModel.CodTipoPrestacionHomologoPensionado = codHomologoPensionadoXCodTipoPrestacion?.CODHOMOLOGOPENSIONADO ?? 0;
                solicitudViewModel.CodProcesoPrestacion = codProceso;
                solicitudViewModel.EsCesantias = tipoPre == "CES";
                solicitudViewModel.EsPension = tipoPre == "PEN";
                solicitudViewModel.EsAuxilio = tipoPre == "AUX";
                solicitudViewModel.TipoPre = tipoPre;
                solicitudViewModel.EsFallo = 1 == prestacion.CODTIPOTRAMITE;
                solicitudViewModel.EsReliquidacion = 3 == prestacion.CODTIPOTRAMITE;
                solicitudViewModel.EsAjuste = 6 == prestacion.CODTIPOTRAMITE;
                solicitudViewModel.EsAjusteCesantia = 2 == prestacion.CODTIPOTRAMITE;
                solicitudViewModel.CodBanco = prestacion.CODBANCO;
                solicitudViewModel.CodCuentaTipo = prestacion.CODCUENTATIPO;
                solicitudViewModel.NumCuenta = prestacion.NUMCUENTA;
                solicitudViewModel.EmailAlterno = prestacion.EMAILALTERNO;
                solicitudViewModel.NumRadicado = prestacion.NUMERORADICADOREF;
                solicitudViewModel.FechaRadicado = prestacion.FECHARADICADOREF;
                solicitudViewModel.NumActo = prestacion.NUMEROACTOREF;
                solicitudViewModel.FechaActo = prestacion.FECHAACTOREF;
                solicitudViewModel.FechaNotificacion = prestacion.FECHANOTIFICACIONREF;
                solicitudViewModel.Descripcion = prestacion.DESCRIPCION;
                solicitudViewModel.CodMotivo = prestacion.CODMOTIVO ?? 0;
                solicitudViewModel.EmailAlterno = prestacion.EMAILALTERNO;
                solicitudViewModel.EsUsuarioExt = prestacion.CODEMPLEADO != prestacion.CODSOLICITANTE;
                solicitudViewModel.Liquidar = prestacion.LIQUIDAR;
                solicitudViewModel.ObservacionEmbargo = prestacion.OBSERVACIONEMBARGO;
                solicitudViewModel.CodTipoCesantia = prestacion.CODTIPOCES;
                solicitudViewModel.CodMotivoCesantia = prestacion.CODMOTIVOCES;
                solicitudViewModel.CodMotivoCambioRegimen = prestacion.CODMOTIVOCAMREG;
                solicitudViewModel.CodRegimenParcial = prestacion.CODREGIMENPARCIAL;
                solicitudViewModel.RegimenParcialFechaDesde = prestacion.RPFECHADESDE;
                solicitudViewModel.RegimenParcialFechaHasta = prestacion.RPFECHAHASTA;
                var habilitaRegimenParcial = Motor.LeerConfiguracion2("PRESXM_MXR_HW", "0");
                solicitudViewModel.CodHabilitaRegimenParcial = habilitaRegimenParcial;
                solicitudViewModel.FechaDeceso = prestacionInfo.FECHADECESO;
                solicitudViewModel.FechaRetiro = _prestacionOTBD.SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.Value).RETIROFECHA;
                solicitudViewModel.CtrlOT = prestacionPrc.ObtenerCtrlOT(solicitudViewModel.CodTipoPrestacion, solicitudViewModel.CodTipoTramite);

                PrestacionOTRepresenta_MPE representa = _prestacionOTBD.SeleccionarRepresentante(solicitudViewModel.CodPrestacion);
                if (representa != null)
                {
                    solicitudViewModel.Nombre1Represent = representa.NOMBRE1;
                    solicitudViewModel.Nombre2Represent = representa.NOMBRE2;
                    solicitudViewModel.Apellido1Represent = representa.APELLIDO1;
                    solicitudViewModel.Apellido2Represent = representa.APELLIDO2;
                    solicitudViewModel.CodParentescoRepresent = representa.CODPARENTESCO;
                    solicitudViewModel.CodTipoDocumentoRepresent = representa.CODTIPODOCUMENTO;
                    solicitudViewModel.NumDocumentoRepresent = representa.NUMDOCUMENTO;
                    solicitudViewModel.NumeroTarjetaRepresent = representa.NUMTARJETAPROFESIONAL;
                    solicitudViewModel.EsApoderado = representa.ESAPODERADO == "S";
                    solicitudViewModel.EmailRepresent = representa.EMAIL;
                    solicitudViewModel.TelefonoRepresent = representa.TELEFONO;
                    solicitudViewModel.MovilRepresent = representa.MOVIL;
                    solicitudViewModel.CodParentescoRepresent = representa.CODPARENTESCO;
                }

                if (solicitudViewModel.EsCesantias)
                {
                    PrestacionOTCes_MPE presCes = _prestacionOTBD.SeleccionarPrestacionCes(procesoPrestacionOT.CODPRESTACION);
                    solicitudViewModel.CodPrestacionRef = presCes.CODPRESTACIONREF ?? 0;
                    solicitudViewModel.CodPrestacionSXM = presCes.CODPRESTACIONSXM ?? 0;
                    solicitudViewModel.FechaRadicadoSXM = presCes.FECHARADICADOSXM;
                    solicitudViewModel.NumRadicadoSXM = presCes.NUMRADICADOSXM;
                    solicitudViewModel.ReclamacionAnterior = presCes.RECLAMACIONANTERIOR == "S" ? true : false;
                }

                solicitudViewModel.FechaPago = prestacion.FECHAPAGOREF;
                solicitudViewModel.ValorPagado = prestacion.VALORPAGOREF;

                solicitudViewModel.EsOrdenValido = prestacionPrc.EsOrdenValido(solicitudViewModel.CodPrestacion);
                solicitudViewModel.Suspendido = prestacionPrc.EsSuspendido(solicitudViewModel.CodPrestacion);
                using (PEListaPrc pastPrc = new PEListaPrc(Motor))
                {
                    solicitudViewModel.CertificaTexto = pastPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRCER")?.FirstOrDefault()?.MENSAJE;
                    solicitudViewModel.AutorizaTexto = pastPrc.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SOOTPRAUT")?.FirstOrDefault()?.MENSAJE;
                }

                var estados = Motor.LeerConfiguracion2EF("PRESXM_ESTHABOPC", "0").Split(',');
                solicitudViewModel.HabilitarTodasLasOpciones = estados.Contains(prestacion.CODESTADOPRESTACION.ToString("#0"));

                // Lógica DOCUMENTOS ASOCIADOS
                solicitudViewModel.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PRESXM_HAB_OD", "N") == "S" ? true : false;
                var codEstOtroDoc = Motor.LeerConfiguracion2("PRESXM_EST_OD", "3").Split(',').Select(s => decimal.Parse(s)).ToList();
                solicitudViewModel.MostrarOtrosDocumentos = codEstOtroDoc.Contains(prestacion.CODESTADOPRESTACION);

                //Lógica OBSERVACION
                using (PrestacionPrc prestacionObsPrc = new PrestacionPrc(Motor))
                {
                    List<PrestacionObs_MPE> listaObservacion = prestacionObsPrc.SeleccionarObservacionLista(procesoPrestacionOT.CODPRESTACION);
                    solicitudViewModel.ObservacionEmpleadoLista = listaObservacion?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
                }

                solicitudViewModel.NumeroDocumento = prestacionInfo.NUMDOCUMENTO;
                solicitudViewModel.DatosRegistraduria = new DatosEmpleadoRegSXM();
                // Embargos, negation motives and prescription data are loaded only in these two
                // states; elsewhere DatosRegistraduria stays an empty object.
                if (solicitudViewModel.CodEstadoPrestacion == 3 || solicitudViewModel.CodEstadoPrestacion == 111) //verificar registraduria. Estados "Pendiente gestión consulta de embargos" y "Pendiente gestión compulsación SED"
                {
                    // UsaBDFOMAG "S" reads embargos from the local database; any other value calls
                    // the configured API, run synchronously through Task.Run and GetResult, and a
                    // null response leaves ListaEmbargos as it was.
                    var usaBdGalbedex = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                    if (usaBdGalbedex == "S")
                    {
                        solicitudViewModel.ListaEmbargos = _sxmBD.ObtenerEmbargosXNumDocumento(solicitudViewModel.NumeroDocumento);
                    }
                    else
                    {
                        var conexion = ClienteApiGALBEDEX.ConexionApi(Motor);
                        // A missing API connection stops the load with an error.
                        if (conexion == null) throw new ApplicationException("No se encontró conexión para usar API");
                        var urlBase = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];
                        List<InformacionEmbargosSXM> response = null;
                        Task.Run(async () =>
                        {
                            response = await ClienteApiGALBEDEX.ConsumirApiConfigurada<List<InformacionEmbargosSXM>, string>(MetodosHttpEnum.Get, "", Motor, urlBase, "FMSXM_CargarSXMEmbargos", null, $"numDocumento={solicitudViewModel.NumeroDocumento}");
                        }).GetAwaiter().GetResult();
                        if (response != null)
                        {
                            solicitudViewModel.ListaEmbargos = response;
                        }                        
                    }                 

                    // TieneEmbargos reads ListaEmbargos directly, so the list must be non-null by
                    // this point.
                    solicitudViewModel.TieneEmbargos = solicitudViewModel.ListaEmbargos.Any();

                    solicitudViewModel.ListaMotivoNegacion = _sxmBD.ObtenerMotivoNegacionSXM().Select(m => new SelectListItem { Value = m.CODMOTIVONEGACION.ToString(), Text = m.MOTIVONEGACION }).ToList();
                    // An empty-valued "Seleccionar" entry goes first so the form starts with no
                    // motive chosen.
                    solicitudViewModel.ListaMotivoNegacion.Insert(0, new SelectListItem { Value = "", Text = "Seleccionar" });

                    // The reference economic prestación and its SXM cesantías rows are gathered,
                    // and null results are dropped before the prescription loop.
                    solicitudViewModel.PrestacionPrescripcion.Add(_sxmBD.ObtenerPrestacionEconomicaREF(solicitudViewModel.CodPrestacionRef));
                    solicitudViewModel.PrestacionPrescripcion.AddRange(_sxmBD.ObtenerPrestacionSXMCesREF(solicitudViewModel.CodPrestacionRef));
                    solicitudViewModel.PrestacionPrescripcion = solicitudViewModel.PrestacionPrescripcion.Where(x => x != null).ToList();
                    foreach (var item in solicitudViewModel.PrestacionPrescripcion)
                    {
                        if (item == null)
                            continue;
                        // Prescription date is 70 business days after radicado, moved to the next
                        // business day, plus three years; a row counts as prescribed once that
                        // moment is before now, and a missing radicado gives "No".
                        item.FechaPrescribe = CalcularFechaFinal(item.FechaRadicado);
                        if (item.FechaPrescribe.HasValue && item.FechaPrescribe < DateTime.Now)
                            item.Prescribio = "Si";
                        else
                            item.Prescribio = "No";
                    }
                    solicitudViewModel.Prescrita = solicitudViewModel.PrestacionPrescripcion.Any(x => x.Prescribio == "Si");
                }
            }

            return solicitudViewModel;
        }

        /// <summary>
        /// Prescription horizon: steps day by day from fechaInicial counting business days of
        /// calendar 1 until 70, moves forward at least one more day to the next business day, then
        /// adds three calendar years with no business-day check. If no day in the range is listed
        /// as non-business, the result is day 71 after the start, three years later. Null input
        /// gives null.
        /// </summary>
        public DateTime? CalcularFechaFinal(DateTime? fechaInicial)
        {
            if (!fechaInicial.HasValue)
            {
                return null;
            }

            var fechaActual = fechaInicial.Value.Date;
            var diasHabiles = 0;

            while (diasHabiles < 70)
            {
                fechaActual = fechaActual.AddDays(1);

                // One database query per day stepped, so a 70-business-day span costs around a
                // hundred queries.
                if (DiasNoHabiles(1, fechaActual, fechaActual) == 0)
                {
                    diasHabiles++;
                }
            }

            // The do-while advances even when the day after the 70th business day is itself a
            // business day, so the earliest result is that following day.
            do
            {
                fechaActual = fechaActual.AddDays(1);
            } while (DiasNoHabiles(1, fechaActual, fechaActual)>0);

            return fechaActual.AddYears(3);
        }

        /// <summary>
        /// Counts non-business rows of CalendarioDet_TH for a calendar between two dates, both ends
        /// included by BETWEEN; the date helpers pass the same date twice to ask whether a single
        /// day is non-business (count &gt; 0).
        /// </summary>
        public int DiasNoHabiles(decimal CodCalendario, DateTime? FechaIni, DateTime FechaFin)
        {
            using (IDbConnection _cnn = Motor.CrearConnection())
            using (IDbCommand _cmm = Motor.CrearCommand(_cnn))
            {
                // Values go in through Motor parameters, not into the SQL text.
                _cmm.CommandText = @"Select Count(*) From CalendarioDet_TH  " +
                                   @"WHERE CodCalendario=" + Motor.CrearParam(_cmm, "CodCalendario") +
                                   @" AND FechaNoHabil between " + Motor.CrearParam(_cmm, "FechaIni",DbType.DateTime) + " and " + Motor.CrearParam(_cmm, "FechaFin",DbType.DateTime);

                Motor.ValorParam(_cmm, "CodCalendario", CodCalendario);
                Motor.ValorParam(_cmm, "FechaIni", FechaIni);
                Motor.ValorParam(_cmm, "FechaFin", FechaFin);

                // The scalar result is turned into text and parsed back as int.
                return int.Parse(Motor.LeerEscalar(_cmm).ToString());
            }
        }

        /// <summary>
        /// Applies a reviewer's decision. The four strings act as flags by being non-blank.
        /// Rejections whose rechazar contains "2" take the observation from the chosen negation
        /// motive; approval runs ValidarAprobacion; returns and rejections need an observation; an
        /// open escalation blocks everything. Accepting also picks the sustanciación user and
        /// stamps radicado number and date. After the transition an e-mail goes out, and its
        /// failure is logged, not thrown.
        /// </summary>
        public void AprobarSolicitud(SolicitudOTViewModel solicitud, string aceptar, string devolver, string aprobar, string rechazar)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                PrestacionOTCes_MPE prestacionCes = null;
                PrestacionOTPen_MPE prestacionPen = null;
                PrestacionOTAux_MPE prestacionAux = null;
                string usuarioGALBEDEX = string.Empty;
                string numRadicado = string.Empty;
                bool actualizarRadicado = false;
                DateTime? fechaRadicado = null;
                DateTime? fechaDeceso = null;

                PrestacionPrc.ValidarPermiso(Motor, "SXMAprobar", "U");
                string tipoPre = _prestacionOTBD.TipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);

                if (!string.IsNullOrEmpty(rechazar) && rechazar.Contains("2"))
                {
                    // The motive text replaces any typed observation, which can also satisfy the
                    // observation check that follows.
                    var observacion = _sxmBD.ObtenerMotivoNegacionSXMXCod(solicitud.CodMotivoNegacion);
                    solicitud.Observacion = observacion.MOTIVONEGACION;
                }
                if (!string.IsNullOrWhiteSpace(aprobar)) ValidarAprobacion(solicitud.CodPrestacion);
                if ((!string.IsNullOrWhiteSpace(devolver) || !string.IsNullOrWhiteSpace(rechazar)) && string.IsNullOrWhiteSpace(solicitud.Observacion?.Trim())) throw new ApplicationException("Si esta devolviendo o rechazando la solicitud, es obligatoria la observación");

                ValidarSiTieneEscalamiento(solicitud.CodPrestacion);

                EnumEstadoPaso estadoPaso = EnumEstadoPaso.Pendiente;
                // Rechazar overrides devolver, which overrides Pendiente: both filled gives
                // Rechazado.
                estadoPaso = !string.IsNullOrWhiteSpace(devolver) ? EnumEstadoPaso.Correcciones : estadoPaso;
                estadoPaso = !string.IsNullOrWhiteSpace(rechazar) ? EnumEstadoPaso.Rechazado : estadoPaso;
                //si la prestación es aceptada se le asigna radicado, y se selecciona el usuario a asignar
                if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    // The user is resolved first, then the radicado date (today or the next
                    // business day) feeds the radicado number.
                    usuarioGALBEDEX = ObtenerUsuarioAsignar(solicitud.CodPrestacion);
                    fechaRadicado = ObtenerFechaRadicado();
                    numRadicado = ObtenerNumeroRadicado(solicitud.CodPrestacion, (DateTime)fechaRadicado);
                    actualizarRadicado = true;
                }
                //Asignar radicado si es aceptada
                if (tipoPre == "CES")
                {
                    // Only the model matching the prestación kind is built; without acceptance it
                    // carries an empty radicado and a null date, and actualizarRadicado stays
                    // false.
                    prestacionCes = new PrestacionOTCes_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = numRadicado,
                        FECHARADICADO = fechaRadicado,
                    };
                }
                else if (tipoPre == "PEN")
                {
                    prestacionPen = new PrestacionOTPen_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = numRadicado,
                        FECHARADICADO = fechaRadicado,
                    };

                    // Pensions also send the death date from the form.
                    fechaDeceso = solicitud.FechaDeceso;
                }
                else if (tipoPre == "AUX")
                {
                    prestacionAux = new PrestacionOTAux_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = numRadicado,
                        FECHARADICADO = fechaRadicado,
                    };
                }

                // Substitution data is sent only for pension type 17 in a PRESXM_APRFIN_ES state;
                // otherwise null is passed.
                PensionSustitucion_MPE pensionSustitucion = ModeloSustitucion(solicitud.PensionSustitucion, solicitud.CodPrestacion, solicitud.EsPension, solicitud.CodTipoPrestacion, solicitud.CodEstadoPrestacion);

                TransaccionSiguientePaso(
                        prestacionCes,
                        prestacionPen,
                        prestacionAux,
                        solicitud.CodProcesoPrestacion,
                        estadoPaso,
                        actualizarCes: false,
                        actualizarPen: false,
                        actualizarAux: false,
                        actualizarEstadoPrestacion: true,
                        actualizarRadicado: actualizarRadicado,
                        esFallo: false,
                        usuarioSustanciacion: usuarioGALBEDEX,
                        usuarioDocumentos: null,
                        actualizarCronograma: false,
                        actualizarMensajePago: false,
                        observacion: solicitud.Observacion,
                        fechaDeceso: fechaDeceso,
                        sustitucion: pensionSustitucion
                    );

                // The e-mail runs after the transition, so ObtenerCorreoPlantilla sees the new
                // state; failures are stored through InsertarPrestacionError and the decision
                // stays recorded.
                if (!string.IsNullOrWhiteSpace(aceptar) || !string.IsNullOrWhiteSpace(devolver) || !string.IsNullOrWhiteSpace(rechazar))
                {
                    //Enviar correo electronico a empleado
                    try
                    {
                        EnviarCorreo(solicitud.CodPrestacion, solicitud.CodMotivoNegacion);
                    }
                    catch (Exception ex)
                    {
                        var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prestacionPrc.InsertarPrestacionError(solicitud.CodPrestacion, "PrestacionSXM", mensajeError);
                    }
                }
            }
        }

        public DatosEmpleadoOT SeleccionarEmpleadoOT(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarEmpleadoOT(codPrestacion);
        }

        /// <summary>
        /// Pre-approval checks: settings OT_VBP_{tipo}_{tramite} and OT_VBSP_{tipo}_{tramite}, such
        /// as OT_VBP_12_4, turn on the per-beneficiary percentage check and the 100% total check
        /// over beneficiaries with a right; pensions also need a salary on every fund history row.
        /// </summary>
        public void ValidarAprobacion(decimal codPrestacion)
        {
            bool validaBen;
            var prestacion = SeleccionarPrestacionOT(codPrestacion);

            // Valida si la prestación esta configurada que debe tener beneficiarios con porcentaje > a 0
            var configBeneficiarios = Motor.LeerConfiguracion2($"OT_VBP_{prestacion.CODTIPOPRESTACION}_{prestacion.CODTIPOTRAMITE}", "N");
            if (configBeneficiarios == "S")
            {
                validaBen = ValidarBeneficiariosMayorACero(codPrestacion);
                if (!validaBen) throw new ApplicationException("Debe asociar un porcentaje a cada beneficiario.");
            }

            // Valida si la prestación esta configurada que los beneficiarios deben tener en total un 100% de porcentaje
            var configBeneficiariosSumPorc = Motor.LeerConfiguracion2($"OT_VBSP_{prestacion.CODTIPOPRESTACION}_{prestacion.CODTIPOTRAMITE}", "N");
            if (configBeneficiariosSumPorc == "S")
            {
                validaBen = ValidarBeneficiariosPorcentajeTotal(codPrestacion);
                if (!validaBen) throw new ApplicationException("La suma del porcentaje de todos los beneficiarios asociados debe ser igual a 100%.");
            }

            var tipoPre = SelectTipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
            if (tipoPre != "PEN") return;

            var historias = CargarHistoriaFondosPrivados(codPrestacion);
            if (historias != null && historias.Any(x => x.Salario == null))
                throw new ApplicationException("Todos los fondos privados y públicos deben tener asociado un salario");
        }

        /// <summary>
        /// False when there are no beneficiaries; true only when none has a null or zero
        /// PORCENTAJEPAGO.
        /// </summary>
        public bool ValidarBeneficiariosMayorACero(decimal codPrestacion)
        {
            List<PrestacionOTBeneficiario> beneficiarios = SeleccionarListaBeneficiario(codPrestacion, true);
            if (beneficiarios != null && beneficiarios.Any())
                return !beneficiarios.Any(x => (x.PORCENTAJEPAGO ?? 0) == 0);
            return false;
        }

        /// <summary>
        /// Null percentages count as 0: 60 and 40 give true, 60 and 30 give false, and an empty
        /// list gives false.
        /// </summary>
        public bool ValidarBeneficiariosPorcentajeTotal(decimal codPrestacion)
        {
            List<PrestacionOTBeneficiario> beneficiarios = SeleccionarListaBeneficiario(codPrestacion, true);
            if (beneficiarios != null && beneficiarios.Any())
                return beneficiarios.Sum(x => x.PORCENTAJEPAGO ?? 0) == 100;
            return false;
        }

        /// <summary>
        /// Short prestación kind code ("CES", "PEN", "AUX") that the branches in this class test.
        /// </summary>
        public string SelectTipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            return        _prestacionOTBD.TipoPresXCodTipoPrestacion(codTipoPrestacion);
        }

        /// <summary>
        /// Fund history rows, optionally from fechaDesde on; ValidarAprobacion checks each for a
        /// salary.
        /// </summary>
        public List<HistoriaOTFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _prestacionOTBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// With filtrarTieneDerecho, rows with NOTIENEDERECHO "S" are dropped.
        /// </summary>
        public List<PrestacionOTBeneficiario> SeleccionarListaBeneficiario(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            List<PrestacionOTBeneficiario> beneficiarios = _prestacionOTBD.SeleccionarListaBeneficiario(codPrestacion);
            if (filtrarTieneDerecho && beneficiarios != null && beneficiarios.Any())
                beneficiarios = beneficiarios.Where(x => x.NOTIENEDERECHO != "S").ToList();
            return beneficiarios;
        }

        /// <summary>
        /// Active only when PRESXM_BLOESC is "S": an open escalation for the employee, then one for
        /// the prestación, throws with the configured BLOQMENSAJEESC text plus the escalation
        /// number and entity.
        /// </summary>
        public void ValidarSiTieneEscalamiento(decimal codPrestacion)
        {
            if (Motor.LeerConfiguracion2("PRESXM_BLOESC", "N") == "S")
            {
                using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
                {
                    var mensajeError = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");
                    var prestacionInfo = _prestacionOTBD.SeleccionarPrestacionInfo(codPrestacion);
                    var existeEsc = escalamientoPrc.TieneProcesoEscalamientoEmpleado(prestacionInfo.CODEMPLEADO);
                    if (existeEsc != null)
                        throw new ApplicationException(mensajeError + string.Format(" Número escalamiento: {0} en la entidad {1}", existeEsc.CodEscalamiento, existeEsc.Entidad));

                    existeEsc = escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                    if (existeEsc != null)
                        throw new ApplicationException(mensajeError + string.Format(" Número escalamiento: {0} en la entidad {1}", existeEsc.CodEscalamiento, existeEsc.Entidad));
                }
            }
        }

        /// <summary>
        /// Sustanciación user: an explicit type-2 assignment wins when its user is active;
        /// otherwise a user is drawn for role "GestionarSXM-{tipo}-{tramite}" in role group 3. No
        /// user for the role throws.
        /// </summary>
        public string ObtenerUsuarioAsignar(decimal codPrestacion)
        {
            //ASIGNAR POR INTERVINIENTE
            var asigSolicitud = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 2);
            if (asigSolicitud != null && asigSolicitud.CODASIGNACION == 2)
            {
                var usuario = UsuariosSED(asigSolicitud.USUARIO);
                if (usuario.INACTIVO == "N")
                    return asigSolicitud.USUARIO;
            }

            //ASIGNAR POR ROL Y GRUPO DE ROL
            var modelPrestacion = SeleccionarPrestacionOT(codPrestacion);
            string rol = string.Format("GestionarSXM-{0}-{1}", modelPrestacion.CODTIPOPRESTACION, modelPrestacion.CODTIPOTRAMITE);
            const string objeto = "U";//Usuario
            var grupoRol = new List<decimal> { 3 };//Analista Rol
            var usuarioResp = _prestacionOTBD.ObtenerUsuarioAsignar(rol, objeto, grupoRol, 2);

            if (string.IsNullOrWhiteSpace(usuarioResp))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + rol + ".");

            return usuarioResp;
        }

        /// <summary>
        /// GALBEDEX user: an active type-3 assignment wins. Otherwise the role is
        /// "GestionarSXM-{tipo}-{tramite}", or "CoordinadorPESXM" when there is no assignment at
        /// all and PRESXM_REPMAN_HF is "S"; an assignment whose user is inactive keeps the
        /// GestionarSXM role. The user comes from the local database when UsaBDFOMAG is "S",
        /// otherwise from the API, and a blank result throws.
        /// </summary>
        public string ObtenerUsuarioAsignarGALBEDEX(decimal codPrestacion)
        {
            var asigSolicitud = _prestacionOTBD.SeleccionarAsignaDte(codPrestacion, 3); //GALBEDEX

            if (asigSolicitud != null)
            {
                var usuarioGalbedex = UsuariosGalbedex(asigSolicitud.USUARIO);
                if (usuarioGalbedex != null && usuarioGalbedex.INACTIVO == "N")
                    return asigSolicitud.USUARIO;
            }

            //ASIGNAR POR ROL Y GRUPO DE ROL
            var modelPrestacion = SeleccionarPrestacionOT(codPrestacion);
            string rol = string.Format("GestionarSXM-{0}-{1}", modelPrestacion.CODTIPOPRESTACION, modelPrestacion.CODTIPOTRAMITE);

            var repartoManual = Motor.LeerConfiguracion2Galbedex("PRESXM_REPMAN_HF", "N");
            if (asigSolicitud == null && repartoManual == "S")
                rol = "CoordinadorPESXM";

            //Conectar con API GALBEDEX
            string usuarioResp = "";
            string usaBdGalbedex = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            

            if (usaBdGalbedex == "S")
            {
                usuarioResp = ObtenerUsuarioAsignarGALBEDEXLocal(rol);
            }
            else
            {
                var conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
                if (conexionApi == null)
                    throw new ApplicationException("No se encontró conexión para usar API");
            var urlBase = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];
                UsuarioAsignaVM response = new UsuarioAsignaVM();
                // The API call runs synchronously; a null response leaves usuarioResp empty, which
                // ends in the exception below.
                Task.Run(async () =>
                {
                    response = await ClienteApiGALBEDEX.ConsumirApiConfigurada<UsuarioAsignaVM, string>(MetodosHttpEnum.Get, "",Motor, urlBase, "FMSXM_CargarUsuarioGalbedex", null, $"rol={rol}");
                }).GetAwaiter().GetResult();

                if (response != null)
                {
                    usuarioResp = response.Usuario;
                }
                
            }

            if (string.IsNullOrWhiteSpace(usuarioResp))
                throw new ApplicationException("Error asignando usuario GALBEDEX a la prestación. No existen usuarios asignados al rol " + rol + ".");

            return usuarioResp;
        }

        /// <summary>
        /// Local lookup in role group 9 with assignment type 3.
        /// </summary>
        public string ObtenerUsuarioAsignarGALBEDEXLocal(string rol)
        {
            var grupoRol = new List<decimal>() { 9 };//Analista grupo Rol Gestión

            var usuarioResp = _prestacionOTBD.ObtenerUsuarioAsignarGALBEDEX(rol, grupoRol, 3);

            return usuarioResp;
        }

        /// <summary>
        /// Radicado number is entity SIGLA, the date as yyyyMMdd, the tramite LETRA and the
        /// prestación code without decimals: SIGLA "AB", letter "S" and code 987 give "AB", eight
        /// date digits, then "S987".
        /// </summary>
        public string ObtenerNumeroRadicado(decimal codPrestacion, DateTime fecha)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                var prestacion = prestacionPrc.Seleccionar(codPrestacion);
                var prestacionOT = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var entidad = _prestacionOTBD.SeleccionarEntidad(prestacion.CODENTIDAD);
                var tipoTramite = _prestacionOTBD.SeleccionarTipoTramite(prestacionOT.CODTIPOTRAMITE);
                string numero = entidad.SIGLA + fecha.ToString("yyyyMMdd") + tipoTramite.LETRA;

                numero += codPrestacion.ToString("#0");
                return numero;
            }
        }

        /// <summary>
        /// Today when calendar 1 marks it as a business day, otherwise the next business day from
        /// UtilHGBD.
        /// </summary>
        private DateTime ObtenerFechaRadicado()
        {
            UtilHGBD utilHGBD = new UtilHGBD(Motor);
            DateTime fechaRadicado = default(DateTime);
            if (utilHGBD.EsNoHabil(1, DateTime.Today)) fechaRadicado = new UtilHGBD(Motor).FechaHabilSiguiente(1, DateTime.Today);
            else fechaRadicado = DateTime.Today;
            return fechaRadicado;
        }

        /// <summary>
        /// Stamps the prestación code onto the posted model and returns it only when substitution
        /// applies; otherwise null.
        /// </summary>
        private PensionSustitucion_MPE ModeloSustitucion(PensionSustitucion_MPE modelo, decimal codPrestacion, bool esPension, decimal codTipoPrestacion, decimal codEstadoPrestacion)
        {
            if (!AplicaPensionSustitucion(esPension, codTipoPrestacion, codEstadoPrestacion)) return null;
            modelo.CODPRESTACION = codPrestacion;
            return modelo;
        }

        /// <summary>
        /// Applies only to pensions of type 17 whose state is in the PRESXM_APRFIN_ES comma list,
        /// default "0".
        /// </summary>
        private bool AplicaPensionSustitucion(bool esPension, decimal codTipoPrestacion, decimal codEstadoPrestacion)
        {
            if (!esPension) return false;

            bool tipoPrestacion = 17 == codTipoPrestacion;
            var config = Motor.LeerConfiguracion2("PRESXM_APRFIN_ES", "0").Split(',').Select(decimal.Parse).ToHashSet();
            bool estadoPrestacion = config.Contains(codEstadoPrestacion);

            return tipoPrestacion && estadoPrestacion;
        }

        /// <summary>
        /// Looks up a GALBEDEX user through AuxiliosPrc; ObtenerUsuarioAsignarGALBEDEX checks the
        /// result for null before reading INACTIVO.
        /// </summary>
        public Usuario_MFM UsuariosGalbedex(string usuario)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                return auxiliosPrc.UsuariosGalbedex(usuario);
            }
        }

        /// <summary>
        /// Looks up a SED user through AuxiliosPrc; the assignment methods read INACTIVO from it.
        /// </summary>
        public EvbeLio.FM.Modelo.Usuario_MH UsuariosSED(string usuario)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                return auxiliosPrc.UsuariosSED(usuario);
            }
        }

        /// <summary>
        /// Decides whether the employee is deceased. RNEC_COD_FALLECIDO lists cédula states meaning
        /// deceased, default "21". With SXMVALREG not "S" the local registry copy is used: a death
        /// date or a listed state means deceased, and no record means "Vivo". Otherwise the
        /// registry service is called. Any exception returns Estado "Error Interoperación API
        /// Registraduría" with DocenteFallecido false.
        /// </summary>
        public DatosEmpleadoRegSXM InteroperacionRegistraduria(string numDocumento)
        {
            try
            {
                using (RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(Motor))
                {
                    bool docenteFallecido = false;
                    decimal[] arrayCodFallecidos = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21").Split(',').Select(s => decimal.Parse(s)).ToArray();
                    bool validarConWebService = Motor.LeerConfiguracion2("SXMVALREG", "N") == "S" ? true : false;

                    if (!validarConWebService)
                    {
                        var registro = registraduriaServicioPrc.SeleccionarRegistroPensionado(numDocumento);
                        if (registro != null)
                        {
                            docenteFallecido = (registro.FECHADEFUNCION != null || arrayCodFallecidos.Contains(Convert.ToDecimal(registro.ESTADOCEDULA)));
                            return new DatosEmpleadoRegSXM()
                            {
                                RespuestaRegistraduria = new RespuestaRegistraduria_M(),
                                Estado = docenteFallecido ? "Fallecido" : "Vivo",
                                DocenteFallecido = docenteFallecido,
                                FechaDefuncion = registro.FECHADEFUNCION
                            };
                        }

                        return new DatosEmpleadoRegSXM()
                        {
                            RespuestaRegistraduria = new RespuestaRegistraduria_M(),
                            Estado = docenteFallecido ? "Fallecido" : "Vivo",
                            DocenteFallecido = docenteFallecido,
                            FechaDefuncion = null
                        };
                    }

                    var datosEmpleado = registraduriaServicioPrc.ConsultaRegistraduriaIndividual(numDocumento, false, false);

                    if (datosEmpleado != null)
                    {
                        docenteFallecido = (datosEmpleado.FechaDefuncion != "" || arrayCodFallecidos.Contains(Convert.ToDecimal(datosEmpleado.EstadoCedula)));
                    }

                    // The service result is copied into RespuestaRegistraduria_M by a JSON round
                    // trip, matching properties by name; the death date is parsed as dd/MM/yyyy
                    // with the invariant culture.
                    return new DatosEmpleadoRegSXM()
                    {
                        RespuestaRegistraduria = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaRegistraduria_M>(Newtonsoft.Json.JsonConvert.SerializeObject(datosEmpleado)),
                        Estado = docenteFallecido ? "Fallecido" : "Vivo",
                        DocenteFallecido = docenteFallecido,
                        FechaDefuncion = string.IsNullOrWhiteSpace(datosEmpleado.FechaDefuncion) ? null : DateTime.ParseExact(datosEmpleado.FechaDefuncion, "dd/MM/yyyy", CultureInfo.InvariantCulture)
                    };
                }
            }
            catch (Exception ex)
            {
                string error = "Error al interoperar con Registraduría: " + ex?.ToString();
                return new DatosEmpleadoRegSXM()
                {
                    MensajeError = error,
                    Estado = "Error Interoperación API Registraduría",
                    DocenteFallecido = false
                };
            }

        }

        #endregion

        #region Métodos comunes

        /// <summary>
        /// Reads a value from the PRESXMCONF alias table, falling back to valorDefecto when the
        /// alias is missing or its CODSALIDA is blank.
        /// </summary>
        public static string ConfiguracionSXM(Motor motor, string configuracion, string valorDefecto)
        {
            using (PrestacionBD prestacionBD = new PrestacionBD(motor))
            {
                var alias = prestacionBD.SeleccionarAlias("PRESXMCONF", configuracion);
                if (alias != null && !string.IsNullOrWhiteSpace(alias.CODSALIDA))
                {
                    return alias.CODSALIDA;
                }

                return valorDefecto;
            }
        }

        /// <summary>
        /// Parses a comma list from PRESXMCONF: "3,7" gives [3, 7]; an empty value gives an empty
        /// list, and a non-numeric entry throws.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(Motor motor, string valor, string valorDefecto)
        {
            string valores = ConfiguracionSXM(motor, valor, valorDefecto);

            if (string.IsNullOrEmpty(valores))
            {
                return new List<decimal>();
            }

            return valores.Split(',').Select(decimal.Parse).ToList();
        }

        /// <summary>
        /// Sends the status e-mail for the prestación's current state. For the rejection template a
        /// motive is filled into {MOTIVONEGACION}, with code 0 replaced by 5 before the lookup.
        /// Nothing is sent when no recipient address is found.
        /// </summary>
        public void EnviarCorreo(decimal codPrestacion, decimal? codMotivoNegacion = null)
        {
            const decimal tmpMotivo = 5;
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
            {
                var prestacion = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
                var plantilla = ObtenerCorreoPlantilla(prestacion.CODESTADOPRESTACION);

                if (codMotivoNegacion != null && plantilla.CODCORREOPLANTILLA == "PRESXMSOLRECH")
                {
                    codMotivoNegacion = codMotivoNegacion == 0 ? tmpMotivo : codMotivoNegacion;
                    var motivoNegacion = _sxmBD.ObtenerMotivoNegacionSXMXCod(codMotivoNegacion.Value);
                    plantilla.PLANTILLACUERPO = plantilla.PLANTILLACUERPO.Replace("{MOTIVONEGACION}", motivoNegacion.MOTIVONEGACION);
                }

                var correo = ModeloEnvioCorreo.Add(CorreoDestinatario(prestacion), plantilla.ASUNTO, plantilla.PLANTILLACUERPO);

                if (!string.IsNullOrWhiteSpace(correo.Para))
                {
                    EnviarCorreo(correo);
                }
            }
        }

        /// <summary>
        /// Sends the PRESXMSOLINIWEB template to emailExterno when given, else to the usual
        /// recipient; a missing template throws.
        /// </summary>
        public void EnviarCorreoNotificacion(decimal codPrestacion, string emailExterno)
        {
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
            {
                var prestacion = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

                using (ProcesoPrestacionPrc prestPrc = new ProcesoPrestacionPrc(Motor))
                {
                    CorreoPlantilla_MH correoPlantilla = new CorreoPlantilla_MH();
                    correoPlantilla = prestPrc.SeleccionarCorreoPlantilla("PRESXMSOLINIWEB");

                    if (correoPlantilla == null)
                        throw new ApplicationException("No pudo cargar la plantilla PRESXMSOLINIWEB para el envío de correo");

                    ModeloEnvioCorreo correo = ModeloEnvioCorreo.Add(string.IsNullOrEmpty(emailExterno) ? CorreoDestinatario(prestacion) : emailExterno, correoPlantilla.ASUNTO, correoPlantilla.PLANTILLACUERPO);

                    if (!string.IsNullOrWhiteSpace(correo.Para))
                    {
                        EnviarCorreo(correo);
                    }
                }
            }
        }

        /// <summary>
        /// States 4 and 5 use PRESXMSOLDEV, 6 and 98 PRESXMSOLRECH, 97 PRESXMIESOL; any other state
        /// or a missing template throws.
        /// </summary>
        private CorreoPlantilla_MH ObtenerCorreoPlantilla(decimal codEstadoPrestacion)
        {
            using (ProcesoPrestacionPrc prestPrc = new ProcesoPrestacionPrc(Motor))
            {
                string correoPlantilla = string.Empty;
                if (codEstadoPrestacion == 4 || codEstadoPrestacion == 5) correoPlantilla = "PRESXMSOLDEV";
                else if (codEstadoPrestacion == 6 || codEstadoPrestacion == 98) correoPlantilla = "PRESXMSOLRECH";
                else if (codEstadoPrestacion == 97) correoPlantilla = "PRESXMIESOL";
                else throw new ApplicationException("No hay configuración de plantillas de correo para ese Estado");
                CorreoPlantilla_MH plantilla = prestPrc.SeleccionarCorreoPlantilla(correoPlantilla);
                if (plantilla == null)
                    throw new ApplicationException("No pudo cargar la plantilla " + correoPlantilla + " para el envío de correo");
                return plantilla;
            }
        }

        /// <summary>
        /// Stores the mail with a new global "Correo" sequence and status "H", then sends the
        /// highest sequence found for that recipient; a non-blank MensajeError becomes an
        /// exception.
        /// </summary>
        private void EnviarCorreo(ModeloEnvioCorreo correo)
        {
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            using (CorreoBD correoBD = new CorreoBD(Motor))
            {
                correoBD.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");
                correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para));
                if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                    throw new ApplicationException(correoPrc.MensajeError);
            }
        }

        /// <summary>
        /// Recipient order: the solicitant's e-mail when someone other than the employee filed the
        /// request, then the alternate e-mail, then the employee's e-mail.
        /// </summary>
        private string CorreoDestinatario(PrestacionOT_VPE prestacion)
        {
            using (PrestacionBD prestacionBD = new PrestacionBD(Motor))
            {
                PrestacionInfo_MPE prestacionInfo = prestacionBD.SeleccionarPrestacionInfo(prestacion.CODPRESTACION);
                if (prestacion.CODSOLICITANTE != prestacionInfo.CODEMPLEADO && !string.IsNullOrEmpty(prestacion.EMAILSOLICITANTE))
                    return prestacion.EMAILSOLICITANTE;
                if (!string.IsNullOrEmpty(prestacion.EMAILALTERNO))
                    return prestacion.EMAILALTERNO;
                return prestacionInfo.EMAIL;
            }
        }

        #endregion

        #region Liquidación SXM

        /// <summary>
        /// Fills the SXM liquidation view. Liquidar is "S" in states 7 and 112. In states 3 and 7,
        /// users who fail the FiltroSXMValDoc check may reload only if they hold the type-2
        /// assignment, while others may; elsewhere PuedeRecargar is not set here. It then gathers
        /// salary history, cesantías periods, certification averages, payment deadlines, the last
        /// docente vinculación, manual factor settings, prescription and the liquidation scenario.
        /// A missing reference code throws after the deadlines may already have been stored.
        /// </summary>
        public void SeleccionarHistoriaSalarialSXM(decimal codPrestacion, HistoriaSalarialSXMListas modelo)
        {
            modelo.CodPrestacion = codPrestacion;
            var prestacion = SeleccionarPrestacionOT(codPrestacion);
            modelo.CodPrestacionRef = prestacion.CODPRESTACIONREF;
            modelo.Liquidar = (7 == prestacion.CODESTADOPRESTACION || 112 == prestacion.CODESTADOPRESTACION) ? "S" : "N";
            modelo.CodEstadoPrestacion = prestacion.CODESTADOPRESTACION;

            var tipoPre = SelectTipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
            modelo.EsCes = tipoPre == "CES";
            modelo.EsPen = tipoPre == "PEN";
            modelo.EsAux = tipoPre == "AUX";

            if (modelo.EsCes)
            {
                using (LiquidacionPrestacionProcesoBD procesoBD = new LiquidacionPrestacionProcesoBD(Motor))
                {
                    // Cesantías read the recurso date from process 36 of the reference prestación,
                    // or of code 0 when there is none.
                    modelo.FechaRecurso = procesoBD.SeleccionarFechaProcesoCesantias(prestacion.CODPRESTACIONREF ?? 0, 36);
                }
            }
            bool opcionParaUsuario = false;
            if (3 == prestacion.CODESTADOPRESTACION || 7 == prestacion.CODESTADOPRESTACION)
            {
                try
                {
                    Motor.Seguridad.Permiso("FiltroSXMValDoc", "S");
                    opcionParaUsuario = false;
                }
                catch
                {
                    opcionParaUsuario = true;
                }

                if (opcionParaUsuario)
                {
                    using (PresOTRespuestaBD presOTRespuestaBD = new PresOTRespuestaBD(Motor))
                    {
                        var asignado = presOTRespuestaBD.SeleccionarPresOTAsignacionDet(codPrestacion, 2);
                        // Compares the type-2 assignee with the certificate user; no assignment
                        // compares as an empty string.
                        modelo.PuedeRecargar = (asignado?.USUARIO ?? "") == Motor.Certificado.Usuario;
                    }
                }
                else
                {
                    modelo.PuedeRecargar = true;
                }
            }

            var prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            using (PrestacionBD prestacionBD = new PrestacionBD(Motor))
            {
                // Prefers the posesión date stored with the prestación, falling back to the
                // employee's posesión date.
                modelo.FechaPosesionRef = prestacionInfo?.FECHAPOSESION ?? prestacionBD.ObtenerFechaPosesion(prestacionInfo.CODEMPLEADO) ?? null;
            }

            using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
            {
                var historiaSalConsolidada = historiaSalConsolidadaPrc.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO);

                // Only rows of the prestación's vinculación are kept, and rows repeating concept,
                // name, type and value collapse to one.
                modelo.HistoriaSalarialLista = historiaSalConsolidada.Where(w => w.NUMVINCULACION == prestacionInfo.NUMVINCULACION)
                                                                 .GroupBy(g => new { g.CODCONCEPTO, g.CONCEPTO, g.TIPO, g.VALOR })
                                                                 .Select(x => new HistoriaLaboralPreViewModel()
                                                                 {
                                                                     CODCONCEPTO = x.Key.CODCONCEPTO,
                                                                     CONCEPTO = x.Key.CONCEPTO,
                                                                     TIPO = x.Key.TIPO,
                                                                     VALOR = x.Key.VALOR
                                                                 }).ToList();
            }

            DateTime? ultimaFecha = null;
            if (modelo.EsCes)
            {
                modelo.FechaInicial = prestacion.FECHAINICIAL;
                modelo.FechaFinal = prestacion.FECHAFINAL;
                ultimaFecha = prestacion.FECHAFINAL;
                // With a reference prestación its service period gives the reference dates and the
                // end date used for the salary average; without one the prestación's own reference
                // dates are shown and the end date stays FECHAFINAL.
                if ((modelo.CodPrestacionRef ?? 0) > 0)
                {
                    var tiempoServicio = SeleccionarTiempoServicio(modelo.CodPrestacionRef.Value);
                    modelo.FechaInicialRef = tiempoServicio.FECHAINI;
                    modelo.FechaFinalRef = tiempoServicio.FECHAFIN;
                    ultimaFecha = tiempoServicio.FECHAFIN;
                }
                else
                {
                    modelo.FechaInicialRef = prestacion.FECHAINICIALREF;
                    modelo.FechaFinalRef = prestacion.FECHAFINALREF;
                }
            }

            var certificacionReq = ValidarCertificacionReq(prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);
            if (certificacionReq)
            {
                // Averages are loaded only when certification is required and an end date exists,
                // which only the cesantías branch sets.
                if (ultimaFecha.HasValue)
                {
                    using (PrestacionPensionPrc prestPrc = new PrestacionPensionPrc(Motor))
                    {
                        var resultado = prestPrc.ObtenerBasicoPromedio(prestacionInfo.CODEMPLEADO, ultimaFecha.Value);
                        modelo.LiqVinculacionDetLista = resultado.Item2 == null ? null : resultado.Item2.ToList();
                    }
                }
            }

            modelo.EsSancionMora = EsSancionMora(prestacion.CODTIPOTRAMITE);

            // Tramite 4 loads both maximum payment dates, which are computed and stored on first
            // use.
            if (modelo.EsSancionMora)
            {
                modelo.FechaMaximaPagoSED = ObtenerFechaMaximaPagoSED(prestacion);
                modelo.FechaMaximaPagoGALBEDEX = ObtenerFechaMaximaPagoGALBEDEX(prestacion);
            }

            /* Validar si una pensión no tiene prestación de referencia  */
            modelo.EsPrestacionSinReferencia = Motor.LeerConfiguracion2EF("PRESINREF_FACMAN", "S") == "S" && (modelo.EsPen || modelo.EsCes) && ((modelo.CodPrestacionRef ??0) == 0);
            modelo.CtrolOT = _prestacionOTBD.ObtenerCtrlOT(prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);
            var ultimaVinculacion = _sxmBD.ObtenerUltimaVinculacionDocente(prestacion.CODEMPLEADO);
            modelo.FechaUltimoSalario = ultimaVinculacion?.FECHAINI;
            modelo.ValorUltimoSalario = ultimaVinculacion?.BASICO;
            ValidarFactoresManuales(modelo, prestacion);
            if (prestacion.CODPRESTACIONREF is null || prestacion.CODPRESTACIONREF == 0)
            {
                throw new ApplicationException("La prestación no cuenta con un código de prestación de referencia, por favor validar la información.");
            }
            // Each reference row gets a prescription date and flag as in CargarSolicitudHW; one
            // prescribed row marks the whole liquidation as prescribed.
            modelo.PrestacionPrescripcion.Add(_sxmBD.ObtenerPrestacionEconomicaREF(prestacion.CODPRESTACIONREF.Value));
            modelo.PrestacionPrescripcion.AddRange(_sxmBD.ObtenerPrestacionSXMCesREF(prestacion.CODPRESTACIONREF.Value));
            foreach (var item in modelo.PrestacionPrescripcion)
            {
                item.FechaPrescribe = CalcularFechaFinal(item.FechaRadicado);
                if (item.FechaPrescribe.HasValue && item.FechaPrescribe < DateTime.Now)
                    item.Prescribio = "Si";
                else
                    item.Prescribio = "No";
            }
            modelo.Prescribio = modelo.PrestacionPrescripcion.Any(x => x.Prescribio == "Si");
            // The scenario uses the last docente basic salary, or 0 when there is no vinculación.
            modelo.DatosEscenario = ValidarEscenarioLiquidar((decimal)prestacion.CODPRESTACIONREF, ultimaVinculacion?.BASICO ?? 0);
        }
        
        /// <summary>
        /// Builds a fresh model and fills it through SeleccionarHistoriaSalarialSXM, so it has the
        /// same side effects and exceptions.
        /// </summary>
        public HistoriaSalarialSXMListas ObtenerLiquidacion(decimal codPrestacion)
        {
            HistoriaSalarialSXMListas modelo = new HistoriaSalarialSXMListas();
            SeleccionarHistoriaSalarialSXM(codPrestacion, modelo);
            return modelo;
        }

        /// <summary>
        /// Classifies the reference cesantía into a payment scenario and splits its mora days. It
        /// requires the reference economic prestación with a payment date, its response data, its
        /// process rows and an approved liquidation row (step 9, state 35, step state 2); each
        /// missing piece throws. Deadlines are counted in business days with CalcularFechaFinal,
        /// while mora is measured in calendar days.
        /// </summary>
        public EscenarioSXM ValidarEscenarioLiquidar(decimal codPrestacionRef, decimal UltimoValorPago)
        {
            int porcentajesPago = 100; //Porcentaje pago se multiplica por 100
            var infoSXMCes = _sxmBD.ObtenerPrestacionEconomicaREF(codPrestacionRef);
            if (infoSXMCes == null) throw new ApplicationException("No fue posible cargar la prestación de referencia para validar el escenario de liquidación");
            if (infoSXMCes.FechaPago == null) throw new ApplicationException("La prestación de referencia no tiene fecha de pago registrada, no es posible validar el escenario de liquidación");
            var respuesta = _sxmBD.ObtenerDatosRespuestaRef(codPrestacionRef);
            if (respuesta == null) throw new ApplicationException("No fue posible cargar la respuesta de la prestación de referencia para validar el escenario de liquidación");

            var procesos = _sxmBD.ObtenerProcesoPrestacionXCod(codPrestacionRef);
            if (!procesos.Any()) throw new ApplicationException("No fue posible cargar el proceso de la prestación de referencia para validar el escenario de liquidación");

            //Fecha en que estuvo en el paso de liquidación en estado aprobado
            DateTime? fechaTermina = procesos.Where(x => x.CODPROCESOPASO == 9 && x.CODESTADOPRESTACION == 35 && x.CODESTADOPASO == 2).Select(x => x.FECHAMODIFICACION).FirstOrDefault();
            if (fechaTermina == null) throw new ApplicationException("La prestación de referencia no tiene una liquidación aprobada registrada, no es posible validar el escenario de liquidación");
            // Day before payment, used as the end of the credit mora period.
            var fechaFinalPago = infoSXMCes.FechaPago.Value.AddDays(-1);
            // Deadlines: 15 business days after radicado for payment, 10 after the administrative
            // act for resolving, 15 after the recurso act.
            var plazoPago = CalcularFechaFinal(infoSXMCes.FechaRadicado, 15);
            var plazoResolver = CalcularFechaFinal(respuesta.FECHAACTOADMINISTRATIVO, 10);
            var plazoResolverRecurso = CalcularFechaFinal(respuesta.FECHAACTORECURSO, 15);

            // Calendar days from radicado to liquidation approval, floored at 0; a time of day on
            // either date leaves a fraction.
            decimal diasSolRadicado = Math.Max(0, (decimal)(fechaTermina - infoSXMCes.FechaRadicado).Value.TotalDays);

            // Calendar days from the day after approval to the day before payment: with approval
            // on day 40 and payment on day 100 counted from radicado, this gives 99 − 41 = 58, and
            // diasSolRadicado gives 40.
            decimal diasMoraCredito = Math.Max(0, (decimal)(fechaFinalPago - fechaTermina.Value.AddDays(1)).TotalDays);

            // Calendar days from radicado to the day before the administrative act.
            decimal diasCesVigentes = Math.Max(0, (decimal)(respuesta.FECHAACTOADMINISTRATIVO.Value.AddDays(-1) - infoSXMCes.FechaRadicado).Value.TotalDays);

            // The fixed offsets 10 and 22 on diasCesVigentes are the days subtracted for SED in
            // the notification-on-time branch and the late-notification branch.
            decimal diasValorDevengadoSED = diasCesVigentes + 10;//SED


            decimal diasValorDevengadoGALBEDEX = diasCesVigentes + 22;

            // ValorDiaSalario is salary / 30, so 3,000,000 gives 100,000. PagoRecursosTes is true
            // when the payment deadline falls before the fixed cutoff set here.
            EscenarioSXM escenario = new EscenarioSXM()
            {
                FechaRadicadoRef = infoSXMCes.FechaRadicado,
                FechaPagoCesantia = infoSXMCes.FechaPago,
                FechaEnvioOrden = respuesta.FECHAENVIOORDENPAGO,
                ValorDiaSalario = UltimoValorPago / 30,
                PagoRecursosTes = plazoPago < new DateTime(2019, 12, 31),
                FechaInicial71 = CalcularFechaFinal(infoSXMCes.FechaRadicado, 71),
                FechaFinalPago = infoSXMCes.FechaPago,
                FechaEnvioAASE = respuesta.FECHAACTOADMINISTRATIVO,
                ValorSalarioDocente = UltimoValorPago
            };

            DateTime? diasEscenario1y2 = null;
            // Branches are tried in order and the first match wins; with no match EscenarioNo
            // stays unset and the amounts stay 0. In each branch the GALBEDEX days subtract the
            // calendar span of 45 business days after approval, and a zero total sets both day
            // counts to 0.
            if (respuesta.FECHAACTOADMINISTRATIVO > plazoPago)
            {
                // Act issued after the payment deadline: mora starts 71 business days after
                // radicado, and SED days subtract the calendar span of 25 business days from
                // radicado; 30 mora days at 100,000 give a total of 3,000,000.
                diasEscenario1y2 = CalcularFechaFinal(infoSXMCes.FechaRadicado, 71);
                escenario.EscenarioNo = "Escenario 1 y 2";
                escenario.DiasMora = Math.Max(0, (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays);
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - CalcularFechaYTotalDiasHabiles(infoSXMCes.FechaRadicado.Value, 25).Item2);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= plazoPago && respuesta.FECHANOTIFICACION <= plazoResolver)
            {
                // Act and notification on time: mora starts 56 business days after notification,
                // and SED days subtract diasCesVigentes + 10.
                diasEscenario1y2 = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 56);
                escenario.EscenarioNo = "Escenario 3,4 y 5";
                escenario.DiasMora = Math.Max(0, (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays);
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - diasValorDevengadoSED);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= plazoPago && respuesta.FECHANOTIFICACION <= plazoResolver)
            {
                diasEscenario1y2 = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 46);
                escenario.EscenarioNo = "Escenario 6";
                escenario.DiasMora = Math.Max(0, (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays);
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - diasCesVigentes);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= plazoPago && respuesta.FECHANOTIFICACION > plazoResolver)
            {
                // Act on time but late notification: mora starts 68 business days after the act,
                // and SED days subtract diasCesVigentes + 22.
                diasEscenario1y2 = CalcularFechaFinal(respuesta.FECHAACTOADMINISTRATIVO, 68);
                escenario.EscenarioNo = "Escenario 7";
                escenario.DiasMora = Math.Max(0, (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays);
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - diasValorDevengadoGALBEDEX);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);

            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= plazoPago && respuesta.FECHAACTORECURSO > plazoPago && respuesta.FECHANOTIFICACION <= plazoResolverRecurso)
            {
                // Recurso act after the payment deadline with timely notification: mora starts 47
                // business days after notification, and SED days subtract 1.
                diasEscenario1y2 = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 47);
                escenario.EscenarioNo = "Escenario 8";
                escenario.DiasMora = Math.Max(0, (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays);
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - 1);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= plazoPago && respuesta.FECHAACTORECURSO >= plazoPago)
            {
                // Remaining recurso case: mora starts 61 business days after the recurso act, and
                // SED days subtract 15.
                diasEscenario1y2 = CalcularFechaFinal(respuesta.FECHAACTORECURSO, 61);
                escenario.EscenarioNo = "Escenario 9";
                escenario.DiasMora = (decimal)(infoSXMCes.FechaPago - diasEscenario1y2).Value.TotalDays;
                escenario.ValorTotalAPagar = escenario.DiasMora * escenario.ValorDiaSalario;
                escenario.DiasPagoSED = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasSolRadicado - 15);
                escenario.DiasPagoGALBEDEX = escenario.ValorTotalAPagar == 0 ? 0 : Math.Max(0, diasMoraCredito - CalcularFechaYTotalDiasHabiles(fechaTermina.Value.AddDays(1), 45).Item2);
            }

            // Each share is its days times the day value, and each percentage is that share over
            // the total times 100: 10 SED days at 100,000 over 3,000,000 give 1,000,000 and
            // 33.33%. The two percentages are computed separately and are not scaled to add up to
            // 100.
            escenario.ValorPagoSED = escenario.ValorTotalAPagar != 0 ? escenario.DiasPagoSED * escenario.ValorDiaSalario : 0;
            escenario.ValorPagoGALBEDEX = escenario.ValorTotalAPagar != 0 ? escenario.DiasPagoGALBEDEX * escenario.ValorDiaSalario : 0;
            escenario.PorcentajeGALBEDEX = escenario.ValorTotalAPagar != 0 ? (escenario.ValorPagoGALBEDEX / escenario.ValorTotalAPagar) * porcentajesPago : 0;
            escenario.PorcentajeSED = escenario.ValorTotalAPagar != 0 ? (escenario.ValorPagoSED / escenario.ValorTotalAPagar) * porcentajesPago : 0;
            escenario.ValorPagoTES = 0;
            // Payment option order: TES with a GALBEDEX share gives 5, TES alone 4, both shares 1,
            // only GALBEDEX 2, only SED 3, none 0.
            if (escenario.PagoRecursosTes && escenario.ValorPagoGALBEDEX > 0)
            {
                escenario.OpcionPago = 5;
            }
            else if (escenario.PagoRecursosTes)
            {
                escenario.OpcionPago = 4;//Una en TES toda por completo
            }
            else if (escenario.ValorPagoSED > 0 && escenario.ValorPagoGALBEDEX > 0)
            {
                escenario.OpcionPago = 1;//dos en SED y GALBEDEX
            }
            else if (escenario.ValorPagoGALBEDEX > 0)
            {
                escenario.OpcionPago = 2;//Una en GALBEDEX
            }
            else if (escenario.ValorPagoSED > 0)
            {
                escenario.OpcionPago = 3;//Una en SED toda por completo
            }
            else
            {
                escenario.OpcionPago = 0;
            }

            return escenario;
        }

        /// <summary>
        /// Returns the first business day after the dias-th business day following fechaInicial,
        /// skipping days calendar 1 lists as non-business. If the dias-th business day is a Friday
        /// and the weekend is listed, the result is the Monday; if the next day is a business day
        /// it is that day. Null input gives null.
        /// </summary>
        public DateTime? CalcularFechaFinal(DateTime? fechaInicial, int dias)
        {
            if (!fechaInicial.HasValue)
            {
                return null;
            }

            var fechaActual = fechaInicial.Value.Date;
            var diasHabiles = 0;

            while (diasHabiles < dias)
            {
                fechaActual = fechaActual.AddDays(1);

                if (DiasNoHabiles(1, fechaActual, fechaActual) == 0)
                {
                    diasHabiles++;
                }
            }
            do
            {
                fechaActual = fechaActual.AddDays(1);
            } while (DiasNoHabiles(1, fechaActual, fechaActual) > 0);

            return fechaActual;
        }

        /// <summary>
        /// Steps forward until diasHabilesObjetivo business days are counted and returns that date
        /// with the calendar days stepped, so 45 business days spread over 63 calendar days give
        /// 63. The trailing loop moves on only when the last date is non-business, which can happen
        /// only with a target of 0 on a non-business start. The scenario code reads only the day
        /// count.
        /// </summary>
        public (DateTime FechaFinal, int DiasIncluyendoNoHabiles) CalcularFechaYTotalDiasHabiles(DateTime fechaInicial, int diasHabilesObjetivo)
        {
            var fechaActual = fechaInicial.Date;
            var diasHabiles = 0;
            var diasTransscurridos = 0;
            while (diasHabiles < diasHabilesObjetivo)
            {
                fechaActual = fechaActual.AddDays(1);

                diasTransscurridos++;
                if (DiasNoHabiles(1, fechaActual, fechaActual) == 0)
                {
                    diasHabiles++;
                }
            }
            while (DiasNoHabiles(1, fechaActual, fechaActual) > 0)
            {
                fechaActual = fechaActual.AddDays(1);
                diasTransscurridos++;
            }


            return (fechaActual, diasTransscurridos);
        }

        /// <summary>
        /// Prestación info row holding employee, vinculación, posesión and death data used across
        /// this class.
        /// </summary>
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionInfo(codPrestacion);
        }

        /// <summary>
        /// Service period of the reference prestación, used for the reference dates in the
        /// liquidation view.
        /// </summary>
        private TiempoServicio_MPE SeleccionarTiempoServicio(decimal codPrestacionRef)
        {
            return _prestacionOTBD.SeleccionarTiempoServicio(codPrestacionRef);
        }

        /// <summary>
        /// True when the first TipoOTXTipoTramite_MPE row for this type and tramite has VALIDACERT
        /// "S"; false when that row says otherwise or there is none.
        /// </summary>
        public bool ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            using (PEListaPrc lista = new PEListaPrc(Motor))
            {
                var configDetalles = lista.ObtenerLista<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
                if (configDetalles.Any())
                {
                    var configDetalle = configDetalles.FirstOrDefault();
                    if (configDetalle.VALIDACERT == "S")
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Tramite 4 marks sanción mora; CargarProcesoPrestacionSXMFiltro filters on the same code.
        /// </summary>
        public bool EsSancionMora(decimal codTipoTramite)
        {
            return codTipoTramite == 4;
        }

        /// <summary>
        /// Loads the prestación and defers to the overload below, which may store the computed
        /// date.
        /// </summary>
        public DateTime ObtenerFechaMaximaPagoSED(decimal codPrestacion)
        {
            var prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            return ObtenerFechaMaximaPagoSED(prestacionOT);
        }

        /// <summary>
        /// Returns the stored SED deadline, or computes radicado + PREOTSM_FEMAPASE calendar days
        /// (default 15), stores it and returns it, so the first read also writes. Without a
        /// radicado date it throws.
        /// </summary>
        public DateTime ObtenerFechaMaximaPagoSED(PrestacionOT_VPE prestacionOT)
        {
            if (!prestacionOT.FECHAMAXIMOPAGOSED.HasValue)
            {
                if (!prestacionOT.FECHARADICADO.HasValue)
                    throw new ApplicationException("No fue posible obtener la fecha de radicación para poder calcular la fecha máxima de pago");

                var numeroDias = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTSM_FEMAPASE", "15"));
                var fechaMaximaPago = prestacionOT.FECHARADICADO.Value.AddDays(numeroDias);
                _prestacionOTBD.ActualizarFechaMaximoPagoSED(prestacionOT.CODPRESTACION, fechaMaximaPago);
                return fechaMaximaPago;
            }

            return prestacionOT.FECHAMAXIMOPAGOSED.Value;
        }

        /// <summary>
        /// Loads the prestación and defers to the overload below, which may store the computed
        /// date.
        /// </summary>
        public DateTime ObtenerFechaMaximaPagoGALBEDEX(decimal codPrestacion)
        {
            var prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            return ObtenerFechaMaximaPagoGALBEDEX(prestacionOT);
        }

        /// <summary>
        /// GALBEDEX counterpart, stored in FECHAMAXIMOPAGOFOMAG with PREOTSM_FEMAPAFM days (default
        /// 15) after radicado.
        /// </summary>
        public DateTime ObtenerFechaMaximaPagoGALBEDEX(PrestacionOT_VPE prestacionOT)
        {
            if (!prestacionOT.FECHAMAXIMOPAGOFOMAG.HasValue)
            {
                if (!prestacionOT.FECHARADICADO.HasValue)
                    throw new ApplicationException("No fue posible obtener la fecha de radicación para poder calcular la fecha máxima de pago");

                var numeroDias = Convert.ToInt32(Motor.LeerConfiguracion2("PREOTSM_FEMAPAFM", "15"));
                var fechaMaximaPago = prestacionOT.FECHARADICADO.Value.AddDays(numeroDias);
                _prestacionOTBD.ActualizarFechaMaximoPagoGALBEDEX(prestacionOT.CODPRESTACION, fechaMaximaPago);
                return fechaMaximaPago;
            }

            return prestacionOT.FECHAMAXIMOPAGOFOMAG.Value;
        }

        /// <summary>
        /// PuedeModificarFactorManual is true when the current state allows VALACCCALLIQ; any
        /// exception from the check, not only a refused state, sets it to false.
        /// </summary>
        private void ValidarFactoresManuales(HistoriaSalarialSXMListas modelo, PrestacionOT_VPE prestacion)
        {
            using (LiquidacionPrestacionProcesoBD procesoBD = new LiquidacionPrestacionProcesoBD(Motor))
            {
                modelo.FactorManualConfig = procesoBD.FactorManualConfiguracion(FactorManualTipo.General, prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);

                try
                {
                    ValidarAccionXPrestacion(Motor, prestacion.CODPRESTACION, "VALACCCALLIQ");
                    modelo.PuedeModificarFactorManual = true;
                }
                catch
                {
                    modelo.PuedeModificarFactorManual = false;
                }
            }
        }

        /// <summary>
        /// Loads the prestación's current state and checks the action against it; throws when the
        /// action is not allowed.
        /// </summary>
        public static void ValidarAccionXPrestacion(Motor motor, decimal codPrestacion, string codAccion)
        {
            PrestacionOT_VPE prestacion;
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(motor))
            {
                prestacion = prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            }
            ValidarAccionXEstado(motor, prestacion.CODESTADOPRESTACION, codAccion);
        }

        /// <summary>
        /// The PRESXMCONF alias for codAccion lists allowed states, default "0"; the state's text
        /// must match an entry exactly, and the state name is read only for the error message.
        /// </summary>
        public static void ValidarAccionXEstado(Motor motor, decimal codEstadoPrestacion, string codAccion)
        {
            EstadoPrestacionOT_MPE estado;
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(motor))
            {
                estado = prestacionOTBD.SeleccionarEstadoOT(codEstadoPrestacion);
            }
            var acciones = motor.LeerAliasNumero("PRESXMCONF", codAccion, "0").Split(',');

            if (!acciones.Contains(codEstadoPrestacion.ToString()))
                throw new ApplicationException("Esta acción no esta permitida para el estado actual en el que se encuentra la prestación. Estado: " + estado?.ESTADOPRESTACION);
        }

        /// <summary>
        /// Moves a prestación on from its newest process row. A kind-specific row is built with the
        /// current state, which TransaccionSiguientePaso replaces when it finds an action; for
        /// Pendiente the GALBEDEX user is resolved here and replaces any usuarioGALBEDEX passed in.
        /// Radicado and the document and sustanciación users are not touched.
        /// </summary>
        public void MoverASiguientePaso(decimal codPrestacion, EnumEstadoPaso estadoPaso = EnumEstadoPaso.Pendiente, bool actualizarCronograma = false, bool actualizarMensajePago = false, string cronograma = null, string mensajePago = null, decimal? valorPago = null, string usuarioPagoGALBEDEX = null, string usuarioGALBEDEX = null, decimal? codBeneficiarioOT = null, string observacion = null, bool soloSED = false)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                PrestacionOTCes_MPE prestacionCes = null;
                PrestacionOTPen_MPE prestacionPen = null;
                PrestacionOTAux_MPE prestacionAux = null;

                var procesoPrestaciones = SeleccionarProcesoPrestacion(codPrestacion);
                // A prestación with no process rows throws, since the newest row is what gets
                // advanced.
                if (procesoPrestaciones == null || !procesoPrestaciones.Any()) throw new ApplicationException($"No fue posible cargar el proceso de la prestación {codPrestacion}");

                var prestacion = SeleccionarPrestacionOT(codPrestacion);
                var tipoPre = _prestacionOTBD.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
                var ultimoProceso = procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                if (tipoPre == "CES") prestacionCes = new PrestacionOTCes_MPE() { CODPRESTACION = codPrestacion, CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION };
                else if (tipoPre == "PEN") prestacionPen = new PrestacionOTPen_MPE() { CODPRESTACION = codPrestacion, CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION };
                else if (tipoPre == "AUX") prestacionAux = new PrestacionOTAux_MPE() { CODPRESTACION = codPrestacion, CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION };

                if (estadoPaso == EnumEstadoPaso.Pendiente)
                {
                    usuarioGALBEDEX = ObtenerUsuarioAsignarGALBEDEX(codPrestacion);
                }

                TransaccionSiguientePaso(
                    prestacionCes,
                    prestacionPen,
                    prestacionAux,
                    ultimoProceso.CODPROCESOPRESTACION,
                    estadoPaso,
                    actualizarCes: false,
                    actualizarPen: false,
                    actualizarAux: false,
                    actualizarEstadoPrestacion: true,
                    actualizarRadicado: false,
                    esFallo: false,
                    actualizarCronograma: actualizarCronograma,
                    actualizarMensajePago: actualizarMensajePago,
                    usuarioDocumentos: null,
                    usuarioSustanciacion: null,
                    usuarioGALBEDEX: usuarioGALBEDEX,
                    observacion: observacion,
                    cronograma: cronograma,
                    mensajePago: mensajePago,
                    valorPago: valorPago,
                    usuarioPagoGALBEDEX: usuarioPagoGALBEDEX,
                    soloSED: soloSED
                );
            }
        }

        /// <summary>
        /// Fills the reparto list after a permission check. PRESXMLIFIESRE gives the states to
        /// list; rows in an ESTVALDOC state (default "2") show the document-validation user as the
        /// assigned user, matching the type-1 assignment AsignarMasivo writes for those states.
        /// </summary>
        public void CargarFiltroReparto(PEFiltroReparto filtro)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PreSXMReparto", "S");

            var lstLifies = ObtenerListaDecimal(Motor, "PRESXMLIFIESRE", "0");
            var estadosValDoc = ObtenerListaDecimal(Motor, "ESTVALDOC", "2");
            var estadosSustan = ObtenerListaDecimal(Motor, "ESTSUSTAN", "3");

            filtro.ListaEstadoReparto = lstLifies.ToList();
            var filtroItems = _prestacionOTBD.CargarFiltroRepartoSXM(filtro);
            filtroItems.ForEach(item =>
            {
                if (estadosValDoc.Contains(item.CodEstadoPrestacion))
                {
                    item.UsuarioAsignado = item.UsuarioValDoc;
                    item.UsuarioAsignadoInactivo = item.UsuarioValDocInactivo;
                }
            });

            filtro.FiltroLista = filtroItems;
        }

        /// <summary>
        /// Assigns or reassigns each listed prestación to usuarioAsig, recording the acting
        /// certificate user. States in ESTVALDOC get assignment type 1, read by
        /// ObtenerUsuarioDocumentos; others get type 2, read by ObtenerUsuarioAsignar. An existing
        /// row is updated, otherwise one is inserted.
        /// </summary>
        public void AsignarMasivo(List<decimal> prestaciones, string usuarioAsig)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PreSXMReparto", "U");

            var estadosValDoc = ObtenerListaDecimal(Motor, "ESTVALDOC", "0");

            foreach (var codPres in prestaciones)
            {
                var prestacion = SeleccionarPrestacionOT(codPres);
                decimal asignacion;
                //si el estado de la prestación esta en validación de documentos
                if (estadosValDoc.Contains(prestacion.CODESTADOPRESTACION)) asignacion = 1; else asignacion = 2;

                var dete = _prestacionOTBD.SeleccionarAsignaDte(codPres, asignacion);
                //si aún no existe la asignación
                if (dete == null)
                {
                    _prestacionOTBD.InsertarAsignacionDte(codPres, asignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
                //o existe la asignación y se esta reasignando
                else
                {
                    _prestacionOTBD.ActualizarAsignacionDte(codPres, asignacion, usuarioAsig, Motor.Certificado.Usuario);
                }
            }
        }

        /// <summary>
        /// A null list from the data layer stays null.
        /// </summary>
        public List<ObservacionEmbargoSXM_MPE> SeleccionarObservacionLista(decimal codPrestacion)
        {
            var listaObservacion = _sxmBD.SeleccionarObsEmbargoLista(codPrestacion);
            return listaObservacion?.OrderByDescending(x => x.FECHA)?.ToList(); //Se organiza de la observacion mas reciente hasta la mas antigua
        }

        /// <summary>
        /// mostrarAEmpleado is passed as given, null when omitted.
        /// </summary>
        public void InsertarObservacionEmbargo(decimal codPrestacion, string observaciones, string mostrarAEmpleado = null)
        {
            _sxmBD.InsertarObservacionEmbargo(codPrestacion, observaciones, mostrarAEmpleado);
        }

        #endregion
        /// <summary>
        /// Delegates the reference-radicado existence check for this employee, radicado and
        /// prestación to the SXM data layer.
        /// </summary>
        public bool ValidarExiteRadicadoRefSXM(decimal codEmpleado, string numRadicado, decimal codPrestacion)
        {
            return _sxmBD.ValidarExiteRadicadoRefSXM(codEmpleado, numRadicado, codPrestacion);
        }
    }
}
