/*
 * Runs the business workflow for fallo records on top of FalloBD. It filters and orders work lists
 * by the caller's roles, and builds the view models for the document-validation,
 * payment-management and liquidation screens. It records per-document criteria answers and files,
 * and moves a fallo through its process steps with ProcesoFalloPrc.TransaccionSiguientePaso after
 * a role-or-owner check. All data-access objects share one Motor, whose Usuario drives every role
 * lookup. Several loaders read the employee's cesantías first and use the entidad of the first one
 * to pick a per-entity connection string, which the IPC, liquidation and vinculación queries then
 * need. Liquidation is only queued here, as an asynchronous FM process.
 */
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.Email;
using FendaNo.Proceso.Particular;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
using FalloInfo_M = FendaNo.Modelo.PE.FalloInfo_M;
using CorreoPlantilla_MH = FendaNo.Modelo.PE.CorreoPlantilla_MH;
using Docente_M = FendaNo.Modelo.PE.PEParticular.Docente_M;
using FendaNo.Modelo.Email;
using FendaNo.BD.AH;
using FendaNo.BD.Particular.PE;
using FendaNo.BD.Contexto;

namespace FendaNo.Proceso.PE {
    /// <summary>
    /// Holds no per-call state beyond the data-access objects, so every public method re-reads what
    /// it needs (fallo, roles, process step) from the database on each call.
    /// </summary>
    public class FalloPrc : BasePrc {
        /// <summary>
        /// Main data access for fallos, documents, criteria, cesantías and liquidation data; every
        /// other method here goes through it.
        /// </summary>
        private readonly FalloBD _falloBD;
        /// <summary>
        /// Used only to read the process log shown on the validation and payment screens.
        /// </summary>
        private BD.PE.PrestacionEconomicaBD _prestacionEconomicaBD;
        /// <summary>
        /// Used only for the business-day arithmetic in ObtenerFechaIniSXMFOMAG.
        /// </summary>
        BD.UtilBD _utilidadBD;

        /// <summary>
        /// All three data-access objects are bound to the same Motor as the base class, so they see
        /// the same user and settings.
        /// </summary>
        public FalloPrc(BD.Motor motor) : base(motor) {
            _falloBD = new FalloBD(motor);
            _prestacionEconomicaBD = new BD.PE.PrestacionEconomicaBD(motor);
            _utilidadBD = new BD.UtilBD(motor);
        }
        /// <summary>
        /// Pass-through to FalloBD with no checks of its own.
        /// </summary>
        public async Task<AliasNumeroDet_MFM> SeleccionarAliasNumero(string codAliasNumero, string codEntrada) {
            return await _falloBD.SeleccionarAliasNumero(codAliasNumero, codEntrada);
        }

        public Fallo_MPE SeleccionarFallo(decimal codFallo) {
            return _falloBD.SeleccionarFallo(codFallo);
        }

        /// <summary>
        /// Retorna la vista formateada para la grilla de opciones
        /// </summary>
        public async Task CargarFiltroFallos(FalloFiltroViewModel modelo)
        {
            // Filled only from the validator and liquidator role flags. A user with neither role
            // passes an empty list. A user with both gets the four shared states twice, because
            // the list is passed as built, with no de-duplication.
            List<decimal> estadosValidos = new List<decimal>();
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            // The same role set that EsCoordinador checks; the flag goes to the query together
            // with the state list and the liquidator flag.
            bool esCoordinador = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ", "ConsultorFallo" });
            bool esValidador = await usuarioBD.TieneRol(this.Motor.Usuario, "ValidadorDocFallo");
            bool esLiquidadorInte = await usuarioBD.TieneRol(this.Motor.Usuario, "LiquidadorInteFallo");
            if (esValidador)
                estadosValidos.AddRange(new List<decimal> { (decimal)EnumEstadoConciliacion.Pendiente, (decimal)EnumEstadoConciliacion.SinAceptarConsejoDirectivo, (decimal)EnumEstadoConciliacion.Finalizado, 
                    (decimal)EnumEstadoConciliacion.LiqConteCorregidaMintic, (decimal)EnumEstadoConciliacion.PagoParcial, (decimal)EnumEstadoConciliacion.Rechazado, (decimal)EnumEstadoConciliacion.Reconocido});

            if (esLiquidadorInte)
                estadosValidos.AddRange(new List<decimal> { (decimal)EnumEstadoConciliacion.LiqConteCorregidaMintic, (decimal)EnumEstadoConciliacion.PagoParcial, (decimal)EnumEstadoConciliacion.Rechazado, (decimal)EnumEstadoConciliacion.Reconocido });

            // FalloBD applies the role flags and states; this method only shapes the result and
            // writes it back into the caller's model.
            IList<FalloFiltroItem> data = await _falloBD.CargarFiltroFallo(modelo, esCoordinador, estadosValidos, esLiquidadorInte);

            // The substantiator flag is always false here, so validators get
            // SinAceptarConsejoDirectivo items last and everyone else gets plain ordering by
            // request date.
            modelo.FiltroLista = OrdenarListaPorPrioridad(data, esValidador, false);

        }

        /// <summary>
        /// Uses the same three roles that CargarFiltroFallos treats as coordinator, so both agree
        /// on who counts as one.
        /// </summary>
        public async Task<bool> EsCoordinador() {
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            return await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ", "ConsultorFallo" });
        }

