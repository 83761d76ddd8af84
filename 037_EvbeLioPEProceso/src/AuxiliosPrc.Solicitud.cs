/*
 * Handles the request stage of an aid claim ("auxilio"): loading the request, its step timeline,
 * its beneficiaries and the withdrawal screen, and saving edits. Most reads and writes go through
 * _auxiliosBD, while values read through Motor (aliases, configuration keys and MENSAJE_TPE
 * messages) decide which states allow withdrawal, which regime codes match and which options are
 * enabled. ActualizarSolicitud is the main write path: it branches on the claim's current state,
 * validates actions, documents, dates and beneficiaries, maps the view models to DTOs and passes
 * them to ActualizarPrestacionAuxilio. The state list read under "PREAUXESTDES" drives both the
 * PuedeDesistir flag in CargarProcesoAuxilio and the check in Desistir, so the screen and the
 * action agree.
 */
using FendaNo.Modelo.PE;
namespace EvbeLio.PE.Proceso
{
    #region ** Using **

    using ClosedXML.Excel;
    using Newtonsoft.Json;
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
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    #endregion

    #region ** AuxiliosPrc **

    public partial class AuxiliosPrc : BasePrc
    {
        #region ** Metodos Publicos **

        /// <summary>
        /// Retorna true si valida regimen
        /// </summary>
        public bool ValidarRegimenAuxilio(decimal codPrestacion)
        {
            // Both lookups must succeed before anything else runs; a missing claim or missing
            // beneficiary data throws instead of returning false.
            var auxilioAplicar = SeleccionarAuxilio(codPrestacion);
            if (auxilioAplicar == null) throw new ApplicationException("No se encontro auxilio para validar fecha de fallecimiento");

            var beneficiarioAplicar = SeleccionarPrestacionInfo(codPrestacion);
            if (beneficiarioAplicar == null) throw new ApplicationException("No se encontro información para validar fecha de fallecimiento");

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                // Queries the pensioner-scheme service with action 2 and the beneficiary's
                // document type and number; whether the result carries a Basico part decides which
                // alias key holds the allowed regime codes.
                var valResult = prestacionPrc.AccionEsquemaPensionadosApi(2,
                    new AccionEsquemaPensionados_M
                    {
                        CodTipoDocumento = beneficiarioAplicar.CODTIPODOCUMENTO,
                        NumeroDocumento = beneficiarioAplicar.NUMDOCUMENTO
                    });

                if (valResult.Basico != null)
                {
                    // The alias key is built from the subtype, e.g. subtype 5 reads "VALREGPEN-5";
                    // an empty or blank alias skips the check and the method falls through to
                    // false.
                    var calif = Motor.LeerAliasNumero("PREAUXCONF", $"VALREGPEN-{auxilioAplicar.CODSUBTIPOPRESTACION}", "");

                    if (!string.IsNullOrWhiteSpace(calif))
                    {
                        var lista = calif.Split(',');
                        // Returns true when the beneficiary has no regime code or its code is not
                        // in the comma list; entries are compared as exact strings, so list "1,3"
                        // with regime 3 finds "3" and does not return here.
                        if (!beneficiarioAplicar.CODREGIMENPENSION.HasValue || !lista.Contains(beneficiarioAplicar.CODREGIMENPENSION.Value.ToString()))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Same rule as the branch above, but read from the "VALREG-" key used when the
                    // service returns no Basico data.
                    var calif = Motor.LeerAliasNumero("PREAUXCONF", $"VALREG-{auxilioAplicar.CODSUBTIPOPRESTACION}", "");

                    if (!string.IsNullOrWhiteSpace(calif))
                    {
                        var lista = calif.Split(',');
                        if (!beneficiarioAplicar.CODREGIMENPENSION.HasValue || !lista.Contains(beneficiarioAplicar.CODREGIMENPENSION.Value.ToString()))
                        {
                            return true;
                        }
                    }
                }
            }

            // Reached when no list is configured for the subtype or the beneficiary's regime is
            // listed.
            return false;
        }

