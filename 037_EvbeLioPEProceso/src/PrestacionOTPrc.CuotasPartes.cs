/*
 * Handles the "cuotas partes" stage of a pension benefit. It decides whether a benefit has
 * qualifying fund history, builds screen models that list each fund's cuota parte with totals and
 * an aging status, records per-fund state changes and support documents, emails funds the
 * generated report, and closes the stage by approving or rejecting it. CargarCuotasPartes supplies
 * the per-fund list that CuotasPartes, CuotaParte and ActualizarSolicitudCuotaParte all reuse. A
 * fund moves through ActualizarCoutaParte, which validates first and then inserts a state-1 row or
 * updates an existing one. ActualizarSolicitudCuotaParte then requires every fund other than code
 * -1 to have a row past state 1 before it moves the workflow step.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using Microsoft.SharePoint.Client;
using System.Data;
using System.Linq;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using System.Data.SqlClient;
using System.Net.Mail;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using ClosedXML.Excel;
using System.Web;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using ReporteBD = EvbeLio.PE.BD.ReporteBD;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Returns "S" when the benefit has at least one non-previous fund-history entry whose fund
        /// is neither a Colpensiones code nor in the CODFONPRIVADO alias list, and "N" otherwise.
        /// For example, with one entry that has EsPrevio "N" and a fund in neither list, the result
        /// is "S". An empty history gives "N".
        /// </summary>
        public string EsCuotaParte(decimal codPrestacion)
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                var codFondoCOLPENSIONESLista = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                decimal[] fondosprivados = prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                List<HistoriaOTFondoPrivado_M> fondoslista = this.CargarHistoriaFondosPrivados(codPrestacion);
                // Entries with EsPrevio "S" are discarded, as are those whose fund code appears in
                // either exclusion set. Only what remains decides the answer.
                fondoslista = fondoslista.FindAll(x => x.EsPrevio != "S" && !codFondoCOLPENSIONESLista.Contains(x.CodFondoPrivado) && !fondosprivados.Contains(x.CodFondoPrivado));
                return fondoslista.Any() ? "S" : "N";
            }
        }

        /// <summary>
        /// Maps the stored fund history to the view-model type with a mapper configured on each
        /// call, then derives the day and week totals from the mapped list.
        /// </summary>
        public EntidadesPrivadasOTViewModel CargarEntidadesPrivadasOTViewModel(decimal codPrestacion)
        {
            EntidadesPrivadasOTViewModel model = new EntidadesPrivadasOTViewModel()
            {
                Entidades = new AutoMapper.MapperConfiguration(x => x.CreateMap<HistoriaOTFondoPrivado_M, FendaNo.Modelo.PE.HistoriaOTFondoPrivado_M>()).CreateMapper()
                    .Map<List<FendaNo.Modelo.PE.HistoriaOTFondoPrivado_M>>(this.CargarHistoriaFondosPrivados(codPrestacion))
            };
            model.DiasCotizadas = model.Entidades.Sum(x => x.Dias);
            // The summed days are cast to int before dividing, which drops any fraction. Rounding
            // to two decimals then gives, for example, 100 days → 100/7 = 14.29 weeks.
            model.SemanasCotizadas = decimal.Round(((int)model.Entidades.Sum(x => x.Dias)) / 7m, 2);
            return model;
        }

        /// <summary>
        /// Assembles the cuotas partes screen from the benefit, its info record, the employee data,
        /// the per-fund list, its totals and both report records.
        /// </summary>
        public CuotasPartesViewModel CuotasPartes(decimal codPrestacion)
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                PrestacionOTPen_MPE prestacionPension = SeleccionarPrestacionPen(codPrestacion);
                PrestacionInfo_MPE prestacionInfo = prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
                // Requires the info record to carry NUMVINCULACION, because .Value throws when it
                // is null.
                var datosEmpleado = prestacionPensionPrc.CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NUMVINCULACION.Value);
                CuotasPartesViewModel model = new CuotasPartesViewModel()
                {
                    CodPrestacion = prestacionPension.CODPRESTACION,
                    DatosEmpleadoInfo = datosEmpleado
                };
                // The main type is always read with the fixed code 2, while the subtype comes from
                // the benefit's own CODTIPOPRESTACION.
                model.DatosEmpleadoInfo.TipoPrestacion = this.SeleccionarTipoPrestacionOT(2).TIPOPRESTACION;
                model.DatosEmpleadoInfo.SubTipoPrestacion = this.SeleccionarTipoPrestacionOT(prestacionPension.CODTIPOPRESTACION).TIPOPRESTACION;
                model.DatosEmpleadoInfo.TipoTramite = this.SeleccionarTipoTramite(prestacionPension.CODTIPOTRAMITE).TIPOTRAMITE;
                model.DatosEmpleadoInfo.FechaNacimiento = prestacionInfo.FECHANACIMIENTO;

                model.ObservacionCuotaParte = prestacionPension.OBSCUOTAPARTE;
                model.CuotasPartes = this.CargarCuotasPartes(model.CodPrestacion);
                // Each total falls back to zero when the list is null. An empty list also sums to
                // zero.
                model.TotalDias = model.CuotasPartes?.Sum(x => x.Dias) ?? decimal.Zero;
                model.TotalValor = model.CuotasPartes?.Sum(x => x.Valor) ?? decimal.Zero;
                model.TotalPorcentaje = model.CuotasPartes?.Sum(x => x.Porcentaje) ?? decimal.Zero;
                model.Reporte = this.CargarCuotasPartesReporte(model.CodPrestacion);
                // Turns on the silence-template option when any fund is in state 5, which the
                // state table labels "Silencio Administrativo".
                model.GenerarPlantillaSilencioAdmin = model.CuotasPartes?.Any(x => x.Estado == 5)??false;
                model.ReporteSilencioAdmin = prestacionPensionPrc.CargarCuotasPartesReporteSilencioAdmin(model.CodPrestacion);
                return model;
            }
        }

        /// <summary>
        /// Loads the per-fund rows and labels each one with its management state. Rows in state 1
        /// that have a delivery date also get an aging status and a traffic-light color, based on
        /// the days elapsed since delivery.
        /// </summary>
        public List<CuotasPartesInfo> CargarCuotasPartes(decimal codPrestacion)
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                decimal[] fondosprivados = prestacionPensionPrc.ListaFondosPrivados().ToArray();
                var cuotasPartes = (_prestacionOTBD.CargarCuotasPartes(codPrestacion, fondosprivados.ToList()));
                // Maps state codes to display labels. ActualizarCoutaParte and ValidarCoutaParte
                // accept the same five codes.
                var estados = new Dictionary<decimal, string>()
            {
                {1,"En Consulta" },
                {2,"Aceptada" },
                {3,"Negada" },
                {4,"Con Observaciones" },
                {5,"Silencio Administrativo" }
            };

                // Both alias tables map day thresholds to a status or a color. If either table is
                // missing or empty, the rows are returned before the loop runs, so EstadoGestion
                // is not filled in either.
                var diasEstadoDictEST = this.Motor.LeerAliasNumero("PREPEN_CUOPARSEM_EST");
                var diasEstadoDictCOL = this.Motor.LeerAliasNumero("PREPEN_CUOPARSEM_COL");
                if (diasEstadoDictEST is null || !diasEstadoDictEST.Any() || diasEstadoDictCOL is null || !diasEstadoDictCOL.Any())
                {
                    return cuotasPartes;
                }

                // The entries are ordered by key so the thresholds ascend, which lets
                // LastOrDefault below pick the highest threshold the elapsed days have reached.
                // For example, with thresholds 0, 10 and 20 and 15 elapsed days, the entry for 10
                // wins. Below the smallest threshold the result is null.
                var diasEstadoListaEST = diasEstadoDictEST.OrderBy(x => x.Key).Select(x => new { Dias = Convert.ToInt32(x.Key), Estado = x.Value });
                var diasEstadoColoresListaCOL = diasEstadoDictCOL.OrderBy(x => x.Key).Select(x => new { Dias = Convert.ToInt32(x.Key), Color = x.Value });

                foreach (var cuotaParte in cuotasPartes)
                {
                    if (cuotaParte.CodFondo == -1)//No debe generar cuotas partes
                        continue;
                    else
                    {
                        // A null state, or a code that is not in the table, is labeled
                        // "Pendiente". Any other state gets its label from the table.
                        if (!cuotaParte.Estado.HasValue || !estados.ContainsKey(cuotaParte.Estado.Value))
                            cuotaParte.EstadoGestion = "Pendiente";
                        else if (!estados.ContainsKey(cuotaParte.Estado.Value))
                            cuotaParte.EstadoGestion = "Estado Desconocido";
                        else
                            cuotaParte.EstadoGestion = estados[cuotaParte.Estado.Value];
                        // Aging applies only while a fund is in state 1 and has a delivery date.
                        // All other rows keep only their label.
                        if (!cuotaParte.Estado.HasValue || cuotaParte.Estado.Value != 1 || cuotaParte.FechaEntrega == null)
                            continue;
                        // Counts the days from the stored delivery date to today, and that count
                        // is matched against the thresholds.
                        var dias = Fecha.DiferenciaDias(cuotaParte.FechaEntrega.Value, DateTime.Today);
                        cuotaParte.EstadoRespuesta = diasEstadoListaEST.LastOrDefault(x => x.Dias <= dias)?.Estado;
                        cuotaParte.ColorSemaforo = diasEstadoColoresListaCOL.LastOrDefault(x => x.Dias <= dias)?.Color;
                    }
                }
                return cuotasPartes;
            }
        }


        /// <summary>
        /// Returns the generated cuotas partes report that the benefit's CODPETICIONCP points to.
        /// When no request is linked, it returns a report object with nothing filled in, and
        /// callers check its code, state and file to detect that case.
        /// </summary>
        public CuotasPartesReporte CargarCuotasPartesReporte(decimal codPrestacion)
        {
            CuotasPartesReporte reporte = new CuotasPartesReporte();
            using (ReporteBD reporteBD = new ReporteBD(Motor))
            {
                PrestacionOTPen_MPE prestacionPension = SeleccionarPrestacionPen(codPrestacion);

                if (prestacionPension.CODPETICIONCP.HasValue)
                {
                    PeticionArchivo_M archivo = reporteBD.SeleccionarPeticionArchivo(prestacionPension.CODPETICIONCP.Value);
                    reporte.CodReporte = archivo.CODPETICION;
                    reporte.Reporte = archivo.NOMBREARCHIVOCORTO;
                    reporte.Estado = archivo.ESTADO;
                    reporte.Archivo = archivo.ARCHIVO;
                    reporte.ArchivoByte = archivo.ARCHIVOBYTE;
                }
            }
            return reporte;
        }

        /// <summary>
        /// Builds the edit model for one fund. CuotaParte is null when the fund is not in the
        /// per-fund list, and Estado stays zero when no stored row exists for the fund.
        /// </summary>
        public CuotasPartesEntidadReporte CuotaParte(decimal codFondo, decimal codPrestacion)
        {
            CuotasPartesEntidadReporte model = new CuotasPartesEntidadReporte();
            PrestacionOTPen_MPE prestacionPension = SeleccionarPrestacionPen(codPrestacion);
            model.CodFondo = codFondo;
            model.CodPrestacion = prestacionPension.CODPRESTACION;
            model.CuotaParte = CargarCuotasPartes(model.CodPrestacion).Find(x => x.CodFondo == codFondo);

            model.Estado = decimal.Zero;

            // Only an existing row supplies state, send method, dates, filing number and
            // observation. Without one, those fields keep their defaults.
            bool existeCuotaPartePension = _prestacionOTBD.ExisteCuotasPartesPension(codFondo, codPrestacion);
            if (existeCuotaPartePension)
            {
                CuotasPartesOT_MPE cuotasPartesPension = this.ObtenerCuotasPartesPension(codFondo, codPrestacion);
                model.Estado = cuotasPartesPension.ESTADO;
                model.MetodoEnvio = cuotasPartesPension.METODOENVIO;
                model.FechaEntrega = cuotasPartesPension.FECHAENTREGA;
                model.Radicado = cuotasPartesPension.RADICADO;
                model.FechaRadicado = cuotasPartesPension.FECHARADICADO;
                model.Observacion = cuotasPartesPension.OBSERVACION;
            }

            return model;
        }

        public CuotasPartesOT_MPE ObtenerCuotasPartesPension(decimal codFondo, decimal codPrestacion)
        {
            return _prestacionOTBD.ObtenerCuotasPartesPension(codFondo, codPrestacion);
        }

        /// <summary>
        /// Saves one fund's state after ValidarCoutaParte passes. State 1 inserts a new row, and
        /// states 2–5 update the stored row. The two lists do not overlap, so at most one branch
        /// runs.
        /// </summary>
        public void ActualizarCoutaParte(CuotasPartesEntidadReporte modelo)
        {
            var permitididas = new List<decimal>() { 1 };
            var permitididasActualizar = new List<decimal>() { 2, 3, 4, 5 };
            this.ValidarCoutaParte(modelo);
            CuotasPartesOT_MPE model = new CuotasPartesOT_MPE();

            if (permitididas.Contains(modelo.Estado.Value))
            {
                model.CODFONDO = modelo.CodFondo;
                model.CODPRESTACION = modelo.CodPrestacion;
                model.ESTADO = modelo.Estado.Value;
                model.METODOENVIO = modelo.MetodoEnvio.Value;
                // The delivery date defaults to now. Send method 2 overwrites it with the
                // user-entered delivery date, filing date and filing number.
                model.FECHAENTREGA = DateTime.Now;
                model.OBSERVACION = modelo.Observacion;
                if(model.METODOENVIO == 2)
                {
                    model.FECHAENTREGA = modelo.FechaEntrega.Value;
                    model.FECHARADICADO = modelo.FechaRadicado.Value;
                    model.RADICADO = modelo.Radicado;
                }
                // With send method 1, the email is first run in validate-only mode, so a missing
                // address, template or report throws before anything is inserted. The real send
                // happens after the insert, and its failures are logged instead of thrown.
                if(model.METODOENVIO == 1)
                    this.EnviarCorreoCuotaParte(model.CODFONDO, model.CODPRESTACION, true);
                _prestacionOTBD.InsertarCoutaParte(model);
                if (model.METODOENVIO == 1)
                    this.EnviarCorreoCuotaParte(model.CODFONDO, model.CODPRESTACION);
            }
            if (permitididasActualizar.Contains(modelo.Estado.Value))
            {
                // The update reloads the stored row, so only ESTADO and OBSERVACION change and the
                // send data from the insert is kept.
                model = this.ObtenerCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);
                model.ESTADO = modelo.Estado.Value;
                model.OBSERVACION = modelo.Observacion;
                _prestacionOTBD.ActualizarCoutaParte(model);
            }
        }

        /// <summary>
        /// Enforces the per-fund rules, throwing ApplicationException on the first one broken. The
        /// benefit must allow the "ESTCUOPAR" action, and the state must be 1–5.
        /// </summary>
        private void ValidarCoutaParte(CuotasPartesEntidadReporte modelo)
        {
            ValidarAccionXPrestacion(this.Motor, modelo.CodPrestacion, "ESTCUOPAR");
            var valoresPermitidos = new List<decimal>() { 1, 2, 3, 4, 5 };
            var activar = new List<decimal>() { 1 };
            var obsRequerida = new List<decimal>() { 3, 4 };
            var docRequerido = new List<decimal>() { 2, 3 };
            var metdodosPermitidos = new List<decimal>() { 1, 2 };

            if (modelo.Estado == null)
                throw new ApplicationException("Estado no puede estar vacío");

            if (!valoresPermitidos.Contains(modelo.Estado.Value))
                throw new ApplicationException("Estado no es valido");

            // These checks run only when a row already exists. They reject repeating the stored
            // state, they require an observation for states 3 and 4, and they require a stored
            // support document for states 2 and 3.
            var existeCuotaPartePension = this._prestacionOTBD.ExisteCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);
            if (existeCuotaPartePension)
            {
                CuotasPartesOT_MPE cuotasPartesPension = this.ObtenerCuotasPartesPension(modelo.CodFondo, modelo.CodPrestacion);
                if (cuotasPartesPension.ESTADO == modelo.Estado)
                    throw new ApplicationException("Esta acción no es válida");
                if (obsRequerida.Contains(modelo.Estado.Value))
                {
                    if (string.IsNullOrWhiteSpace(modelo.Observacion))
                        throw new ApplicationException("Observación no puede estar vacío si fue rechazado");
                }
                if (docRequerido.Contains(modelo.Estado.Value))
                {
                    // SOPORTERUTA is set by GuardarDocumento and cleared by
                    // EliminarDocumentoCuotaParte, so a document must be uploaded before a fund
                    // can be marked state 2 or 3.
                    if (string.IsNullOrWhiteSpace(cuotasPartesPension.SOPORTERUTA))
                        throw new ApplicationException("Documento obligatorio para esta continuar");
                }
            }
            // Moving to state 1 requires send method 1 or 2, and a generated report whose Estado
            // is "T" and whose file name is set.
            if (activar.Contains(modelo.Estado.Value))
            {
                if (modelo.MetodoEnvio == null)
                    throw new ApplicationException("Método de envío no puede estar vacío");

                if (!metdodosPermitidos.Contains(modelo.MetodoEnvio.Value))
                    throw new ApplicationException("Método de envío no es valido");

                var cuotaParteReporte = this.CargarCuotasPartesReporte(modelo.CodPrestacion);

                if (cuotaParteReporte is null || cuotaParteReporte.Estado != "T" || string.IsNullOrWhiteSpace(cuotaParteReporte.Archivo))
                    throw new ApplicationException("No se puede enviar el correo si no ha generado la plantilla de cuotas partes");

                // Manual delivery (method 2) needs both dates to be present and not in the future,
                // along with a non-blank filing number.
                if (modelo.MetodoEnvio.Value == 2)
                {
                    if (modelo.FechaEntrega == null)
                        throw new ApplicationException("Fecha entrega no puede estar vacío");
                    if (modelo.FechaEntrega.Value > DateTime.Now)
                        throw new ApplicationException("Fecha entrega no pueden ser mayor a la fecha actual");
                    if (modelo.FechaRadicado == null)
                        throw new ApplicationException("Fecha radicado no puede estar vacío");
                    if (modelo.FechaRadicado.Value > DateTime.Now)
                        throw new ApplicationException("Fecha radicado no pueden ser mayor a la fecha actual");
                    if (string.IsNullOrWhiteSpace(modelo.Radicado))
                        throw new ApplicationException("Radicado no puede estar vacío");
                }

            }

        }

        /// <summary>
        /// Looks up the fund's email, the template and the benefit's report, then sends the email
        /// with the report bytes attached under the report's short file name. With soloValidar true
        /// it only performs these checks and throws on failure.
        /// </summary>
        public void EnviarCorreoCuotaParte(decimal codFondo, decimal codPrestacion, bool soloValidar = false)
        {
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {

                    var administradora = prestacionPensionPrc.ObtenerAdministradoraPension(codFondo);
                    if (string.IsNullOrWhiteSpace(administradora.EMAIL))
                        throw new ApplicationException($"No fue posible cargar el correo del fondo {codFondo}");
                    var plantilla = this.ObtenerCorreoPlantillaCuotaParte();

                    var cuotaParteReporte = this.CargarCuotasPartesReporte(codPrestacion);

                    // A report code that is not positive is treated as no report being available
                    // to attach.
                    if (cuotaParteReporte.CodReporte <= 0)
                        throw new ApplicationException("No fue posible cargar el reporte de cuotas partes que se debe adjuntar al correo");

                    if (!soloValidar)
                    {


                        ModeloEnvioCorreo model = ModeloEnvioCorreo.Add(administradora.EMAIL, plantilla.ASUNTO, plantilla.PLANTILLACUERPO);

                        prestacionPensionPrc.EnviarCorreoConAdjunto(model, cuotaParteReporte.ArchivoByte, cuotaParteReporte.Reporte);
                    }
                }
            }
            catch (Exception ex)
            {
                // In validate-only mode the error reaches the caller. Otherwise it is recorded
                // against the benefit under "CuotaParte_EnvioCorreo" and swallowed, so
                // ActualizarCoutaParte still completes after the insert.
                if (soloValidar) throw ex;
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    prestacionPrc.InsertarPrestacionError(codPrestacion, "CuotaParte_EnvioCorreo", mensaje);
                }
            }
        }

        /// <summary>
        /// Loads the email template stored under the key "PREPENOTCUOPAR" and throws when it is
        /// absent.
        /// </summary>
        private CorreoPlantilla_MH ObtenerCorreoPlantillaCuotaParte()
        {
            using (ProcesoPrestacionPrc prestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                CorreoPlantilla_MH plantilla = prestacionPrc.SeleccionarCorreoPlantilla("PREPENOTCUOPAR");

                if (plantilla is null)
                    throw new ApplicationException($"No pudo cargar la plantilla PREPENOTCUOPAR para el envío de correo");

                return plantilla;
            }
        }

        /// <summary>
        /// Keeps the text after the last dot as the extension. For example, "acta.final.pdf" with
        /// benefit 15 and fund "7" becomes "PRE-PENOT15-CP7.pdf". A name with no dot uses the whole
        /// name as its extension.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual,decimal codPrestacion,string codFondo)
        {
            string[] splitNombreActual = nombreActual.Split('.');
            string extensionArchivoActual = splitNombreActual[splitNombreActual.Length - 1];
            return $"PRE-PENOT{codPrestacion}-CP{codFondo}.{extensionArchivoActual}";
        }

        /// <summary>
        /// Loads the stored fund row, so a row must already exist, then writes the new name, the
        /// original name and the path of the support document.
        /// </summary>
        public void GuardarDocumento(decimal codPrestacion,decimal codFondo, string nombreActual, string nuevoNombre, string ruta)
        {
            CuotasPartesOT_MPE modelo = this.ObtenerCuotasPartesPension(codFondo, codPrestacion);
            modelo.SOPORTENOMBRE = nuevoNombre;
            modelo.SOPORTENOMBREORIGINAL = nombreActual;
            modelo.SOPORTERUTA = ruta;
            _prestacionOTBD.GuardarDocumentoCuotaParte(modelo);
        }

        public void EliminarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            _prestacionOTBD.EliminarDocumentoCuotaParte(codFondo, codPrestacion);
        }

        /// <summary>
        /// Closes the cuotas partes stage with state 2 (approve) or 3 (reject) once the action
        /// check passes. Any other state throws.
        /// </summary>
        public void ActualizarSolicitudCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {
            using (ProcesoPrestacionPrc pro = new ProcesoPrestacionPrc(Motor))
            {
                ValidarAccionXPrestacion(this.Motor, codPrestacion, "ESTCUOPAR");
                bool existeCuotaPartePension = _prestacionOTBD.ExisteCuotasPartesPension(codPrestacion);

                if (!existeCuotaPartePension)
                    throw new ApplicationException("No se han gestionado Cuotas partes");
                List<CuotasPartesOT_MPE> cuotasPartes = this.ObtenerCuotasPartesPension(codPrestacion);
                List<CuotasPartesInfo> entidades = this.CargarCuotasPartes(codPrestacion);
                // The stage is blocked while any stored row is still in state 1, or while any
                // listed fund other than -1 has no stored row.
                if (cuotasPartes.Any(x => x.ESTADO == 1) || entidades.Any(x => x.CodFondo != -1 && !cuotasPartes.Exists(y => y.CODFONDO == x.CodFondo)))
                    throw new ApplicationException("No se han gestionado todas las entidades");

                // When any fund is in state 5, a silence template with a file name must already be
                // stored before either outcome is allowed.
                bool hayQueGenerarPlantilla = entidades != null ?  entidades.Any(x => x.Estado == 5):false;
                if (hayQueGenerarPlantilla)
                {
                    PensionSilencioAdmin_MPE plantilla = _prestacionOTBD.SeleccionarPensionSilencioAdmin(codPrestacion);
                    if (plantilla is null || string.IsNullOrWhiteSpace( plantilla.NOMBREARCHIVO ))
                        throw new ApplicationException("Debe generar y adjuntar la plantilla de silencio administrativo antes de continuar");
                }

                if (estado == 2) //gestion exitosa
                {
                    // Approval is refused if any fund row is in state 3. Otherwise the request is
                    // updated, the cuotas partes document is recorded and the step advances as
                    // approved.
                    if (cuotasPartes.Any(x => x.ESTADO == 3))//Si ha rechazado
                        throw new ApplicationException("No puede aprobar cuando una entidad rechazo");
                    _prestacionOTBD.ActualizarSolicitudCoutaParte(codPrestacion, estado, observacionCuotaParte);
                    this.InsertarDocumentoCoutaParte(codPrestacion);
                    MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Aprobar);
                }
                else if (estado == 3) //rechazado
                {
                    // Rejection requires an observation, then updates the request and advances the
                    // step as rejected without recording the document.
                    if (string.IsNullOrWhiteSpace(observacionCuotaParte))
                        throw new ApplicationException("Observación no puede estar vacía si ha rechazado");
                    _prestacionOTBD.ActualizarSolicitudCoutaParte(codPrestacion, estado, observacionCuotaParte);
                    MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Rechazado);
                }
                else
                {
                    throw new ApplicationException("Estado no es válido");
                }
            }
        }

        /// <summary>
        /// Returns every stored fund row for the benefit. ActualizarSolicitudCuotaParte uses this
        /// list to check row states and coverage.
        /// </summary>
        private List<CuotasPartesOT_MPE> ObtenerCuotasPartesPension(decimal codPrestacion)
        {
            return _prestacionOTBD.ObtenerCuotasPartesPension(codPrestacion);
        }
    }
}