        /// <summary>
        /// Looks up users of type U holding the given role object who can take fallos at the
        /// Registrado step. The literal 1 is passed to the query as is. An empty result throws
        /// instead of returning an empty list.
        /// </summary>
        public List<UsuarioAsignarFallo_M> ObtenerUsuariosValidacionDocumentos(string objeto) {
            string codTipo = EnumTipoAsignacion.U.ToString();
            List<decimal> codigos = new List<decimal>() {
                (decimal)EnumEstadoPasoFallo.Registrado
            };
            List<UsuarioAsignarFallo_M> lista = _falloBD.ObtenerUsuarioAsignarMasivo(objeto, codTipo, codigos, 1);
            if (!lista.Any()) throw new ApplicationException($"Error asignando usuario al fallo. No existen usuarios asignados al rol objeto {objeto}.");
            return lista;
        }
        /// <summary>
        /// Creates all fallos in one call, attached to the first process step, then marks the ones
        /// whose employee has a matching OT.
        /// </summary>
        public void CrearFalloMasivo(List<Fallo_MPE> falloModelo) {
            ProcesoFalloPrc procesoFalloPrc = new ProcesoFalloPrc(this.Motor);
            List<ProcesoPasoFallo_MPE> procesoPasosFallo = procesoFalloPrc.SeleccionarProcesoPasos();
            // Picks the step with the lowest ORDEN. If no steps are configured, FirstOrDefault
            // returns null and reading CODPROCEOPASO throws NullReferenceException before anything
            // is written.
            decimal codProceso = procesoPasosFallo.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCEOPASO;
            ProcesoFallo_MPE modeloProceso = new ProcesoFallo_MPE() {
                //Numero proceso creado del paso inicial.
                CODPROCESO = codProceso,
                CODESTADOPASO = (decimal)EnumEstadoPaso.EnProceso,
                CODESTADOPASOFALLO = (decimal)EnumEstadoPasoFallo.Registrado
            };
            // Must run before ValidarFallosVA, because the VA update and the emails refer to
            // fallos that now exist.
            _falloBD.CrearFallosMasivo(falloModelo, modeloProceso);
            ValidarFallosVA(falloModelo); // Busca los fallos en el modelo precargado para marcarlos como fallosVA
        }

        /// <summary>
        /// An inner join of OT solicitors with the new fallos' employees. Join yields one row per
        /// matching pair, so an OT whose solicitor has two fallos in the list appears twice, is
        /// passed twice to the update, and gets two emails.
        /// </summary>
        public void ValidarFallosVA(List<Fallo_MPE> listaFallos)
        {
            // Obtengo todas las OT que ordenan fallos.
            List<PrestacionOTCes_MPE> otFallos = _falloBD.ObtenerListaOtFallos();
            // Selecciono las OT que coinciden con la prestacion
            List<PrestacionOTCes_MPE> fallosVA = otFallos.Join(listaFallos, fva => fva.CODSOLICITANTE, f => f.CODEMPLEADO, (fva, f) => fva).ToList();
            // Updates happen before any mail is sent, so a mail failure leaves the VA marks in
            // place.
            _falloBD.ActualizarFallosVA(fallosVA);

            // Runs synchronously inside this call; a mail that throws stops the loop, and later
            // solicitors get no mail.
            EnviarEmailAsync(fallosVA);
        }

        /// <summary>
        /// Sends one HTML mail per non-null entry, re-reading the PESMF template each time. It
        /// fills [NOMBRE] and [NUMDERADICADO] in the template, then splits the text at '/' into two
        /// table rows.
        /// </summary>
        public void EnviarEmailAsync(List<PrestacionOTCes_MPE> listaFallosVA)
        {
            // Recorro los fallos VA para enviarles el correo.
            foreach (var solicitante in listaFallosVA)
            {
                if (solicitante != null)
                {
                    // The entry is skipped only when both addresses are blank; otherwise the
                    // primary address is used and the alternate is the fallback.
                    if (string.IsNullOrWhiteSpace(solicitante.EMAILSOLICITANTE) && string.IsNullOrWhiteSpace(solicitante.EMAILALTERNO)) continue;
                    string encabezado = "";

                    CorreoPlantilla_MH plantilla = _falloBD.ObtenerMensaje("PESMF");
                    // Replace leaves the text unchanged when a placeholder is absent; a null
                    // SOLICITANTE or NUMERORADICADO replaces it with an empty string.
                    encabezado = plantilla.CORREOPLANTILLA.Replace("[NOMBRE]", solicitante.SOLICITANTE);
                    encabezado = encabezado.Replace("[NUMDERADICADO]", solicitante.NUMERORADICADO);

                    // The template text must contain at least one '/'. Without one, texto has a
                    // single element and texto[1] throws IndexOutOfRangeException. With more than
                    // one, segments after the second are dropped.
                    var texto = encabezado.Split('/');

                    string contenido = $@"<html>
                                    <body style=""font-family: arial, sans-serif;"">
                                    <table>
	                                    <tr><td style=""padding: 40px 0 0 20px;"">{texto[0]}</td></tr>
	                                    <tr><td style=""padding: 20px 0 0 20px;"">{texto[1]}</td></tr>
                                    </table>
                                    </body>
                                    </html>";

                    // A new MailService is built per recipient from the same Motor.
                    MailService _mailService = new MailService(this.Motor);
                    var req = new MailRequest
                    {
                        ToEmail = string.IsNullOrWhiteSpace(solicitante.EMAILSOLICITANTE) ? solicitante.EMAILALTERNO : solicitante.EMAILSOLICITANTE,
                        Subject = plantilla.ASUNTO,
                        Body = contenido,
                    };
                    _mailService.SendEmail(req);
                }
            }
        }

        /// <summary>
        /// Pass-through; the BD layer does all the work.
        /// </summary>
        public async Task<FalloDocumentoObservacion> CargarObservaciones(decimal codFallo, decimal codTipoDocumento) {
            return await _falloBD.CargarObservaciones(codFallo, codTipoDocumento);
        }

