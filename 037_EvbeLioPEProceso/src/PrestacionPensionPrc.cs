/*
 * Coordinates pension benefit claims, mostly by forwarding calls to a PrestacionPensionBD that is
 * built once from the engine's Motor and shared by every method. Beyond those lookups, it does
 * four jobs. It builds the state list for claim searches from configuration aliases. It checks an
 * employee's linkage and regime before a pension request and computes their age. It moves a claim
 * to its next workflow step through PrestacionPrc. It manages the per-fund cuotas partes records:
 * each fund's record is validated and then inserted (state 1) or updated (states 2 to 5), and the
 * whole request can only be approved or rejected once every listed fund has a managed record.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using Enumerable = System.Linq.Enumerable;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using SubTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoPension_MPE;
using CrearPensionViewModel = FendaNo.Modelo.PE.TO.CrearPensionViewModel_TO;
using PrestacionReconocida = FendaNo.Modelo.PE.TO.PrestacionReconocida_TO;

#endregion

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Data-access object for pension claims; created in the constructor with the same Motor
        /// and used by every lookup and update in the class.
        /// </summary>
        private PrestacionPensionBD _prestacionPensionBD;

        private MemoryStream _ms;
        private StreamWriter _sw;

        /// <summary>
        /// The base class keeps the engine as Motor; the data-access object is bound to it here, so
        /// the BD and this process share one engine.
        /// </summary>
        public PrestacionPensionPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _prestacionPensionBD = new PrestacionPensionBD(Motor);
        }

        /// <summary>
        /// Thin lookups follow; each returns whatever the data layer returns for the given code,
        /// with no checks added here.
        /// </summary>
        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
        }
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionPensionBD.SeleccionarPrestacionInfo(codPrestacion);
        }
        public PrestacionInfo_MPE SeleccionarPrestacionInfoXEmpleado(decimal codEmpleado)
        {
            return _prestacionPensionBD.SeleccionarPrestacionInfoXEmpleado(codEmpleado);
        }
        public List<PrestacionPension_MPE> SeleccionarPrestacionXEmpleado(decimal codEmpleado)
        {
            return _prestacionPensionBD.SeleccionarPrestacionXEmpleado(codEmpleado);
        }
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _prestacionPensionBD.SeleccionarEntidad(codEntidad);
        }
        public List<PrestacionReconocida> CargarPrestacionReconocida(decimal codEmpleado)
        {
            return _prestacionPensionBD.CargarPrestacionReconocida(codEmpleado);
        }
        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _prestacionPensionBD.SeleccionarTipoPension(codTipoPension);
        }
        public SubTipoPension_MPE SeleccionarSubTipoPension(decimal codSubTipoPension)
        {
            return _prestacionPensionBD.SeleccionarSubTipoPension(codSubTipoPension);
        }
        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _prestacionPensionBD.SeleccionarTipoTramite(codTipoTramitePension);
        }
        /// <summary>
        /// Records a withdrawal through the data layer's process variant; usuarioDesiste defaults
        /// to an empty string and is passed on unchanged.
        /// </summary>
        public void ProcesoActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento,
            string obsDesistimiento, string usuarioDesiste = "")
        {
            _prestacionPensionBD.ProcesoActualizarDesistimiento(codPrestacionEconomica, codMotivoDesistimiento,
                obsDesistimiento, usuarioDesiste);
        }

        /// <summary>
        /// Same withdrawal update without a user argument, using the data layer's plain
        /// ActualizarDesistimiento.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento,
            string obsDesistimiento)
        {
            _prestacionPensionBD.ActualizarDesistimiento(codPrestacionEconomica, codMotivoDesistimiento,
                obsDesistimiento);
        }

        /// <summary>
        /// Fills filtro.FiltroLista in place, so the caller reads the result from the same object
        /// it passed in.
        /// </summary>
        public void CargarFiltro(FiltroPensionViewModel filtro)
        {
            
            // The flag ends false when the Permiso call returns normally and true when it throws;
            // it is passed unchanged to CargarFiltroGestionPension.
            bool tienePermiso;
            try
            {
                Motor.Seguridad.Permiso("FiltroPensionSustanciacion", "S");
                tienePermiso = false;
            }
            catch
            {
                tienePermiso = true;
            }




            // Each alias is read as a comma-separated list of state codes, with "0" as the
            // default. For example "3,5" becomes [3, 5]; Convert.ToDecimal throws on any
            // non-numeric element.
            var estadoProcesoGestion = Motor.LeerAliasNumero("PREPENCONF", "ESTGES", "0").Split(',');
            var estadoProcesoConsulta = Motor.LeerAliasNumero("PREPENCONF", "ESTCON", "0").Split(',');

            var listaEstados = new List<decimal>();

            // "G" uses the management states, "C" the query states, and "T" both concatenated, so
            // a code in both lists appears twice. Any other value leaves the list empty.
            if (filtro.TipoConsulta == "G")
                listaEstados = estadoProcesoGestion.Select(x => Convert.ToDecimal(x)).ToList();
            else if (filtro.TipoConsulta == "C")
                listaEstados = estadoProcesoConsulta.Select(x => Convert.ToDecimal(x)).ToList();
            else if (filtro.TipoConsulta == "T")
            {
                listaEstados = estadoProcesoGestion.Select(x => Convert.ToDecimal(x)).ToList();
                listaEstados.AddRange(estadoProcesoConsulta.Select(x => Convert.ToDecimal(x)));
            }

            filtro.FiltroLista = _prestacionPensionBD.CargarFiltroGestionPension(filtro, tienePermiso, listaEstados);
        }

        /// <summary>
        /// Throws ApplicationException with a configured message at the first failed check: no
        /// linkage, no valid linkage detail, no teacher info, or no pension regime. On success it
        /// writes Edad and CodRegimenPension into crearPension. CodEmpleado must have a value.
        /// </summary>
        public void ValidarPrestacionPension(CrearPensionViewModel crearPension)
        {
            var codEmpleado = crearPension.CodEmpleado.Value;
            var codRegimen = 0m;

            using (var vinculacionPrc = new VinculacionPrc(Motor))
            {
                var vinculacionLista = vinculacionPrc.SeleccionarVinculacionLista(codEmpleado, true);

                if (vinculacionLista == null || !vinculacionLista.Any())
                {
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOVIN"));
                }

                // Uses the linkage with the latest FECHAINGRESOEMPRESA; OrderBy is stable, so on
                // equal dates the one listed last wins.
                var vinculacion = vinculacionLista.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();

                using (var vinculacionDetBd = new VinculacionDetBD(Motor))
                {
                    var vinculacionDet = vinculacionDetBd.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION);

                    // At least one detail row must have a start date and a TIPOREG of 1, 2 or 4;
                    // rows of other types do not count.
                    if (vinculacionDet == null || !vinculacionDet.Any(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                    {
                        throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOVINDET"));
                    }
                }

                var modeloDocente = vinculacionPrc.SeleccionarInfoDocente(vinculacion.NUMVINCULACION);

                if (modeloDocente == null)
                {
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOEMP"));
                }

                if (modeloDocente.REGIMENPENSIONES == null)
                {
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOREPE"));
                }

                codRegimen = modeloDocente.REGIMENPENSIONES.Value;
            }

            // Age is measured at today's date unless the retirement check below replaces it.
            var fechaValidar = DateTime.Today;

            using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                var causaRetiro = procesoPrestacionPrc.TupleVinculacionCausaRetiro(codEmpleado);

                // The retirement date is used only when it exists, is confirmed with 'S', and its
                // standard cause is 6. If Item2 is null, the condition is false and today stays.
                if (causaRetiro.Item1.RETIROFECHA != null && causaRetiro.Item1.RETIROCONFIRMADO == 'S' &&
                    causaRetiro.Item2?.CODCAUSARETIROESTANDAR == 6)
                {
                    fechaValidar = causaRetiro.Item1.RETIROFECHA.Value;
                }
            }

            using (var empleadoPrc = new EmpleadoPrc(Motor))
            {
                var empleado = empleadoPrc.SeleccionarModelo(codEmpleado);

                // CalcularEdad receives the birth date and the chosen reference date.
                crearPension.Edad = CalcularEdad(empleado.FECHANACIMIENTO, fechaValidar);
                crearPension.CodRegimenPension = codRegimen;
            }
        }

        public void ResetearCuotasPartes(decimal codPrestacion)
        {
            _prestacionPensionBD.ResetearCuotasPartes(codPrestacion);
        }

        /// <summary>
        /// Loads the claim's process rows and treats the one with the highest
        /// CODPROCESOPRESTACIONPENSION as the current step. It then asks PrestacionPrc to close
        /// that step with estadoPaso. With no rows it throws ApplicationException before any
        /// transaction starts.
        /// </summary>
        public void MoverASiguientePaso(decimal codPrestacion,
            EnumEstadoPaso estadoPaso = EnumEstadoPaso.FinalizoCorrecto, String asigarGalbedex = null)
        {
            using (var prestacionPensionPrc = new PrestacionPrc(Motor))
            {
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    var modeloProceso = procesoPrestacionPensionPrc.SeleccionarProcesoPrestacion(codPrestacion);

                    if (modeloProceso == null || !modeloProceso.Any())
                    {
                        throw new ApplicationException(
                            $"No fue posible cargar el proceso de la prestación {codPrestacion}");
                    }

                    // Ordering by code and taking the last gives the greatest code; for rows 12,
                    // 15 and 14, step 15 is closed.
                    var modeloProcesoUltimo = modeloProceso.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
                    var modeloPrestacion = new PrestacionPension_MPE { CODPRESTACION = codPrestacion };

                    // Only the exact string "S" triggers the user lookup; null, "s" or any other
                    // value calls TransaccionSiguientePaso without a user.
                    if (asigarGalbedex == "S")
                    {
                        var usuario = ObtenerUsuarioAsignarGALBEDEX(codPrestacion);
						prestacionPensionPrc.TransaccionSiguientePaso(modeloPrestacion,
							modeloProcesoUltimo.CODPROCESOPRESTACIONPENSION, estadoPaso, usuarioGALBEDEX: usuario);
					}
					else
					{
						prestacionPensionPrc.TransaccionSiguientePaso(modeloPrestacion,
							modeloProcesoUltimo.CODPROCESOPRESTACIONPENSION, estadoPaso);
					}

				}
            }
        }

        /// <summary>
        /// Same flow as MoverASiguientePaso with "S" fixed: it always looks up the user through
        /// ObtenerUsuarioAsignarGALBEDEX and always closes the current step as FinalizoCorrecto.
        /// </summary>
        public void AsignarLiquidacionAFOMAG(decimal codPrestacion)
        {
            using (var prestacionPensionPrc = new PrestacionPrc(Motor))
            {
                using (var procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    var modeloProceso = procesoPrestacionPensionPrc.SeleccionarProcesoPrestacion(codPrestacion);

                    if (modeloProceso == null || !modeloProceso.Any())
                    {
                        throw new ApplicationException(
                            $"No fue posible cargar el proceso de la prestación {codPrestacion}");
                    }

                    var modeloProcesoUltimo = modeloProceso.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
                    var modeloPrestacion = new PrestacionPension_MPE { CODPRESTACION = codPrestacion };

						var usuario = ObtenerUsuarioAsignarGALBEDEX(codPrestacion);
						prestacionPensionPrc.TransaccionSiguientePaso(modeloPrestacion,
							modeloProcesoUltimo.CODPROCESOPRESTACIONPENSION, EnumEstadoPaso.FinalizoCorrecto, usuarioGALBEDEX: usuario);
				}
            }
        }

        /// <summary>
        /// Reads the claim's info record and returns its FECHANACIMIENTO, which may itself be null.
        /// </summary>
        public DateTime? SeleccionarFechaNacimiento(decimal codPrestacion)
        {
            var modelo = SeleccionarPrestacionInfo(codPrestacion);

            return modelo.FECHANACIMIENTO;
        }

        /// <summary>
        /// Builds the cuotas partes screen for one claim: the employee's service-time data from the
        /// linkage in the info record, the pension and procedure type names, the per-fund rows with
        /// totals, and both report records.
        /// </summary>
        public CuotasPartesViewModel CuotasPartes(decimal codPrestacionPension)
        {
            var cuotasParte = new CuotasPartesViewModel();

            var modeloPension = SeleccionarPrestacionPension(codPrestacionPension);
            var modeloInfo = SeleccionarPrestacionInfo(codPrestacionPension);
            // A second read of the same pension record supplies OBSCUOTAPARTE.
            var modeloPensionSilencioAdmin = SeleccionarPrestacionPension(codPrestacionPension);

            cuotasParte.CodPrestacion = modeloPension.CODPRESTACION;
            cuotasParte.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(modeloInfo.NUMVINCULACION.Value);
            cuotasParte.DatosEmpleadoInfo.TipoPrestacion = SeleccionarTipoPension(modeloPension.CODTIPOPENSION).TIPOPENSION;
            cuotasParte.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(modeloPension.CODTIPOTRAMITEPENSION).TIPOTRAMITEPENSION;
            cuotasParte.ObservacionCuotaParte = modeloPensionSilencioAdmin.OBSCUOTAPARTE;


            var diasFormula = Motor.LeerAliasNumero("PREPENCONF", "LIQCUOPAR_DIATOTAL", "");
            var valorFormula = Motor.LeerAliasNumero("PREPENCONF", "LIQCUOPAR_VALTOTAL", "");

            cuotasParte.CuotasPartes = CargarCuotasPartes(cuotasParte.CodPrestacion);
            // The totals are plain sums over the fund rows, and a null list gives 0. For example,
            // rows with Dias 120 and 80 give TotalDias 200.
            cuotasParte.TotalDias = cuotasParte.CuotasPartes?.Sum(x => x.Dias) ?? 0;
            cuotasParte.TotalValor = cuotasParte.CuotasPartes?.Sum(x => x.Valor) ?? 0;
            cuotasParte.TotalPorcentaje = cuotasParte.CuotasPartes?.Sum(x => x.Porcentaje) ?? 0;


            cuotasParte.Reporte = CargarCuotasPartesReporte(cuotasParte.CodPrestacion);
            // The silence template is offered when any fund row is in state 5; a null list gives
            // false.
            cuotasParte.GenerarPlantillaSilencioAdmin = cuotasParte.CuotasPartes?.Any(x => x.Estado == 5) ?? false;
            cuotasParte.ReporteSilencioAdmin = CargarCuotasPartesReporteSilencioAdmin(cuotasParte.CodPrestacion);

            return cuotasParte;
        }

        /// <summary>
        /// ValidarCoutaParte runs first and throws on any rule break, so nothing is written for
        /// invalid input. State 1 inserts a new record for the fund; states 2 to 5 reload the
        /// stored record and update it.
        /// </summary>
        public void ActualizarCoutaParte(CuotasPartesEntidadReporte modelo)
        {
            var estadoGuardar = new List<decimal> { 1 };
            var estadoModificar = new List<decimal> { 2, 3, 4, 5 };

            ValidarCoutaParte(modelo);

            var modeloCuotasPartes = new CuotasPartesPension_MPE();

            if (estadoGuardar.Contains(modelo.Estado.Value))
            {
                modeloCuotasPartes.CODFONDO = modelo.CodFondo;
                modeloCuotasPartes.CODPRESTACION = modelo.CodPrestacion;
                modeloCuotasPartes.ESTADO = modelo.Estado.Value;
                modeloCuotasPartes.METODOENVIO = modelo.MetodoEnvio.Value;
                // The delivery date defaults to now; for send method 2 the user's delivery date,
                // filing date and filing number replace it.
                modeloCuotasPartes.FECHAENTREGA = DateTime.Now;
                modeloCuotasPartes.OBSERVACION = modelo.Observacion;

                if (modeloCuotasPartes.METODOENVIO == 2)
                {
                    modeloCuotasPartes.FECHAENTREGA = modelo.FechaEntrega.Value;
                    modeloCuotasPartes.FECHARADICADO = modelo.FechaRadicado.Value;
                    modeloCuotasPartes.RADICADO = modelo.Radicado;
                }

                // For send method 1, EnviarCorreoCuotaParte is called with true before the insert
                // and with false after it. If the first call throws, no row is inserted.
                if (modeloCuotasPartes.METODOENVIO == 1) EnviarCorreoCuotaParte(modeloCuotasPartes.CODFONDO, modeloCuotasPartes.CODPRESTACION, true);

                _prestacionPensionBD.InsertarCoutaParte(modeloCuotasPartes);

                if (modeloCuotasPartes.METODOENVIO == 1) EnviarCorreoCuotaParte(modeloCuotasPartes.CODFONDO, modeloCuotasPartes.CODPRESTACION, false);
            }

            if (estadoModificar.Contains(modelo.Estado.Value))
            {
                // Only ESTADO and OBSERVACION change on update; the send method, dates and filing
                // number stay as first stored.
                modeloCuotasPartes = ObtenerCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);
                modeloCuotasPartes.ESTADO = modelo.Estado.Value;
                modeloCuotasPartes.OBSERVACION = modelo.Observacion;
                
                _prestacionPensionBD.ActualizarCoutaParte(modeloCuotasPartes);
            }
        }

        /// <summary>
        /// Closes the cuotas partes stage for a claim. Every fund must be managed, and a silence
        /// template must be attached when needed. Then estado 2 approves and advances the workflow
        /// as correct, and estado 3 rejects and advances it as incorrect.
        /// </summary>
        public void ActualizarSolicitudCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {
            ValidarAccionXPrestacion(Motor, codPrestacion, "ESTCUOPAR");

            var existeCuotaPension = _prestacionPensionBD.ExisteCuotasPartesPension(codPrestacion);

            if (!existeCuotaPension) throw new ApplicationException("No se han gestionado Cuotas partes");

            var modeloCuotasPartes = ObtenerCuotasPartesPension(codPrestacion);
            var modeloCuotaEntidad = CargarCuotasPartes(codPrestacion);

            // Blocks while any record is still in state 1, or while a listed fund other than -1
            // has no record. For example, with funds 10, 20 and -1 listed and only fund 10 stored,
            // fund 20 triggers the error; -1 is skipped.
            if (modeloCuotasPartes.Any(x => x.ESTADO == 1) || 
                modeloCuotaEntidad.Any(x => x.CodFondo != -1 && !modeloCuotasPartes.Exists(y => y.CODFONDO == x.CodFondo)))
                throw new ApplicationException("No se han gestionado todas las entidades");

            // If any fund row is in state 5, the stored silence record must exist with a file name
            // before either decision is accepted.
            bool generarSilencioAdministrativo = modeloCuotaEntidad != null && modeloCuotaEntidad.Any(x => x.Estado == 5);

            if (generarSilencioAdministrativo)
            {
                var modeloPensionSilencioAdmin = _prestacionPensionBD.SeleccionarPensionSilencioAdmin(codPrestacion);
                if (modeloPensionSilencioAdmin == null || string.IsNullOrWhiteSpace(modeloPensionSilencioAdmin.NOMBREARCHIVO))
                    throw new ApplicationException("Debe generar y adjuntar la plantilla de silencio administrativo antes de continuar");
            }

            if (estado == 2)
            {
                // Approval is refused while any fund record is in state 3.
                if (modeloCuotasPartes.Any(x => x.ESTADO == 3))
                    throw new ApplicationException("No puede aprobar cuando una entidad rechazo");

                // The request state is saved before the document is inserted and the step
                // advanced; MoverASiguientePaso runs last.
                _prestacionPensionBD.ActualizarSolicitudCoutaParte(codPrestacion, estado, observacionCuotaParte);
                InsertarDocumentoCoutaParte(codPrestacion);
                MoverASiguientePaso(codPrestacion);
            }
            else if (estado == 3)
            {
                // A rejection needs a non-blank observation, and the step is closed as
                // FinalizoIncorrecto.
                if (string.IsNullOrWhiteSpace(observacionCuotaParte))
                    throw new ApplicationException("Observación no puede estar vacía si ha rechazado");

                _prestacionPensionBD.ActualizarSolicitudCoutaParte(codPrestacion, estado, observacionCuotaParte);
                MoverASiguientePaso(codPrestacion, EnumEstadoPaso.FinalizoIncorrecto);
            }
            else
            {
                // Any estado other than 2 or 3 is rejected, but only after all earlier checks have
                // passed.
                throw new ApplicationException("Estado no es válido");
            }
        }

        /// <summary>
        /// Returns every stored fund record for the claim; the public overload below returns one
        /// fund's record.
        /// </summary>
        private List<CuotasPartesPension_MPE> ObtenerCuotasPartesPension(decimal codPrestacion)
        {
            return _prestacionPensionBD.ObtenerCuotasPartesPension(codPrestacion);
        }

        /// <summary>
        /// Checks run in order: the stage action via ValidarAccionXPrestacion, a non-null estado in
        /// 1 to 5, the rules for a stored record, and then the send rules for state 1.
        /// </summary>
        private void ValidarCoutaParte(CuotasPartesEntidadReporte modelo)
        {
            ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "ESTCUOPAR");

            var estados = new List<decimal> { 1, 2, 3, 4, 5 };
            var estadosEnviar = new List<decimal> { 1 };
            var estadosGuardarObservacion = new List<decimal> { 3, 4 };
            var estadosGuardarArchivo = new List<decimal> { 2, 3 };
            var tiposMetodosEnvio = new List<decimal> { 1, 2 };

            if (modelo.Estado == null) throw new ApplicationException("Estado no puede estar vacío");

            if (!estados.Contains(modelo.Estado.Value)) throw new ApplicationException("Estado no es valido");

            var existeCuotaPension = _prestacionPensionBD.ExisteCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);

            if (existeCuotaPension)
            {
                var modeloCuotaPension = ObtenerCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);

                // Repeating the state already stored is rejected; a record in state 2 cannot be
                // set to 2 again.
                if (modeloCuotaPension.ESTADO == modelo.Estado.GetValueOrDefault() && modelo.Estado.HasValue)
                    throw new ApplicationException("Esta acción no es válida");

                // States 3 and 4 need an observation.
                if (estadosGuardarObservacion.Contains(modelo.Estado.Value))
                {
                    if (string.IsNullOrWhiteSpace(modelo.Observacion)) throw new ApplicationException("Observación no puede estar vacío si fue rechazado");
                }

                // States 2 and 3 need a support file already on the stored record (SOPORTERUTA),
                // not on the incoming model.
                if (estadosGuardarArchivo.Contains(modelo.Estado.Value))
                {
                    if (string.IsNullOrWhiteSpace(modeloCuotaPension.SOPORTERUTA)) throw new ApplicationException("Documento obligatorio para esta continuar");
                }
            }

            // Sending (state 1) needs a send method of 1 or 2. The cuotas partes template report
            // must also exist with Estado "T" and a file.
            if (estadosEnviar.Contains(modelo.Estado.Value))
            {
                if (modelo.MetodoEnvio == null) throw new ApplicationException("Método de envío no puede estar vacío");
                if (!tiposMetodosEnvio.Contains(modelo.MetodoEnvio.Value)) throw new ApplicationException("Método de envío no es valido");

                var modeloReporte = CargarCuotasPartesReporte(modelo.CodPrestacion);

                if (modeloReporte == null || modeloReporte.Estado != "T" || string.IsNullOrWhiteSpace(modeloReporte.Archivo))
                    throw new ApplicationException("No se puede enviar el correo si no ha generado la plantilla de cuotas partes");

                // Method 2 needs a delivery date and a filing date, neither later than now, plus a
                // non-blank filing number.
                if (modelo.MetodoEnvio.Value == 2)
                {
                    if (modelo.FechaEntrega == null) throw new ApplicationException("Fecha entrega no puede estar vacío");
                    if (modelo.FechaEntrega.Value > DateTime.Now) throw new ApplicationException("Fecha entrega no pueden ser mayor a la fecha actual");
                    if (modelo.FechaRadicado == null) throw new ApplicationException("Fecha radicado no puede estar vacío");
                    if (modelo.FechaRadicado.Value > DateTime.Now) throw new ApplicationException("Fecha radicado no pueden ser mayor a la fecha actual");
                    if (string.IsNullOrWhiteSpace(modelo.Radicado)) throw new ApplicationException("Radicado no puede estar vacío");
                }
            }
        }

        /// <summary>
        /// Builds the edit model for one fund. Estado stays 0 when the fund has no stored record
        /// yet; otherwise the stored state, send data and observation are copied in. CuotaParte is
        /// null if the fund is not among the claim's rows.
        /// </summary>
        public CuotasPartesEntidadReporte CuotaParte(decimal codFondo, decimal codPrestacion)
        {
            var modelo = new CuotasPartesEntidadReporte();

            var modeloPension = SeleccionarPrestacionPension(codPrestacion);

            modelo.CodFondo = codFondo;
            modelo.CodPrestacion = modeloPension.CODPRESTACION;
            modelo.CuotaParte = CargarCuotasPartes(modelo.CodPrestacion).Find(x => x.CodFondo == codFondo);
            modelo.Estado = 0;

            var existeCuotaPension = _prestacionPensionBD.ExisteCuotasPartesPension(codFondo, codPrestacion);

            if (existeCuotaPension)
            {
                var modeloCuotaPension = ObtenerCuotasPartesPension(codFondo, codPrestacion);

                modelo.Estado = modeloCuotaPension.ESTADO;
                modelo.MetodoEnvio = modeloCuotaPension.METODOENVIO;
                modelo.FechaEntrega = modeloCuotaPension.FECHAENTREGA;
                modelo.Radicado = modeloCuotaPension.RADICADO;
                modelo.FechaRadicado = modeloCuotaPension.FECHARADICADO;
                modelo.Observacion = modeloCuotaPension.OBSERVACION;
            }

            return modelo;
        }

        /// <summary>
        /// Returns the single stored record for a fund and claim pair; callers check
        /// ExisteCuotasPartesPension before using it.
        /// </summary>
        public CuotasPartesPension_MPE ObtenerCuotasPartesPension(decimal codFondo, decimal codPrestacion)
        {
            return _prestacionPensionBD.ObtenerCuotasPartesPension(codFondo, codPrestacion);
        }

        /// <summary>
        /// Looks up the fund's administrator record by fund code through the data layer.
        /// </summary>
        public FondoPrivado_MPE ObtenerAdministradoraPension(decimal codFondo)
        {
            return _prestacionPensionBD.ObtenerAdministradoraPension(codFondo);
        }




    }
}
