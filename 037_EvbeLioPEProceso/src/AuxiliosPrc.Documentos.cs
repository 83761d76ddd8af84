/*
 * Part of the auxilio process class that handles a prestación's documents, their criteria
 * evaluations, e-mail notices, reviewer assignment and moves between process steps. Most public
 * members pass straight through to the shared _auxiliosBD data layer, while the private helpers
 * hold the rules. Deleting a document clears its criteria evaluations, validating a document
 * compares its criteria against its evaluations, and notices pick a template from the current
 * state and a recipient from the applicant type. TransaccionSiguientePaso moves a prestación to a
 * new step and state, and it holds the state back until every active beneficiary has reached it.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using FendaNo.Modelo.PE;
using AuxilioDocumento = EvbeLio.PE.Modelo.AuxilioDocumento;
using AuxilioDocumentoObservacion = EvbeLio.PE.Modelo.AuxilioDocumentoObservacion;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;
using FasesEnum = EvbeLio.PE.Modelo.FasesEnum;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc : BasePrc
    {
        /// <summary>
        /// Sorts beneficiaries by the order set in alias PREAUX_BENORDPAR, where CODENTRADA is the
        /// parentesco code written without decimals and CODSALIDA is its rank. A parentesco with no
        /// alias entry gets rank 99 and goes last. For example, if code 3 maps to "1" and code 5
        /// has no entry, code 3 comes first. OrderBy is stable, so equal ranks keep their input
        /// order. When the list or the alias set is null or empty, the input is returned unchanged.
        /// </summary>
        private List<AuxilioBeneficiario_MPE> ObtenerListaBeneficiarioOrdenadaPorParentesco(List<AuxilioBeneficiario_MPE> lista)
        {
            PrestacionPrc refPrestacionPrc = new PrestacionPrc(Motor);
            var ordenParentescoLista = refPrestacionPrc.SeleccionarAliasLista("PREAUX_BENORDPAR");
            if (lista != null && lista.Any() && ordenParentescoLista != null && ordenParentescoLista.Any())
            {
                var campos = lista.Select(x => new
                {
                    item = x,
                    orden = Convert.ToInt32(ordenParentescoLista.FirstOrDefault(y => y.CODENTRADA == x.CODPARENTESCO.ToString("#0"))?.CODSALIDA ?? "99")
                }).ToList();
                var response = campos.OrderBy(x => x.orden).Select(x => x.item).ToList();
                return response;
            }
            return lista;
        }

        private List<Tuple<Prestacion_MPE, Auxilio_MPE, EstadoPrestacionAuxilio_MPE, TipoPrestacionAuxilio_MPE>>
            TupleAuxilioEstadoLista(decimal codEmpleado)
        {
            return _auxiliosBD.TupleAuxilioEstadoLista(codEmpleado);
        }

        /// <summary>
        /// Throws when no steps are configured, so callers never get a null or empty flow.
        /// </summary>
        private List<ProcesoPasoAuxilio_MPE> SeleccionarProcesoPasos()
        {
            var response = _auxiliosBD.SeleccionarProcesoPasos();
            if (response == null || response.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            return response;
        }

        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarProcesosPrestacion(codPrestacion);
        }

        /// <summary>
        /// Checks a document against the criteria set up for one phase. The criteria of that phase
        /// are counted and compared with the stored evaluations for the same phase. When the counts
        /// match, the document's valid flag is stored as "S" if every evaluation has CUMPLE "S",
        /// and as "N" otherwise. The method returns "S" whenever the counts match, whatever flag
        /// was stored. It returns "N", and writes nothing, while some criteria still have no
        /// evaluation. For example, 3 criteria with 3 evaluations, one of them "N", store "N" and
        /// return "S".
        /// </summary>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            var criterioLista = _auxiliosBD.SeleccionarTdocTauxCriterios(codPrestacion, codTipoDocumento);
            var criterioFaseLista = criterioLista.Where(x => x.FASE == fase)
                .Select(x => x.CODCRITERIODOCUMENTO).ToList();
            var docAuxCriterios = _auxiliosBD.SeleccionarDocAuxCriterio(codPrestacion, codTipoDocumento, criterioFaseLista);
            var docAuxFaseLista = docAuxCriterios.Where(x => x.FASE == fase).ToList();
            int registroCriterios = criterioFaseLista.Count();
            int registroDocAux = docAuxFaseLista.Count();
            if (registroCriterios == registroDocAux)
            {
                int registroCumple = docAuxFaseLista.Count(x => x.CUMPLE == "S");
                if (registroDocAux == registroCumple)
                {
                    _auxiliosBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "S");
                    return "S";
                }
                else
                {
                    _auxiliosBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "N");
                    return "S";
                }
            }
            else
            {
                return "N";
            }
        }

        /// <summary>
        /// Runs after a document row is removed (see EliminarDocumento). It clears the criteria
        /// evaluations of that document type only when the prestación is in one of the returned
        /// states.
        /// </summary>
        private void LimpiarCriteriosEliminar(decimal codPrestacion, decimal codTipoDocumento)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            /* Estados construidos a raiz de la historia de usuario en la cual define que se debe limpiar las evaluaciones de los criterios
             Si la prestación se encuentra en alguno de estos estados, al momento de ELIMINAR un documento las evaluaciones criterios de dicho documento, 
             deben colocarse la evaluación en NULL según la fase del estado en la que se encuentra la prestación */
            if (EstadoPrestacionAuxilioEnum.ListaProcesarDevuelta().Contains(auxilio.CODESTADOPRESTACION))
            {
                // Returned from document validation clears the ValidacionDocumentos phase, and any
                // other returned state clears the Sustanciacion phase.
                int fase = (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id == auxilio.CODESTADOPRESTACION ? FasesEnum.ValidacionDocumentos.Id : FasesEnum.Sustanciacion.Id;
                var tdocTaux = _auxiliosBD.SeleccionarTdocTauxCriteriosFase(codPrestacion, codTipoDocumento, fase);
                foreach (var docAux in tdocTaux)
                {
                    _auxiliosBD.LimpiarCriterios(docAux);
                }
            }
        }

        /// <summary>
        /// For states in ListaLimpiarCriterios, resets the valid flag of every document of the
        /// prestación to null. Other states leave the documents untouched.
        /// </summary>
        private void LimpiarCriteriosRadicar(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            /* Estado construidos a raiz de la historia de usuario en la cual define que se debe limpiar Es valido O CUMPLE de los documentos */
            if (EstadoPrestacionAuxilioEnum.ListaLimpiarCriterios().Contains(codEstadoPrestacion))
            {
                var documentos = _auxiliosBD.BuscarDocumentos(codPrestacion);
                foreach (var docAux in documentos)
                {
                    _auxiliosBD.ActualizarDocumentoEsValido(codPrestacion, docAux.CODTIPODOCUMENTOPRE, null);
                }
            }
        }

        /// <summary>
        /// Finds the user to assign a prestación to, using a reparto key built as "{assignment
        /// name}-{subtipo}-{tramite}", with each decimal in its default string form. A non-positive
        /// assignment code is rejected before any lookup.
        /// </summary>
        public string ObtenerUsuario(decimal codEstadoPrestacion, decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codAuxilioAsignacion,
            bool validarExistenciaUsuario = false, bool actualizacionReparto = false)
        {
            if (codAuxilioAsignacion <= 0) throw new ApplicationException("Fase para reparto no definida");
            var tmpAuxilioAsignacion = AuxilioAsignacionEnum.FilterById((int)codAuxilioAsignacion).Nombre;
            string objeto = $"{tmpAuxilioAsignacion}-{codSubtipoPrestacion}-{codTipoTramite}";
            // For the liquidation-validation assignment, PREAUX_REPMAN_HF = "S" routes the lookup
            // to the coordinator key. This reroute is skipped only when the call comes from a
            // reparto update.
            if ((decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id == codAuxilioAsignacion)
            {
                // Si existe reparto manual, el reparto no debe ser ejecutado aunque si debe ser actualizado en el proceso de Liquidación
                string soloManual = Motor.LeerConfiguracion2Galbedex("PREAUX_REPMAN_HF", "N");
                if (!actualizacionReparto && soloManual == "S")
                    objeto = "CoordinadorPEAuxilios";
            }
            // The per-user assignment limit comes from alias PREAUXCONF/PREAUXREPLIM.
            // decimal.Parse throws if that alias is not numeric.
            var limiteAsignacion = decimal.Parse(CargarDatosAlias("PREAUXCONF", "PREAUXREPLIM"));
            var usuarioReparto = _auxiliosBD.ObtenerUsuarioReparto(objeto, codAuxilioAsignacion, codEstadoPrestacion, DateTime.Now, limiteAsignacion);
            // A blank result is an error only when validarExistenciaUsuario is set. Otherwise the
            // empty value is returned to the caller.
            if (string.IsNullOrWhiteSpace(usuarioReparto) & validarExistenciaUsuario)
                throw new ApplicationException("No fue posible cargar al usuario en el proceso de reparto. Objeto: " + objeto);
            return usuarioReparto;
        }

        /// <summary>
        /// Queues and sends one mail. The insert must come first, because the send then picks the
        /// highest mail sequence stored for the same recipient. Any error that the mail component
        /// reports after sending is raised as an ApplicationException.
        /// </summary>
        private void EnviarCorreo(ModeloEnvioCorreo correo)
        {
            using (var oCorreoPrc = new CorreoPrc(Motor))
            {
                using (var oCorreoBD = new CorreoBD(Motor))
                {
                    oCorreoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");
                    oCorreoPrc.Enviar(oCorreoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para));
                    if (!string.IsNullOrWhiteSpace(oCorreoPrc.MensajeError)) throw new ApplicationException(oCorreoPrc.MensajeError); //error en la configuración de correos global
                }
            }
        }

        /// <summary>
        /// Sends the state notice for the prestación's current state. The template and the
        /// recipient both throw when the state or the subtype has no configuration. The mail is
        /// skipped silently when the resolved address is blank.
        /// </summary>
        public void EnviarCorreo(decimal codPrestacion)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            //plantilla correo
            var plantilla = ObtenerCorreoPlantilla(auxilio.CODESTADOPRESTACION);
            var modelo = ModeloEnvioCorreo.Add(CorreoDestinatario(auxilio), plantilla.ASUNTO, plantilla.PLANTILLACUERPO);
            if (!string.IsNullOrWhiteSpace(modelo.Para))
            {
                EnviarCorreo(modelo);
            }
        }

        /// <summary>
        /// Sends the web-request notice from template PREAUXSOLINIWEB. A non-empty emailExterno is
        /// used as the recipient in place of the address stored for the prestación.
        /// </summary>
        public void EnviarCorreoNotificacion(decimal codPrestacion, string emailExterno)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                CorreoPlantilla_MH plantilla = new CorreoPlantilla_MH();
                plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLINIWEB");
                if (plantilla == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLINIWEB para el envío de correo");
                var modelo = ModeloEnvioCorreo.Add(String.IsNullOrEmpty(emailExterno)?CorreoDestinatario(auxilio): emailExterno,
                    plantilla.ASUNTO, plantilla.PLANTILLACUERPO);
                if (!string.IsNullOrWhiteSpace(modelo.Para))
                {
                    EnviarCorreo(modelo);
                }
            }
        }

        /// <summary>
        /// An external applicant's address is used only when one is registered and the subtype
        /// allows third-party requests. If not, a teacher subtype uses the address from the
        /// prestación info. Any other subtype throws.
        /// </summary>
        private string CorreoDestinatario(Auxilio_MPE auxilio)
        {
            //Si el solicitante es externo
            if (_auxiliosBD.ExisteSolicitanteExterno(auxilio.CODPRESTACION) &&
                TipoPrestacionAuxilioEnum.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
            {
                return _auxiliosBD.SeleccionarSolicitanteExterno(auxilio.CODPRESTACION).EMAIL;
            }
            else if (TipoPrestacionAuxilioEnum.ListaParaDocente().Contains(auxilio.CODSUBTIPOPRESTACION))
            {
                return _auxiliosBD.SeleccionarPrestacionInfo(auxilio.CODPRESTACION).EMAIL;
            }
            else
            {
                throw new ApplicationException("No hay configurado un correo para ese Estado");
            }
        }

        public bool ExisteSolicitanteExterno(decimal codPrestacion)
        {
            return _auxiliosBD.ExisteSolicitanteExterno(codPrestacion);
        }

        public bool ExisteApoderado(decimal codPrestacion)
        {
            return _auxiliosBD.ExisteApoderado(codPrestacion);
        }

        public AuxilioSolicitanteExterno_MPE SeleccionarSolicitanteExterno(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarSolicitanteExterno(codPrestacion);
        }

        public AuxilioApoderado_MPE SeleccionarAuxilioApoderado(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarAuxilioApoderado(codPrestacion);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarPrestacionInfo(codPrestacion);
        }


        public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
        {
            return _auxiliosBD.SeleccionarTipoDocumento(codTipoDocumento);
        }

        public List<ValidarSolicitudAuxilio_M> SeleccionarAuxiliosXEstado(decimal estadoTiempo)
        {
            return _auxiliosBD.SeleccionarAuxiliosXEstado(estadoTiempo);
        }

        /// <summary>
        /// Picks the template by testing the state lists in a fixed order: returned, then rejected,
        /// then closed by expiry, so the first list containing the state wins. A state in none of
        /// them throws. A missing template also throws, so the placeholder created first is never
        /// the one returned.
        /// </summary>
        private CorreoPlantilla_MH ObtenerCorreoPlantilla(decimal codEstadoPrestacion)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                CorreoPlantilla_MH plantilla = new CorreoPlantilla_MH();
                //PREAUXSOLDEV
                if (EstadoPrestacionAuxilioEnum.ListaEnvioCorreoDevuelta().Contains(codEstadoPrestacion))
                {
                    plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLDEV");
                    if (plantilla == null)
                        throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLDEV para el envío de correo");
                }
                //PREAUXSOLREC
                else if (EstadoPrestacionAuxilioEnum.ListaEnvioCorreoRechazada().Contains(codEstadoPrestacion))
                {
                    plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLREC");
                    if (plantilla == null)
                        throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLREC para el envío de correo");
                }
                //PREAUXCIESOL
                else if (EstadoPrestacionAuxilioEnum.ListaEnvioCorreoFinalizadaVencimiento().Contains(codEstadoPrestacion))
                {
                    plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXCIESOL");
                    if (plantilla == null)
                        throw new ApplicationException("No pudo cargar la plantilla PREAUXCIESOL para el envío de correo");
                }
                else
                {
                    throw new ApplicationException("No hay configuración de plantillas de correo para ese Estado");
                }
                return plantilla;
            }
        }

        /// <summary>
        /// Returns the configured DIAS for the given time state. The entry is matched on
        /// CODESTADOTIEMPO.
        /// </summary>
        private decimal ObtenerDias(decimal codEstadoTiempo, List<PrestacionTiempoAuxilio_MPE> tiemposConfig)
        {
            return tiemposConfig.FirstOrDefault(x => x.CODESTADOTIEMPO == codEstadoTiempo).DIAS;
        }

        /// <summary>
        /// Works out the start of the salary-history window. The window length is read from alias
        /// PREAUXCONF/PREAUXHS-{subtipo}, and any failure to read or parse it falls back to 36. The
        /// value is applied with AddMonths, so it counts months.
        /// </summary>
        private DateTime FechaDesdeHistoriaSalarial(decimal codSubtipoPrestacion, DateTime fechaFin, decimal codEmpleado)
        {
            int dias;
            try
            {
                var tipoPrestacion = "PREAUXCONF";
                var aliasKey = $"PREAUXHS-{codSubtipoPrestacion}";
                dias = int.Parse(CargarDatosAlias(tipoPrestacion, aliasKey));
            }
            catch
            {
                // historia salarial dentro de los ultimos 3 años
                dias = 36;
            }
            using (var preBd = new PrestacionEconomicaBD(Motor))
            {
                // The window ends at the last salary-history date, capped at fechaFin, and at
                // fechaFin itself when there is no history. For example, with 12 configured and a
                // history ending before fechaFin, the result is 12 months before that history end.
                var historiaFechaHasta = preBd.HistoriaSalarialFechaHasta(Motor, codEmpleado) ?? fechaFin;
                historiaFechaHasta = historiaFechaHasta > fechaFin ? fechaFin : historiaFechaHasta;
                dias *= -1;
                return historiaFechaHasta.AddMonths(dias);
            }
        }

        public List<AuxilioDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            return _auxiliosBD.CargarDocumentos(codPrestacion, fase, humanoAppId);
        }

        public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// The row is deleted first, and then the state-dependent criteria cleanup runs for the
        /// same document type.
        /// </summary>
        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            _auxiliosBD.EliminarDocumento(codPrestacion, codTipoDocumento);
            LimpiarCriteriosEliminar(codPrestacion, codTipoDocumento);
        }

        public void GuardarDocumento(decimal codPrestacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre,
            string ruta)
        {
            var model = new PrestacionDocAuxilio_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _auxiliosBD.GuardarDocumento(model);
        }

        public AuxilioDocumentoBase CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.CargarObservacionesBase(codPrestacion, codTipoDocumento);
        }

        public List<AuxilioDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.CargarObservaciones(codPrestacion, codTipoDocumento);
        }

        public void InsertarObservaciones(AuxilioDocumentoObservacion modelo)
        {
            _auxiliosBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Builds the stored file name from the prestación and document type, keeping the text
        /// after the last dot as the extension. For example, "acta.final.pdf" with prestación 15
        /// and type 3 gives "PRE-AUX15-TD3.pdf". A name with no dot keeps the whole name as the
        /// extension, so "informe" gives "PRE-AUX15-TD3.informe".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            string[] parteArchivo = nombreActual.Split('.');
            string extension = parteArchivo[parteArchivo.Length - 1]; //obtengo la extension del documento
            string nuevoNombre = $"PRE-AUX{codPrestacion}-TD{codTipoDocumento}.{extension}";
            return nuevoNombre;
        }

        /// <summary>
        /// Loads the prestación to get its current state, closes the data access, and then checks
        /// the action against that state.
        /// </summary>
        public static void ValidarAccionXPrestacion(Motor motor, decimal codPrestacion, string codAccion)
        {
            Auxilio_MPE auxilio;
            using (BD.AuxiliosBD auxilioBD = new BD.AuxiliosBD(motor))
            {
                auxilio = auxilioBD.SeleccionarAuxilio(codPrestacion);
            }
            ValidarAccionXEstado(motor, auxilio.CODESTADOPRESTACION, codAccion);
        }

        /// <summary>
        /// The action's alias in PREAUXCONF holds a comma-separated list of allowed state codes,
        /// and a missing alias defaults to "0". The state is matched by exact text, so "3,5,7"
        /// allows state 5, but an entry with a space, such as " 5", would not match. The state name
        /// is loaded first only so it can appear in the error message.
        /// </summary>
        public static void ValidarAccionXEstado(Motor motor, decimal codEstadoPrestacion, string codAccion)
        {
            string estado;
            using (BD.AuxiliosBD auxilioBD = new BD.AuxiliosBD(motor))
            {
                estado = auxilioBD.SeleccionarEstadoPrestacion(codEstadoPrestacion);
            }
            var configEstado = motor.LeerAliasNumero("PREAUXCONF", codAccion, "0").Split(',');
            if (!configEstado.Contains(codEstadoPrestacion.ToString()))
                throw new ApplicationException("Esta acción no esta permitida para el estado actual en el que se " +
                     "encuentra la prestación. Estado: " + estado);
        }

        /// <summary>
        /// Moves a prestación to a new process step and state, and writes everything in one
        /// ActualizarPrestacionAuxilio call. The last process record of the prestación is taken as
        /// the current one. It throws when the prestación or its process records cannot be loaded.
        /// </summary>
        public void TransaccionSiguientePaso(
            decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo,
            bool actualizarCronograma = false, string cronograma = null,
            bool actualizarMensajePago = false, string mensajePago = null,
            decimal? codAuxilioBeneficiario = null,
            bool insertarNotificacion = false,
            decimal? codActo = default(decimal?),
            bool asociarActoYProceso = false)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
                throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");
            var procesoPasoCtgLista = SeleccionarProcesosPrestacion(codPrestacion);
            if (procesoPasoCtgLista == null || !procesoPasoCtgLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");
            var procesoPasoCtg = procesoPasoCtgLista.LastOrDefault();
            var procesoNuevo = CargarProcesoPrestacion(codPasoNuevo, codEstadoNuevo, codEstadoPaso);
            auxilio.CODPROCESOPASO = procesoNuevo.CODPROCESOPASO;
            var estadoActual = auxilio.CODESTADOPRESTACION;
            auxilio.CODESTADOPRESTACION = procesoNuevo.CODESTADOPRESTACION;
            // The last argument is "S" only when the target state is ValidacionLiquidacion.
            // Existence of a user is not enforced here.
            AuxilioAsignacionDet_MPE auxilioAsignacion = ValidarAuxilioAsignacion(auxilio.CODPRESTACION,
                (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id, procesoNuevo.CODESTADOPRESTACION,
                auxilio.CODSUBTIPOPRESTACION, auxilio.CODTIPOTRAMITE, validarExistenciaUsuario: false,
                codEstadoNuevo == (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id ? "S" : "N");

            decimal? codEstadoPago = null;

            // si la variable codAuxilioBeneficiario es null es por que la transacción no paso por beneficiario
            var cambioAPago = codAuxilioBeneficiario == null || codAuxilioBeneficiario == decimal.MinusOne ||
                                (decimal)EstadoPasoAuxilioEnum.Devuelto.Id == codEstadoPaso;

            List<AuxilioBeneficiario_MPE> beneficiarioLista = null;
            AuxilioBeneficiario_MPE beneficiarioEsp = null;

            // When the step concerns one beneficiary, only beneficiaries not suspended are
            // counted. The named beneficiary takes the new state as its payment state. The
            // prestación advances only if every counted beneficiary now has that payment state,
            // and otherwise keeps its previous state. For example, with three active
            // beneficiaries, two already at the new state and the third being processed, all three
            // match and the prestación moves.
            if (!cambioAPago && codAuxilioBeneficiario != decimal.MinusOne)
            {
                beneficiarioLista = SeleccionarAuxilioBeneficiarioLista(codPrestacion).Where(x => x.SUSPENDIDO != "S").ToList();
                beneficiarioEsp = beneficiarioLista.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                if (beneficiarioEsp != null)
                {
                    beneficiarioEsp.CODESTADOPAGO = auxilio.CODESTADOPRESTACION;
                    codEstadoPago = auxilio.CODESTADOPRESTACION;
                }
                cambioAPago = !beneficiarioLista.Any(x => x.CODESTADOPAGO != auxilio.CODESTADOPRESTACION);
                if (!cambioAPago) auxilio.CODESTADOPRESTACION = estadoActual;
            }
            _auxiliosBD.ActualizarPrestacionAuxilio(auxilio, procesoNuevo, auxilioAsignacion, procesoPasoCtg.CODPROCESOPRESTACION,
                actualizarCronograma, actualizarMensajePago, cambioAPago, codAuxilioBeneficiario,
                insertarNotificacion, codActo, asociarActoYProceso, codEstadoPago, cronograma, mensajePago);
        }

        /// <summary>
        /// Checks that action VALACCSOLAPRFOM is allowed in the current state, and then moves to
        /// the liquidation-validation step with the step marked resolved. No beneficiary is passed,
        /// so the prestación state changes directly.
        /// </summary>
        public void SolicitarAprobacionGALBEDEX(decimal codPrestacion)
        {
            ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCSOLAPRFOM");
            TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                                    (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
                                    (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id);
        }
    }
}