        public async Task InsertarObservaciones(ObservacionDocumentoFallo modelo) {
            await _falloBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Persists the edited docente data with no permission check at this level.
        /// </summary>
        public async Task GuardarDocente(FalloInfo_M modelo)
        {
            await _falloBD.GuardarDocente(modelo);
        }

        /// <summary>
        /// Links a fallo to a prestación code as given, without validation.
        /// </summary>
        public async Task GuardarPrestacion(decimal codFallo, decimal codPrestacion) {
            await _falloBD.GuardarPrestacion(codFallo, codPrestacion);
        }

        /// <summary>
        /// Obtiene el view model del fallo para la validacion de la documentacion
        /// </summary>
        public async Task<EditarFalloViewModel> CargarValidacionDocumentosFallo(decimal codFallo) {
            // Read access is allowed when the user has one of the manager roles or is a
            // ConsultorFallo; anyone else gets an ApplicationException before any fallo data is
            // loaded.
            EditarFalloViewModel modelo = new EditarFalloViewModel();
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            
            modelo.EsConsultor = await usuarioBD.TieneRol(Motor.Usuario, "ConsultorFallo");
            modelo.TienePermisos = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ", "ValidadorDocFallo" });
            // Unlike EsCoordinador(), this flag only counts CoordinadorFalloUDJ.
            modelo.EsCoordinador = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorFalloUDJ" });

            if (!modelo.TienePermisos && !modelo.EsConsultor)
                throw new ApplicationException("EL usuario no tiene permisos para gestionar el fallo. PERMISO: ValidadorDocFallo");

            // Consulto el fallo y los datos comunes para las dos fases 
            modelo.Fallo = _falloBD.SeleccionarFalloViewModel(codFallo, FasesEnum.ValidacionDocumentos);

            // Documents are loaded for the ValidacionDocumentos phase, matching the phase used for
            // the fallo itself here.
            modelo.Fallo.Documentos = CargarDocumentosFallo(codFallo, FasesEnum.ValidacionDocumentos);

            //cargar la info de docentes
            modelo.FalloInfo = _falloBD.SeleccionarFalloInfoViewModel(codFallo);

            // Consulto las novedades del proceso
            modelo.LogProceso = SeleccionarLogProceso(codFallo);

            // Stays empty unless cesantías are found; an empty value later skips the IPC lookup.
            string cadenaConexion= "";

            // With no saved info, a placeholder keyed by codFallo is returned, and no cesantías or
            // liquidation data are loaded for it.
            if (modelo.FalloInfo == null)
            {
                FalloInfo_M falloInfo = new();
                falloInfo.CodPrestacion = codFallo;
                modelo.FalloInfo = falloInfo;
            }
            else
            {
                // Loads every cesantía of the employee; the reference filter below may narrow it.
                modelo.Fallo.ListaCesantias = await _falloBD.CargarCesantiasEmpleado((decimal)modelo.FalloInfo.CodEmpleado);

                if (modelo.Fallo.ListaCesantias.Count > 0)
                {
                    // The entidad, and so the database, is taken from the first cesantía in the
                    // order returned, before the reference filter is applied.
                    decimal codEntidad = modelo.Fallo.ListaCesantias.FirstOrDefault().PrestacionEconomica_MPE.CODENTIDAD;
                    cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
                    modelo.Fallo.FalloLiquidacion = await _falloBD.CargarDatosLiquidacion((decimal)modelo.FalloInfo.CodEmpleado, modelo.Fallo.CodPrestacion, cadenaConexion);
                }
            }
            // Keeps only the cesantía whose prestación code equals CodPrestacionRef; with no
            // reference, all cesantías stay.
            if (modelo.Fallo.CodPrestacionRef != null)
            modelo.Fallo.ListaCesantias = modelo.Fallo.ListaCesantias.Where(x => x.PrestacionEconomica_MPE.CODPRESTACIONECONOMICA == modelo.Fallo.CodPrestacionRef).ToList();

            // Both conditions are needed because FalloLiquidacion and the connection string are
            // set together only in the branch above; without the check, IPC could be written to a
            // liquidation that was never loaded.
            if(modelo.Fallo.FechaEjecutoria != null && !string.IsNullOrEmpty(cadenaConexion))
            { 
                modelo.Fallo.FalloLiquidacion.PorcentajeIPCfin = await _falloBD.ObtenerIpc(modelo.Fallo.FechaEjecutoria.Value, cadenaConexion);
            }

            // Adds the escalation state, which only this validation screen shows.
            EscalamientoPrc escalamiento = new EscalamientoPrc(this.Motor);
            modelo.Fallo.Escalamiento = await escalamiento.TieneProcesoEscalamientoFallos(codFallo);

            return modelo;
        }

        /// <summary>
        /// Finds the employee's entidad and asks that entidad's database for the IPC on the given
        /// date.
        /// </summary>
        public async Task<decimal> ObtenerIPC(DateTime fecha, decimal codEmpleado)
        {
            var codEntidad = await _falloBD.ObtenerCodEntidadEmpleado(codEmpleado);

            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            return await _falloBD.ObtenerIpc(fecha, cadenaConexion);
        }

        /// <summary>
        /// se cargan los procesos del fallo
        /// </summary>
        private List<LogProcesoFallo_MPE> SeleccionarLogProceso(decimal codPrestacion)
        {
            // Reads the log by the fallo's code, which is passed as the prestación code.
            return _prestacionEconomicaBD.SeleccionarLogProcesoFallo(codPrestacion);
        }
        /// <summary>
        /// Follows the same steps as CargarValidacionDocumentosFallo, with these differences.
        /// Access needs LiquidadorFallo instead of ValidadorDocFallo. The fallo view is loaded for
        /// the Sustanciacion phase. No escalation data is added.
        /// </summary>
        public async Task<EditarFalloViewModel> CargarGestionPagoFallo(decimal codFallo)
        {
            EditarFalloViewModel modelo = new EditarFalloViewModel();
            var usuarioBD = new BD.AH.UsuarioBD(this.Motor);
            modelo.EsConsultor = await usuarioBD.TieneRol(Motor.Usuario, "ConsultorFallo");
            modelo.TienePermisos = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ", "LiquidadorFallo" });
            modelo.EsCoordinador = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorFalloUDJ" });
            if (!modelo.TienePermisos && !modelo.EsConsultor)
                throw new ApplicationException("EL usuario no tiene permisos para gestionar  el fallo. PERMISO: LiquidadorFallo");
            // Consulto el fallo y los datos comunes para las dos fases 
            modelo.Fallo = _falloBD.SeleccionarFalloViewModel(codFallo, FasesEnum.Sustanciacion);
            // Documents still come from the ValidacionDocumentos phase, even though the fallo view
            // above uses Sustanciacion.
            modelo.Fallo.Documentos = CargarDocumentosFallo(codFallo, FasesEnum.ValidacionDocumentos);
            // Cargo la info de docente
            modelo.FalloInfo = _falloBD.SeleccionarFalloInfoViewModel(codFallo);
            // Consulto las novedades del proceso
            modelo.LogProceso = SeleccionarLogProceso(codFallo);

            // Empty unless cesantías exist; it gates the IPC lookup the same way as on the
            // validation screen.
            string cadenaConexion            = "";
            if (modelo.FalloInfo == null)
            {
                FalloInfo_M falloInfo = new();
                falloInfo.CodPrestacion = codFallo;
                modelo.FalloInfo = falloInfo;
            }
            else
            {
                modelo.Fallo.ListaCesantias = await _falloBD.CargarCesantiasEmpleado((decimal)modelo.FalloInfo.CodEmpleado);
                if (modelo.Fallo.ListaCesantias.Count > 0)
                {
                    decimal codEntidad = modelo.Fallo.ListaCesantias.FirstOrDefault().PrestacionEconomica_MPE.CODENTIDAD;
                    cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
                    modelo.Fallo.FalloLiquidacion = await _falloBD.CargarDatosLiquidacion((decimal)modelo.FalloInfo.CodEmpleado, modelo.Fallo.CodPrestacion, cadenaConexion);
                }
            }

            // The same reference filter as on the validation screen, applied after the entity was
            // chosen from the unfiltered list.
            if (modelo.Fallo.CodPrestacionRef != null)
                modelo.Fallo.ListaCesantias = modelo.Fallo.ListaCesantias.Where(x=>x.PrestacionEconomica_MPE.CODPRESTACIONECONOMICA == modelo.Fallo.CodPrestacionRef).ToList();

            if (modelo.Fallo.FechaEjecutoria != null && !string.IsNullOrEmpty(cadenaConexion))
            {
                modelo.Fallo.FalloLiquidacion.PorcentajeIPCfin = await _falloBD.ObtenerIpc(modelo.Fallo.FechaEjecutoria.Value, cadenaConexion);
            }
            return modelo;
        }

        /// <summary>
        /// Obtiene los documentos del fallo
        /// </summary>
        public List<DocumentoFallo> CargarDocumentosFallo(decimal codFallo, FasesEnum fase) {
            // The phase enters the query as its numeric Id.
            return _falloBD.CargarDocumentosFallo(codFallo, (decimal)fase.Id);
        }
        /// <summary>
        /// Upserts one criterion answer for a document and phase, then re-evaluates whether the
        /// whole document is valid for that phase.
        /// </summary>
        public void GuardarDocumentoCriterio(decimal codFallo, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple) {
            if (_falloBD.ExisteDocumentoCriterio(codFallo, codTipoDocumento, codCriterio, fase)) {
                _falloBD.ActualizarDocumentoCriterio(codFallo, codTipoDocumento, codCriterio, fase, cumple);
            }
            else {
                FalloDocCriterio_MPE criterioDocumento = new FalloDocCriterio_MPE() {
                    CODPRESTACION = codFallo,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _falloBD.InsertarDocumentoCriterio(criterioDocumento);
            }
            // Runs after every save, so the document flag changes as soon as the last pending
            // criterion is answered.
            ConfirmarDocumentoEsValido(codFallo, codTipoDocumento, fase);
        }

        /// <summary>
        /// Writes a validity flag only when every criterion defined for the phase has an answer.
        /// For example, with 3 phase criteria and 3 answers, 2 of them "S", criteriosOk is 2, not
        /// 3, so "N" is written. With only 2 answers, nothing is written. A phase with no criteria
        /// and no answers gives 0 == 0 and 0 == 0, so "S" is written.
        /// </summary>
        private void ConfirmarDocumentoEsValido(decimal codFallo, decimal codTipoDocumento, decimal fase) {
            // Consulto los criterios para saber cuántos debo responder
            List<CriterioDocFallo_MPE> criterios = _falloBD.SeleccionarCriteriosDocumento(codFallo, codTipoDocumento);
            // Criteria are defined per document type, and only those of the requested phase count.
            List<decimal> codCriterios = criterios.Where(x => x.FASE == fase)
                .Select(x => x.CODCRITERIODOCUMENTO).ToList();
            // Consulto los criterios del documento para comprobar si ya todos fueron respondidos
            List<FalloDocCriterio_MPE> criteriosDocumento = _falloBD.SeleccionarFalloDocumentoCriterio(codFallo, codTipoDocumento, codCriterios);
            // Answers are filtered to the phase again because the query is by criterion code only.
            List<FalloDocCriterio_MPE> criteriosDocumentoFase = criteriosDocumento.Where(x => x.FASE == fase).ToList();
            // Si el número de criterios es igual al número de criterios en fallo, verifico si se puede
            // Indicar que el documento es válido o no
            int numCriterios = codCriterios.Count();
            int numCriteriosDocumento = criteriosDocumentoFase.Count();
            if (numCriterios == numCriteriosDocumento) {
                // Si los criterios de la fase se respondieron todos con Si,
                // se marca el documento como Válido
                // si un criterio es N, el documento es inválido
                int criteriosOk = criteriosDocumentoFase.Count(x => x.CUMPLE == "S");
                // Any answer other than exactly "S" (including "s" or null) makes the document
                // invalid.
                string esValido = numCriteriosDocumento == criteriosOk ? "S" : "N";
                _falloBD.ActualizarDocumentoEsValido(codFallo, codTipoDocumento, esValido);
            }
        }

        /// <summary>
        /// Obtiene el nuevo nombre del archivo en base a la extensión
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codFallo, decimal codTipoDocumento) {
            // The extension is the text after the last dot. For example, "acta.final.pdf" with
            // fallo 15 and type 3 gives "FAL-15-TD3.pdf". A name with no dot keeps the whole name
            // as its extension: "acta" gives "FAL-15-TD3.acta".
            string[] arreglo = nombreActual.Split(".");
            string extension = arreglo[arreglo.Length - 1];
            return $"FAL-{codFallo}-TD{codTipoDocumento}.{extension}";
        }
        public void InsertarNuevoDocumento(decimal codFallo, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta) {
            // Stores both the generated name and the uploaded one, plus the storage path the
            // caller chose.
            FalloDocumento_MPE modelo = new FalloDocumento_MPE() {
                CODPRESTACION = codFallo,
                CODTIPODOCFALLO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _falloBD.InsertarDocumento(modelo);
        }
        public FalloDocumento_MPE Seleccionar(decimal codFallo, decimal codTipoDocumento) {
            return _falloBD.SeleccionarDocumento(codFallo, codTipoDocumento);
        }
        /// <summary>
        /// Reads the path before deleting the row so the caller can still remove the physical file.
        /// If no document exists, Seleccionar returns nothing to read RUTA from and the call throws
        /// before the delete.
        /// </summary>
        public string Eliminar(decimal codFallo, decimal codTipoDocumento) {
            string ruta = Seleccionar(codFallo, codTipoDocumento).RUTA;
            _falloBD.EliminarDocumento(codFallo, codTipoDocumento);
            return ruta;
        }

        /// <summary>
        /// Sorts by a priority key, then by request date. For validators,
        /// SinAceptarConsejoDirectivo gets key 1 and every other state gets 0, so those items sink
        /// to the end. For substantiators, PagoParcial gets 1 and Rechazado gets 2. If both flags
        /// are true, the validator ordering wins. OrderBy is stable, so equal keys and dates keep
        /// their input order.
        /// </summary>
        public static IList<FalloFiltroItem> OrdenarListaPorPrioridad(IList<FalloFiltroItem> lista, bool esValidador = false, bool esSutanciador = false)
        {

            if (esValidador)
            {
                return lista.OrderBy(x => {
                    switch ((EnumEstadoConciliacion)x.CodEstadoFallo)
                    {
                        case EnumEstadoConciliacion.SinAceptarConsejoDirectivo: return 1;
                        default: return 0;
                    }
                }).ThenBy(x => x.FechaSolicitud).ToList();
            }
            else if (esSutanciador)
            {
                return lista.OrderBy(x => {
                    switch ((EnumEstadoConciliacion)x.CodEstadoFallo)
                    {
                        case EnumEstadoConciliacion.PagoParcial: return 1;
                        case EnumEstadoConciliacion.Rechazado: return 2;
                        default: return 0;
                    }
                }).ThenBy(x => x.FechaSolicitud).ToList();
            }

            return lista.OrderBy(x=>x.FechaSolicitud).ToList();
        }

        /// <summary>
        /// Aprobación de la documentación y envío a liquidación
        /// </summary>
        /// <param name="codFallo">Código del fallo</param>
        /// <param name="obs">Observación a documentar en el proceso</param>
        public async Task AprobarValidacionDocumentos(decimal codFallo, string obs, Fallo_M modelo) {
            // Consulto el fallo
            Fallo_MPE modeloFallo = SeleccionarFallo(codFallo);
            // Obtengo si el usuario tiene el rol para aprobar
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            // Passes if the user has either role or is the user recorded on the fallo; only when
            // both conditions fail does it throw.
            bool tieneRol = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "ValidadorDocFallo", "CoordinadorFallo" });
            if (!tieneRol && Motor.Usuario != modeloFallo.USUARIO) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }
            // The start date must be computed before saving, because it travels in the same
            // update. The false flag marks this as the approval save, unlike the
            // liquidation-review save.
            modelo.FechaIniSancionMoraGalbedex = await ObtenerFechaIniSXMFOMAG(codFallo);
            await _falloBD.ActualizarValoresFallo(modelo, codFallo, false);
            // Selecciono las confirmaciones del proceso
            ProcesoFalloPrc procesoFallo = new ProcesoFalloPrc(Motor);
            // Selecciono número Radicado
             modeloFallo.NUMERORADICADO = ObtenerNumeroRadicado(codFallo);
            // The radicado number and date are set only on this in-memory fallo, which is then
            // handed to the step transition.
            modeloFallo.FECHARADICADO = DateTime.Now;            