        public Desistimiento_M CargarDesistir(decimal codPrestacion)
        {
            Desistimiento_M modelo = new Desistimiento_M();
            modelo.CodPrestacion = codPrestacion;

            // Three screen texts are read from MENSAJE_TPE by message code; the top text is kept
            // aside because its placeholders still need filling.
            modelo.MensajeBotton = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("AUXDESMBOT")}", "Configurar mensaje").ToString();
            modelo.MensajeConfirmar = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("AUXDESMCON")}", "Configurar mensaje").ToString();
            string mensajeTop = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("AUXDESMTOP")}", "Configurar mensaje").ToString();

            Auxilio_MPE auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            // The type name shown in the top message comes from the claim's subtype, so the claim
            // must exist or the dereference of auxilio throws.
            string tipoPrestacion = _auxiliosBD.SeleccionarTipoPrestacion(auxilio.CODSUBTIPOPRESTACION).TIPOPRESTACION.ToString();

            // {NUMERORADICADO} falls back to the claim code when no filing number is stored; with
            // a blank number and code 1234 both it and {CODPRESTACIONECONOMICA} become "1234".
            modelo.MensajeTop = mensajeTop.Replace("{TIPOPRESTACION}", tipoPrestacion)
                .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(auxilio.NUMRADICADO) ? auxilio.NUMRADICADO : auxilio.CODPRESTACION.ToString())
                .Replace("{CODPRESTACIONECONOMICA}", auxilio.CODPRESTACION.ToString());

            return modelo;
        }

        public PrestacionReconocidaXAuxilio CargarPrestacionReconocida(decimal codPrestacion)
        {
            return _auxiliosBD.CargarPrestacionReconocida(codPrestacion);
        }

        public void Desistir(Desistimiento_M modelo)
        {
            Auxilio_MPE auxilio = _auxiliosBD.SeleccionarAuxilio(modelo.CodPrestacion);
            // Withdrawal is allowed only from states listed under "PREAUXESTDES"; this server
            // check holds even if the screen offered the button.
            List<decimal> estadoPermitido = this.ListaFiltroEstados("PREAUXESTDES");
            if (!estadoPermitido.Contains(auxilio.CODESTADOPRESTACION)) throw new ApplicationException("No puede desistir esta prestación");

            _auxiliosBD.Desistir(modelo);
        }

        /// <summary>
        /// Carga toda la vista del Estado proceso Auxilios
        /// </summary>
        public ProcesoPrestacionAuxilio CargarProcesoAuxilio(decimal codPrestacion)
        {
            // Checked first so an unknown code gives a clear message rather than failing inside
            // the later loads.
            if (!_auxiliosBD.ExistePrestacion(codPrestacion))
                throw new ApplicationException("Prestación no encontrada");

            ProcesoPrestacionAuxilio modelo = new ProcesoPrestacionAuxilio();
            modelo.CodPrestacion = codPrestacion;
            modelo.InformacionGeneral = _auxiliosBD.CargarInformacionGeneral(codPrestacion);

            // The step catalog is loaded once and joined in memory with the claim's recorded steps
            // below.
            List<ProcesoPasoAuxilio_MPE> procesoPasos = SeleccionarProcesoPasos();

            List<ProcesoPrestacionAuxilio_MPE> procesos = SeleccionarProcesosPrestacion(codPrestacion);
            ProcesoPasoAuxilio proceso;

            // State code that marks a step carrying act details; read from configuration with 6 as
            // the default.
            decimal estadoProcesoActo = Convert.ToDecimal(Motor.LeerConfiguracion2("AUX_ESTPROACT", "6"));

            // Each recorded step is paired with its catalog entry by step code; every recorded
            // step is expected to have one, since pasoValidacion is dereferenced directly.
            foreach (var item in procesos.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                var pasoValidacion = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);

                proceso = new ProcesoPasoAuxilio
                {
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodPrestacion = item.CODPRESTACION,
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = pasoValidacion.PROCESOPASO,
                    ProcesoPasoDescripcion = pasoValidacion.DESCRIPCION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    CodEstadoPrestacion = item.CODESTADOPRESTACION,
                    EstadoPrestacion = _auxiliosBD.SeleccionarEstadoPrestacion(item.CODESTADOPRESTACION),
                    FechaCrea = item.FECHACREA.ToShortDateString(),
                    UsuarioCrea = item.USUARIOCREA,
                    CodResponsable = pasoValidacion.CODRESPONSABLE,

                    Existe = true
                };

                // Act details are loaded only for steps in the configured act state; other steps
                // keep the flag false and no act list.
                proceso.EsEstadoProcesoActo = false;
                if (item.CODESTADOPRESTACION == estadoProcesoActo)
                {
                    proceso.EsEstadoProcesoActo = true;

                    using (AuxilioActoPrc auxilioActoPrc = new AuxilioActoPrc(Motor))
                    {
                        proceso.AuxilioActoDetLista = auxilioActoPrc.SeleccionarAuxilioActoDetListaXProceso(codPrestacion, item.CODPROCESOPRESTACION, item.CODESTADOPRESTACION);
                    }
                }


                modelo.ProcesoPasos.Add(proceso);
            }

            // Catalog steps whose code is above the last recorded step are appended as
            // not-yet-reached placeholders with Existe false; with recorded steps ending at 3 and
            // a catalog of 1 to 5, steps 4 and 5 are added, and with no recorded steps the whole
            // catalog is added.
            var ultimoPasoExistente = procesos.LastOrDefault();
            if (procesoPasos.Any(x => ultimoPasoExistente == null || x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                foreach (var faltante in procesoPasos.Where(x => ultimoPasoExistente == null || x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
                {
                    modelo.ProcesoPasos.Add(new ProcesoPasoAuxilio
                    {
                        CodProcesoPrestacion = null,
                        CodPrestacion = null,
                        CodProcesoPaso = faltante.CODPROCESOPASO,
                        ProcesoPaso = faltante.PROCESOPASO,
                        ProcesoPasoDescripcion = faltante.DESCRIPCION,
                        CodEstadoPaso = null,
                        CodEstadoPrestacion = null,
                        EstadoPrestacion = string.Empty,
                        FechaCrea = string.Empty,
                        UsuarioCrea = string.Empty,
                        CodResponsable = faltante.CODRESPONSABLE,
                        Existe = false
                    });
                }
            }

            List<decimal> estadoPermitido = this.ListaFiltroEstados("PREAUXESTDES");
            // Uses the same state list as Desistir; the general information must carry a state
            // value or .Value throws.
            modelo.PuedeDesistir = estadoPermitido.Contains(modelo.InformacionGeneral.CodEstadoPrestacion.Value);

            return modelo;
        }

        public SolicitudAuxilio_M CargarSolicitudAuxilio(decimal codPrestacion)
        {
            // The base request comes from the database; suspension, order validity, responses and
            // messages are layered on top.
            var modelo = _auxiliosBD.CargarSolicitudAuxilio(codPrestacion);
            modelo.Suspendido = EsSuspendido(codPrestacion);
            modelo.EsOrdenValido = EsOrdenValido(codPrestacion);

            using (AuxilioRespuestaPrc auxilioRespuestaPrc = new AuxilioRespuestaPrc(Motor))
            {
                modelo.AuxilioRespuesta = auxilioRespuestaPrc.SeleccionarAuxilioRespuesta(codPrestacion);
            }

            modelo.TextoAutorizaNotificacion = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PREAUXAEMN")}", "Configurar mensaje").ToString();

            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                var listaObserv = prestacionPrc.SeleccionarObservacionLista(codPrestacion);
                // Only observations flagged "S" are meant for the employee; if the observation
                // list is null this stays null.
                modelo.ObservacionEmpleadoLista = listaObserv?.Where(x => x.MOSTRARAEMPLEADO == "S").ToList();
            }

            var lista1 = Motor.LeerConfiguracion2EF("PREAUX_ESTHABOPC", "0").Split(',');
            // The state is formatted with "#0" so a decimal 3.00 compares as "3"; a missing
            // Auxilio uses -1, which never matches the default list "0".
            modelo.HabilitarTodasLasOpciones = lista1.Contains((modelo.Auxilio?.CodEstadoPrestacion ?? -1).ToString("#0"));

            // Other documents are enabled only when the setting is exactly "S".
            modelo.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREAUX_HAB_OD", "N") == "S";
            // Every entry of the list must parse as a decimal or decimal.Parse throws; with the
            // default "3" the section shows only in state 3.
            var lista2 = Motor.LeerConfiguracion2("PREAUX_EST_OD", "3").Split(',').Select(decimal.Parse).ToList();
            modelo.MostrarOtrosDocumentos = lista2.Contains(modelo.Auxilio.CodEstadoPrestacion);

            return modelo;
        }

        public AuxilioBeneficiario_M CargaBeneficiario(decimal codBeneficiario)
        {
            return _auxiliosBD.CargaBeneficiario(codBeneficiario);
        }

        public List<AuxilioBeneficiario_L> CargarBeneficiarios(decimal codPrestacion)
        {
            return _auxiliosBD.CargarBeneficiarios(codPrestacion);
        }

        public List<AuxilioBeneficiario_L> BeneficiarioListaValidarInconsistencias(decimal codPrestacion, List<AuxilioBeneficiario_L> lista, bool puedeGestionar)
        {
            // Runs only when the caller may manage and the list has items; otherwise the list
            // comes back untouched and nothing is persisted.
            if (puedeGestionar && lista != null && lista.Any())
            {
                // Maps beneficiary codes to their inconsistency text for this claim.
                var dic = ValidacionesEntidad(codPrestacion);
                foreach (var item in lista)
                {
                    if (dic != null && dic.Any(x => x.Key == item.CodAuxilioBeneficiario))
                    {
                        item.TieneInconsistencia = true;
                        item.Inconsistencia = dic[item.CodAuxilioBeneficiario];

                        // The latest inconsistency is stored per beneficiary, and beneficiaries
                        // without one are cleared with null, so the stored value reflects this run
                        // only.
                        _auxiliosBD.ActualizarUltimaInconsistencia(item.CodAuxilioBeneficiario, dic[item.CodAuxilioBeneficiario]);
                    }
                    else
                    {
                        _auxiliosBD.ActualizarUltimaInconsistencia(item.CodAuxilioBeneficiario, null);
                    }
                }
            }

            return lista;
        }

        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<AuxilioBeneficiario_MPE> CargarListaBeneficiarios(decimal codPrestacion)
        {
            // Same call, with false, that ActualizarSolicitud uses to require at least one
            // beneficiary.
            return _auxiliosBD.CargarListaBeneficiarios(codPrestacion, false);
        }

        public void GuardarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            // Validation runs on the raw input before any name formatting.
            ValidarBeneficiario(modelo, false);

            // Optional second names and surnames become empty when blank; the full name is joined
            // from the formatted parts and formatted again, e.g. a blank second name leaves two
            // spaces between first name and surname before that last pass.
            modelo.Nombre1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre1);
            modelo.Nombre2 = string.IsNullOrWhiteSpace(modelo.Nombre2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre2);
            modelo.Apellido1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Apellido1);
            modelo.Apellido2 = string.IsNullOrWhiteSpace(modelo.Apellido2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Apellido2);
            modelo.NombreCompleto = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre1 + " " + modelo.Nombre2 + " " + modelo.Apellido1 + " " + modelo.Apellido2);

            // Representative fields are left as given when RpteNombre1 is the literal "NA".
            if (modelo.RpteNombre1 != "NA")
            {
                modelo.RpteNombre1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre1);
                modelo.RpteNombre2 = string.IsNullOrWhiteSpace(modelo.RpteNombre2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre2);
                modelo.RpteApellido1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteApellido1);
                modelo.RpteApellido2 = string.IsNullOrWhiteSpace(modelo.RpteApellido2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteApellido2);
                modelo.RpteNombreCompleto = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre1 + " " + modelo.RpteNombre2 + " " + modelo.RpteApellido1 + " " + modelo.RpteApellido2);
            }

            _auxiliosBD.GuardarBeneficiario(modelo);
        }

        public void ActualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            // Uses the update validation, then applies the same name formatting as
            // GuardarBeneficiario.
            ValidarBeneficiarioActualizar(modelo);

            modelo.Nombre1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre1);
            modelo.Nombre2 = string.IsNullOrWhiteSpace(modelo.Nombre2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre2);
            modelo.Apellido1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Apellido1);
            modelo.Apellido2 = string.IsNullOrWhiteSpace(modelo.Apellido2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Apellido2);
            modelo.NombreCompleto = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.Nombre1 + " " + modelo.Nombre2 + " " + modelo.Apellido1 + " " + modelo.Apellido2);

            if (modelo.RpteNombre1 != "NA")
            {
                modelo.RpteNombre1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre1);
                modelo.RpteNombre2 = string.IsNullOrWhiteSpace(modelo.RpteNombre2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre2);
                modelo.RpteApellido1 = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteApellido1);
                modelo.RpteApellido2 = string.IsNullOrWhiteSpace(modelo.RpteApellido2) ? string.Empty : HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteApellido2);
                modelo.RpteNombreCompleto = HG.Modelo.FormatoTexto_M.FormatoTexto(modelo.RpteNombre1 + " " + modelo.RpteNombre2 + " " + modelo.RpteApellido1 + " " + modelo.RpteApellido2);
            }

            _auxiliosBD.ActualizarBeneficiario(modelo);
        }

        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            _auxiliosBD.EliminarBeneficiario(codBeneficiario);
        }

        public void ActualizarSolicitud(SolicitudAuxilio_M modelo)
        {
            // A claim in the applicant-payment-rejection state skips every validation below and is
            // stored through the reprocess update.
            if (modelo.Auxilio.CodEstadoPrestacion == EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoSolicitante.Id)
            {

                _auxiliosBD.ActualizarAuxilioEstadoReproceso(modelo);
            }
            else
            {
                // Action permission (key "VALACCDOCPRE") and required documents are checked before
                // any state-specific work.
                ValidarAccionXPrestacion(Motor, modelo.Prestacion.CodPrestacion, "VALACCDOCPRE");

                ValidarDocumentos(modelo.Prestacion.CodPrestacion);

                // States in the started list take the full edit path; returned states only
                // re-submit the stored claim.
                if (EstadoPrestacionAuxilioEnum.ListaProcesarIniciada().Contains(modelo.Auxilio.CodEstadoPrestacion))
                {
                    if (TipoPrestacionAuxilioEnum.ListaParaDocente().Contains(modelo.Auxilio.CodSubTipoPrestacion))
                    {
                        // Teacher subtypes need a birth date; age is computed at the event date,
                        // else at the dictamen date, else with an empty end date.
                        var edadNacQ = modelo.PrestacionInfo.FechaNacimiento.Value.ToShortDateString();
                        var fechaOcuQ = modelo.Auxilio.FechaOcurrenciaEvento ?? modelo.Auxilio.Fechadictamen;
                        if (fechaOcuQ != null)
                        {
                            modelo.PrestacionInfo.Edad = decimal.Parse(CalcularEdad(edadNacQ, $"{fechaOcuQ.Value.ToShortDateString()}"));
                        }
                        else
                        {
                            modelo.PrestacionInfo.Edad = decimal.Parse(CalcularEdad(edadNacQ, $""));
                        }
                    }

                    // The capacity-loss text is converted to a decimal only when present; a blank
                    // text leaves the existing value.
                    if (!string.IsNullOrWhiteSpace(modelo.Auxilio.TxtDisminucionCapLab))
                        modelo.Auxilio.DisminucionCapLab = UtilHG.ObtenerTexto2Decimal(modelo.Auxilio.TxtDisminucionCapLab);

                    // Neither date may be in the future, and when both exist the dictamen may not
                    // precede the event.
                    if (modelo.Auxilio.FechaOcurrenciaEvento.HasValue && modelo.Auxilio.FechaOcurrenciaEvento.Value > DateTime.Now)
                        throw new ApplicationException("La ocurrencia del evento no pueden ser mayor a la fecha actual");

                    if (modelo.Auxilio.Fechadictamen.HasValue && modelo.Auxilio.Fechadictamen.Value > DateTime.Now)
                        throw new ApplicationException("La fecha del dictamen no pueden ser mayor a la fecha actual");

                    if (modelo.Auxilio.FechaOcurrenciaEvento.HasValue && modelo.Auxilio.Fechadictamen.HasValue)
                        if (modelo.Auxilio.Fechadictamen.Value < modelo.Auxilio.FechaOcurrenciaEvento.Value)
                            throw new ApplicationException("La fecha del dictamen no pueden ser menor a la ocurrencia del evento");

                    // When the prescription rule applies, the prescription date is the event date
                    // plus three years, so the event date must be set; AddYears turns 29 February
                    // into 28 February in a non-leap year.
                    if (ValidarPrescripcion(modelo))
                    {
                        modelo.Auxilio.FechaPrescripcion = modelo.Auxilio.FechaOcurrenciaEvento.Value.AddYears(3);
                    }

                    // Subtypes that work with beneficiaries cannot be saved without at least one
                    // registered.
                    if (TipoPrestacionAuxilioEnum.ListaParaBeneficiarios().Contains(modelo.Auxilio.CodSubTipoPrestacion))
                    {
                        List<AuxilioBeneficiario_MPE> beneficiarios = _auxiliosBD.CargarListaBeneficiarios(modelo.Prestacion.CodPrestacion, false);
                        if (!beneficiarios.Any()) throw new ApplicationException("No hay beneficiarios registrados");
                    }

                    // Third-party requester data is mapped only when present and the subtype
                    // allows third parties; otherwise an empty DTO is passed.
                    var AuxilioQ = Auxilio_M.Dto(modelo.Auxilio, modelo.Prestacion.CodPrestacion);
                    var PrestacionInfoQ = PrestacionInfo_M.Dto(modelo.PrestacionInfo, modelo.Prestacion.CodPrestacion);
                    var SolicitanteExternoQ = new AuxilioSolicitanteExterno_MPE();
                    if (modelo.SolicitanteExterno != null && TipoPrestacionAuxilioEnum.ListaParaTerceros().Contains(AuxilioQ.CODSUBTIPOPRESTACION))
                    {
                        SolicitanteExternoQ = AuxilioSolicitanteExterno_M.Dto(modelo.SolicitanteExterno, modelo.Prestacion.CodPrestacion);
                    }
                    // The proxy is mapped only when a document number is given; otherwise an empty
                    // DTO is passed.
                    var ApoderadoQ = new AuxilioApoderado_MPE();
                    if (modelo.Apoderado != null && modelo.Apoderado.NumDocumento != null)
                    {
                        ApoderadoQ = AuxilioApoderado_M.Dto(modelo.Apoderado, modelo.Prestacion.CodPrestacion);
                    }

                    // Persists all DTOs against the current process record and step state.
                    ActualizarPrestacionAuxilio(AuxilioQ, PrestacionInfoQ, SolicitanteExternoQ, ApoderadoQ, modelo.Prestacion.CodProcesoPrestacion, modelo.CodEstadoPaso);
                }
                else if (EstadoPrestacionAuxilioEnum.ListaProcesarDevuelta().Contains(modelo.Auxilio.CodEstadoPrestacion))
                {
                    // For returned states the stored claim is reloaded and re-submitted with
                    // false, so edited fields in the model are not applied.
                    var auxilio = _auxiliosBD.SeleccionarAuxilio(modelo.Prestacion.CodPrestacion);
                    ActualizarPrestacionAuxilio(auxilio, modelo.Prestacion.CodProcesoPrestacion, modelo.CodEstadoPaso, false);
                }
                else
                {
                    // Any other state cannot be processed from this screen.
                    throw new ApplicationException($"No se puede procesar la solicitud");
                }
            }
        }

        #endregion

        #region ** Metodos Privados **

        private bool ValidarPrescripcion(SolicitudAuxilio_M modelo)
        {
            // Finds earlier claims by the same employee with the same type, subtype and procedure
            // type in the states listed under "PREAUXVAESPRE".
            List<decimal> estadoValidar = this.ListaFiltroEstados("PREAUXVAESPRE");
            List<Auxilio_MPE> auxiliosAnterioresRechazados =
                _auxiliosBD.AuxiliosAnterioresRechazados(modelo.Prestacion.CodEmpleado, modelo.Auxilio.CodTipoPrestacion,
                modelo.Auxilio.CodSubTipoPrestacion, modelo.Auxilio.CodTipoTramite, estadoValidar);

            // The rule version comes from configuration, default "2"; any value other than "1" or
            // "2" returns false, so no prescription date is set.
            string ver = Motor.LeerConfiguracion2("PREAUX_VAPRE_VER", "2");

            switch (ver)
            {
                case "1":
                    return ValidarPrescripcion_V1(modelo, auxiliosAnterioresRechazados);

                case "2":
                    return ValidarPrescripcion_V2(modelo, auxiliosAnterioresRechazados);

                default:
                    return false;
            }
        }

        #endregion
    }

    #endregion
}