            // Seleccionar proceso actual
            ProcesoFallo_MPE procesoActual = procesoFallo.SeleccionarProcesoActual(codFallo);

            // Throws InvalidOperationException if the fallo has no employee code.
            modelo.ListaCesantias = await _falloBD.CargarCesantiasEmpleado(modeloFallo.CODEMPLEADO.Value);

            // Without cesantías, no PrestacionInfo is stored and the prestación is not updated,
            // but the step transition below still runs.
            if (modelo.ListaCesantias.Count > 0)
            {
                decimal codEntidad = modelo.ListaCesantias.FirstOrDefault().PrestacionEconomica_MPE.CODENTIDAD;
                string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
                // Can throw ApplicationException when no vinculación or vinculación detail exists,
                // which stops the approval before the step moves; the fallo values saved above
                // stay written.
                GuardarPrestacionInfo(cadenaConexion, modeloFallo.CODEMPLEADO.Value, modeloFallo.CODPRESTACION);
                _falloBD.ActualizarPrestacion(modeloFallo.CODPRESTACION, codEntidad, modeloFallo.CODEMPLEADO.Value);
            }


            // Moves the fallo to the next step as Aprobado; the two true flags and the null
            // arguments are passed as this call needs them.
            procesoFallo.TransaccionSiguientePaso(modeloFallo, procesoActual.CODPROCESO, EnumEstadoPasoFallo.Aprobado, true, true, null, obs, null);

           
        }

        /// <summary>
        /// Adds business days to the fallo's NURF date. The count is read from the
        /// SXMDIASHABILESNURF setting, with 70 as the fallback. int.Parse throws on a non-numeric
        /// setting, and a missing NURF date throws on .Value.
        /// </summary>
        public async Task<DateTime> ObtenerFechaIniSXMFOMAG(decimal codPrestacion)
        {
            var fechaNURF = _falloBD.ObtenerFechaNURF(codPrestacion);
            int diasHabilies = int.Parse(BD.MotorExtension.LeerConfiguracion2(Motor, "SXMDIASHABILESNURF", "70"));
            var fechaHabil = await _utilidadBD.SumaDiasHabilesAsync(1, fechaNURF.Value, diasHabilies
                );
            return fechaHabil;
        }

        public void GuardarPrestacionInfo(string cadenaConexion, decimal codEmpleado, decimal codPrestacion)
        {
            // The context is opened on the per-entity connection string, so every nombramientos
            // query below reads that entidad's database.
            var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            var nombramientosPBD = new NombramientosPBD(Motor, contexto);

            var vinculacionLista = nombramientosPBD.SeleccionarVinculacionLista(codEmpleado);

            if (vinculacionLista is null || !vinculacionLista.Any())
                throw new ApplicationException($"No se encontró una vinculación asociada al empleado {codEmpleado}");

            // The current vinculación is the one with the latest FECHAINGRESOEMPRESA.
            var vinculacion = vinculacionLista.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();

            var vinculacionDetLista = nombramientosPBD.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION);

            // Requires at least one detail row with a start date and TIPOREG 1, 2 or 4, so the
            // selection below always finds a row.
            if (vinculacionDetLista is null || !vinculacionDetLista.Any(x => x.FECHAINI.HasValue && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                throw new ApplicationException($"No se encontró una vinculación detalle asociada al empleado {codEmpleado}");

            // Prefers the latest detail of type 1 or 2, and falls back to the latest of type 4
            // only when none exists.
            var vinculacionDet = vinculacionDetLista.Where(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2)).OrderBy(x => x.FECHAINI).LastOrDefault()
                                    ?? vinculacionDetLista.Where(x => x.FECHAINI != null && x.TIPOREG == 4).OrderBy(x => x.FECHAINI).LastOrDefault();

            // Basic employee data and origin data are used without null checks; a missing docente
            // regime throws on CODREGIMENCESANTIA.Value.
            var empleado = nombramientosPBD.DatosBasicos(codEmpleado);

            var docente = nombramientosPBD.DatosOrigenVinculacion(vinculacion.NUMVINCULACION);

            PrestacionInfo_MPE modelo = new()
            {
                CODEMPLEADO = codEmpleado,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                CODREGIMENCESANTIA = docente.CODREGIMENCESANTIA.Value,
                CODREGIMENPENSION = (decimal)docente.REGIMENPENSIONES,
                NUMVINCULACION = vinculacionDet.NUMVINCULACION,
                VINCULACIONDET = vinculacionDet.VINCULACIONDET,
                CODCARGOEMPRESA = vinculacionDet.CODCARGOEMPRESA,
                CODDEPENDENCIA = vinculacionDet.CODDEPENDENCIA,
                DIRECCION = empleado.DIRECCION,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                EDAD = (decimal)Comun.Util.CalcularEdad((DateTime)empleado.FECHANACIMIENTO),
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                CODCIUDADUBICACIONLABORAL = vinculacionDet.CODCIUDADUBICACIONLABORAL,
                CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO,
                TELEFONO = empleado.TELEFONO,
                EMAIL = empleado.EMAIL,
                CODREGIMENCESANTIASFG = docente.CODREGIMENCESANTIASFG,
                CODPRESTACION = codPrestacion
            };
            // Inserts one snapshot row per call; it is linked to the fallo through CODPRESTACION.
            _falloBD.InsertarPrestacionInfo(modelo);
        }

        /// <summary>
        /// Enviar la liquidación a revisión del coordinador del fallo
        /// </summary>
        public async Task EnviarLiquidacionRevision(FalloLiquidacionViewModel model, string obs, Fallo_M modelo) {
            // Consulto el fallo
            Fallo_MPE modeloFallo = SeleccionarFallo(model.CodPrestacion);

            // Obtengo si el usuario tiene el rol para aprobar
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            // Uses the same role-or-owner rule as approving document validation.
            bool tieneRol = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "ValidadorDocFallo", "CoordinadorFallo" });
            if (!tieneRol && Motor.Usuario != modeloFallo.USUARIO) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }

            // The true flag distinguishes this save from the approval save, which passes false.
            await _falloBD.ActualizarValoresFallo(modelo, model.CodPrestacion, true);
            // Selecciono el proceso
            ProcesoFalloPrc procesoFallo = new ProcesoFalloPrc(Motor);
            ProcesoFallo_MPE procesoActual = procesoFallo.SeleccionarProcesoActual(model.CodPrestacion);
            // Unlike approval, the second flag is false and the liquidation view model is passed
            // on to the transition.
            procesoFallo.TransaccionSiguientePaso(modeloFallo, procesoActual.CODPROCESO, EnumEstadoPasoFallo.Aprobado, true, false, null, obs, model);
        }

        /// <summary>
        /// Returns the fallo by moving its current step to Rechazado. It allows CoordinadorFallo or
        /// LiquidadorFallo, or the fallo's own user.
        /// </summary>
        public async Task DevolverProceso(decimal codFallo, string obs) {
            // Consulto el fallo
            Fallo_MPE modeloFallo = SeleccionarFallo(codFallo);
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            bool tieneRol = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "CoordinadorFallo", "LiquidadorFallo" });
            if (!tieneRol && Motor.Usuario != modeloFallo.USUARIO) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }
            ProcesoFalloPrc procesoFallo = new ProcesoFalloPrc(Motor);
            ProcesoFallo_MPE procesoActual = procesoFallo.SeleccionarProcesoActual(codFallo);
            // Uses the same flags as approval (true, true), but with the Rechazado state.
            procesoFallo.TransaccionSiguientePaso(modeloFallo, procesoActual.CODPROCESO, EnumEstadoPasoFallo.Rechazado, true, true, null, obs, null);
        }

        /// <summary>
        /// confirmar la liquidación por parte del coordinador del fallo
        /// </summary>
        public async Task ConfirmarLiquidacion(decimal codFallo, string obs) {
            // Consulto el fallo
            Fallo_MPE modeloFallo = SeleccionarFallo(codFallo);
            // Obtengo si el usuario tiene el rol para aprobar
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            // Accepts both liquidator roles and the coordinator, as well as the fallo's own user.
            bool tieneRol = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "LiquidadorFallo", "LiquidadorInteFallo", "CoordinadorFallo" });
            if (!tieneRol && Motor.Usuario != modeloFallo.USUARIO) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }
            // Selecciono el proceso
            ProcesoFalloPrc procesoFallo = new ProcesoFalloPrc(Motor);
            ProcesoFallo_MPE procesoActual = procesoFallo.SeleccionarProcesoActual(codFallo);
            procesoFallo.TransaccionSiguientePaso(modeloFallo, procesoActual.CODPROCESO, EnumEstadoPasoFallo.Aprobado, true, false, null, obs, null);
        }

        public async Task ReliquidarFallo(decimal codFallo, string obs) {
            // Consulto el fallo
            Fallo_MPE modeloFallo = SeleccionarFallo(codFallo);
            // Obtengo si el usuario tiene el rol para aprobar
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            // Same permission rule as ConfirmarLiquidacion; the step moves as Rechazado with flags
            // true, false.
            bool tieneRol = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "LiquidadorFallo", "LiquidadorInteFallo", "CoordinadorFallo" });
            if (!tieneRol && Motor.Usuario != modeloFallo.USUARIO) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }
            ProcesoFalloPrc procesoFallo = new ProcesoFalloPrc(Motor);
            ProcesoFallo_MPE procesoActual = procesoFallo.SeleccionarProcesoActual(codFallo);
            procesoFallo.TransaccionSiguientePaso(modeloFallo, procesoActual.CODPROCESO, EnumEstadoPasoFallo.Rechazado, true, false, null, obs, null);
        }

        // Obtiene el número de radicado
        private string ObtenerNumeroRadicado(decimal codFallo) {
            // The fallo is read again by its code; only CODPRESTACION is used in the number.
            Fallo_MPE fallo = SeleccionarFallo(codFallo);
            // The format is "GALBEDEX" + yyyyMMdd + "SMF" + prestación code. Calls for the same
            // fallo on the same day produce the same number.
            string radicado = $"{"GALBEDEX"}{DateTime.Now:yyyyMMdd}{"SMF"}{fallo.CODPRESTACION}";
            return radicado;
        }

        //Cargar Filtro Reparto Fallo
        public async Task<List<FalloFiltroItem>> CargarFiltroRepartoFallonAsync(FalloRepartoFiltroViewModel filtro) {
            // Pass-through; all filtering happens in the BD query.
            var lista = await _falloBD.CargarFiltroRepartoFalloAsync(filtro);
            return lista;
        }

        //Asignar Masivamente
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado) {
            // Only coordinators may reassign in bulk; the check runs once, before any entry is
            // touched.
            UsuarioBD usuarioBD = new UsuarioBD(this.Motor);
            bool esCoordinador = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ" });
            if (!esCoordinador)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinadorFallo");
            List<decimal> codigosErrores = new List<decimal>();
            // por cada prestación buscar su código y los datos del afiliado, realizar las inserciones necesarias
            foreach (var item in prestaciones) {
                // Each entry is expected to start with the fallo code before the first '-', as in
                // "120-ABC" giving 120. A non-numeric prefix throws FormatException and stops the
                // loop, leaving earlier entries already reassigned.
                decimal codFallo = Convert.ToDecimal(item.Split("-")[0]);
                // Actualiza el usuario asignado en DB
                decimal? codigoError = await ActualizarUsuarioAsignadoPension(codFallo, usuarioAsignado);
                if (codigoError != null) codigosErrores.Add(codigoError.Value);
            }
            // Returns an empty string when no codes were collected; otherwise it lists the
            // collected codes separated by commas.
            return codigosErrores.Count() > 0 ? $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {string.Join(", ", codigosErrores.ToArray())}" : "";
        }

        //Actualiza el usuario asignado para el fallo
        public async Task<decimal?> ActualizarUsuarioAsignadoPension(decimal codFallo, string usuarioAsignado) {
            // Reads the fallo first and uses its CODPRESTACION, together with the related
            // assignment record, to update the assignee.
            Fallo_MPE fallo = SeleccionarFallo(codFallo);
            // Selecciono el fallo de asignación de fallo relacionado con ese fallo
            decimal codFalloAsignacion = ObtenerCodFalloAsignacion(codFallo);
            // Actualizo el usuario asignado
            await _falloBD.ActualizarUsuarioAsignadoFallo(fallo.CODPRESTACION, codFalloAsignacion, usuarioAsignado);
            return null;
        }

        //Obtiene el codigo del fallo de asignación asociado
        private decimal ObtenerCodFalloAsignacion(decimal codFallo) {
            return _falloBD.ObtenerCodFalloAsignacion(codFallo);
        }

        /// <summary>
        /// Obtiene el view model del fallo para liquidacipn
        /// </summary>
        public async Task<LiquidarFalloViewModel> CargarLiquidacionFallo(decimal codFallo) {
            // Unlike the other loaders, ConsultorFallo alone does not give access here; only
            // TienePermisos is checked.
            LiquidarFalloViewModel modelo = new LiquidarFalloViewModel();
            var usuarioBD = new BD.AH.UsuarioBD(this.Motor);
            modelo.EsConsultor = await usuarioBD.TieneRol(Motor.Usuario, "ConsultorFallo");
            modelo.TienePermisos = await usuarioBD.TieneAlgunRol(this.Motor.Usuario, new[] { "CoordinadorFallo", "CoordinadorFalloUDJ", "LiquidadorFallo", "LiquidadorInteFallo" });
            modelo.EsCoordinador = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorFalloUDJ" });
            modelo.EsLiquidadorInte = await usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "LiquidadorInteFallo" });
            if (!modelo.TienePermisos) {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }
            modelo.Fallo = _falloBD.SeleccionarFalloViewModel(codFallo, FasesEnum.ValidacionDocumentos);
            // Obtiene resultado de informacion de docente editado.
            modelo.FalloInfo =  _falloBD.SeleccionarFalloInfoViewModel(codFallo);
            // The prestación, liquidation process and previous liquidation are loaded before the
            // state check below, so a rejected call still performs these reads.
            modelo.PrestacionFallo = _falloBD.SeleccionarPrestacion(codFallo);
            modelo.ProcesoLiquidacion = _falloBD.SeleccionarProcesoLiqFallo(codFallo);
            modelo.Liquidacion = _falloBD.SeleccionarLiquidacionFallos(codFallo);
            // Indexation starts on the day after the GALBEDEX payment date.
            if (modelo.Fallo.FechaPagoGalbedex != null)
                modelo.Fallo.FechaIndexacion = modelo.Fallo.FechaPagoGalbedex.Value.AddDays(1);

            // Rejects fallos that are already paid, approved, partially paid, corrected or
            // recognized; any other state may be liquidated.
            if (modelo.Fallo.CodEstadoFallo == (decimal)EnumEstadoConciliacion.PagoSancion ||
                modelo.Fallo.CodEstadoFallo == (decimal)EnumEstadoConciliacion.Aprobado ||
                modelo.Fallo.CodEstadoFallo == (decimal)EnumEstadoConciliacion.PagoParcial ||
                modelo.Fallo.CodEstadoFallo == (decimal)EnumEstadoConciliacion.LiqConteCorregidaMintic ||
                modelo.Fallo.CodEstadoFallo == (decimal)EnumEstadoConciliacion.Reconocido)
                throw new ApplicationException("El Fallo no se encuentra en un estado valido para realiza esta acción.");
            // Reads the raw fallo again only to show the last log file and its factor code.
            Fallo_MPE fallo = SeleccionarFallo(codFallo);
            if (fallo is not null)
            {
                modelo.ArchivoLog = fallo.ARCHIVOLOG;
                modelo.CodFactorLog = fallo.CODFACTORLOG;
            }

            return modelo;
        }


        /// <summary>
        /// inicia el procesamiento para liquidar los fallos
        /// </summary>
        public async Task LiquidarFactores(LiquidacionFalloReq model) {
            // Parámetros del proceso asíncrono en la tabla FM
            List<ProcesoFMParametro> parametros = new();
            // Parameters are positional, each with a type letter. "#0" writes decimals without
            // decimals: 1234 becomes "1234".
            parametros.Add(new ProcesoFMParametro() { Posicion = 0, Tipo = "N", Valor = model.CodPrestacion.ToString("#0") });
            parametros.Add(new ProcesoFMParametro() { Posicion = 1, Tipo = "N", Valor = model.CodEntidad.ToString("#0") });
            parametros.Add(new ProcesoFMParametro() { Posicion = 2, Tipo = "F", Valor = model.FechaMaximaPago.ToString("yyyyMMdd") });
            // bool.ToString gives "True" or "False".
            parametros.Add(new ProcesoFMParametro() { Posicion = 3, Tipo = "C", Valor = model.LiquidarIntereses.ToString() });
            parametros.Add(new ProcesoFMParametro() { Posicion = 4, Tipo = "C", Valor = model.CodFactorLog });
            // Clase names the class the FM process runs, and the parameters are serialized with it
            // into PARAMXML.
            ProcesoFM procesoFM = new() { Parametros = parametros, Clase = "LiquidarFalloPrc" };
            // Insercion del proceso asíncrono en la tabla FM y efectua el proceso.
            Proceso_MH proceso = new()
            {
                PROCESO = $"LiquidarFallo({model.CodPrestacion:#0}, {model.CodEntidad:#0}, {model.FechaMaximaPago:yyyy-MM-dd}, {model.LiquidarIntereses})",
                PARAMXML = Newtonsoft.Json.JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new(Motor);
            // Only queues the process and gets its code; the liquidation runs later, outside this
            // call.
            decimal codProceso = await procesoPrc.InsertarPFM(proceso);
            // Stores the payment date together with the queued process code, after the insert has
            // produced that code.
            _falloBD.ActualizarFechaPagoGalbedex(model, codProceso);
        }
    }
}
