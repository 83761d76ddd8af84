/*
 * Rebuilds and reviews the employment data behind a benefit claim. It reloads the claim's labour
 * and salary history from each entity's own database and from the first entity marked for API
 * access, works out and stores the claim's end date, merges the labour rows into a per-employee
 * consolidated history, and replaces a local copy of the employee's external benefit records.
 * CargarHistoriaLaboral and RecargarHistoria run that reload in a fixed order, because the
 * end-date rules read labour history that the reload has just stored. The other methods build view
 * models from stored rows, record reviewer answers and workflow steps, manage inconsistency
 * records, and keep supporting files in a SharePoint list. Three collaborating process objects and
 * a SharePoint context created on first use live in fields and are released together by Dispose.
 */
using Microsoft.SharePoint.Client;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using HistoriaLabConsolidadaViewModel = EvbeLio.PE.Modelo.HistoriaLabConsolidadaViewModel;
using HistoriaLaboral = EvbeLio.PE.Modelo.HistoriaLaboral;
using HistoriaSalarial = EvbeLio.PE.Modelo.HistoriaSalarial;
using HistoriaSalarialListas = EvbeLio.PE.Modelo.HistoriaSalarialListas;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using SituacionLaboral_MPE = EvbeLio.PE.Modelo.SituacionLaboral_MPE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using ValidacionInformacionBD = EvbeLio.PE.BD.ValidacionInformacionBD;
using ConfiguracionEntrada = FendaNo.Modelo.PE.TO.ConfiguracionEntrada_TO;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using EnumEstadoPrestacion = EvbeLio.PE.Modelo.EnumEstadoPrestacion;
using EnumTipoPrestacion = EvbeLio.PE.Modelo.EnumTipoPrestacion;
using ValorInteresFNA_M = EvbeLio.PE.Modelo.ValorInteresFNA_M;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process layer over the database, HTTP and SharePoint helpers. Every public method works
    /// through the Motor given to the constructor, except the per-entity loaders, which build a
    /// separate Motor for each entity connection.
    /// </summary>
    public class ValidacionInformacionPrc : BasePrc
    {
        /// <summary>
        /// Data-access object for employee, situation, retirement-date and external-benefit
        /// queries. It is created in the constructor and disposed in Dispose.
        /// </summary>
        private ValidacionInformacionBD _validacionInformacionBD;
        /// <summary>
        /// Collaborator for the benefit claim itself: selection, inconsistencies, step transitions,
        /// configuration, messages and the HTTP client that reaches API-backed entities.
        /// </summary>
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// Collaborator that stores and reads the claim's labour and salary history rows and the
        /// entity and connection catalogues.
        /// </summary>
        private ProcesoPrestacionPrc _procesoPrestacionPrc;
        /// <summary>
        /// SharePoint client context. It stays null until CargarContextoSP first runs, and then it
        /// is reused by every SharePoint method on this instance.
        /// </summary>
        private ClientContext _sharepointContext;

        #region Constructor

        /// <summary>
        /// Builds the three collaborators from the same engine, so their queries and this object's
        /// own queries share one configured connection and user.
        /// </summary>
        public ValidacionInformacionPrc(Motor motor) : base(motor)
        {
            _validacionInformacionBD = new ValidacionInformacionBD(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
        }

        /// <summary>
        /// Disposes the owned collaborators only on an explicit dispose. The fields are cleared on
        /// both paths, so any later use of this instance fails instead of reaching disposed
        /// objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _validacionInformacionBD.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _procesoPrestacionPrc.Dispose();
                // Null-conditional because the SharePoint context exists only after one of the
                // SharePoint methods has been called.
                _sharepointContext?.Dispose();
            }
            _validacionInformacionBD = null;
            _prestacionEconomicaPrc = null;
            _procesoPrestacionPrc = null;
            _sharepointContext = null;
            base.Dispose(disposing);
        }

        #endregion Constructor

        #region Selección

        public Empleado SeleccionarEmpleado(decimal codEmpleado)
        {
            var empleado = _validacionInformacionBD.SeleccionarEmpleado(codEmpleado);
            return empleado;
        }

        /// <summary>
        /// The flag chooses between two database queries for the employee's current labour
        /// situation. Callers in this class use the default query.
        /// </summary>
        public SituacionLaboral_MPE ObtenerSituacionLaboralEmpleado(decimal codEmpleado, bool nuevoMetodo = false)
        {
            return nuevoMetodo ? _validacionInformacionBD.ObtenerSituacionLaboralEmpleadoNuevoMetodo(codEmpleado) : _validacionInformacionBD.ObtenerSituacionLaboralEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns an empty list, not null, when the claim has no inconsistencies. The entity
        /// catalogue is loaded only when at least one row needs an entity name.
        /// </summary>
        public List<Inconsistencia> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            var lista = _prestacionEconomicaPrc.CargarInconsistencias(codPrestacionEconomica);
            List<Inconsistencia> resultado = new List<Inconsistencia>();
            if (lista != null && lista.Count > 0)
            {
                List<Entidad_MH> entidades;
                // A separate, short-lived process object reads the entity catalogue and is
                // disposed as soon as the list is in memory.
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    entidades = procesoPrestacionPrc.SeleccionarEntidades();
                }
                // Each row's entity code is looked up in the catalogue to show the entity name
                // next to the description, path and adjustment fields.
                resultado = lista.Select(x => new Inconsistencia
                {
                    CodInconsistencia = x.CODINCONSISTENCIA,
                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD).ENTIDAD,
                    Descripcion = x.DESCRIPCION,
                    Ruta = x.RUTA,
                    AjusteAplicado = x.AJUSTEAPLICADO,
                    ObservacionesAjuste = x.OBSERVACIONESAJUSTE
                }).ToList();
            }
            return resultado;
        }

        public Inconsistencia_MPE CargarInconsistencia(decimal codInconsistencia)
        {
            return _prestacionEconomicaPrc.CargarInconsistencia(codInconsistencia);
        }

        /// <summary>
        /// Records the reviewer's verdict on the labour history and moves the claim to its next
        /// workflow step.
        /// </summary>
        public void GuardarRespuestaHistoriaLaboral(HistoriaLaboralViewModel historiaLaboral)
        {
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(historiaLaboral.CodPrestacionEconomica);
            // A positive answer approves the step. A negative one sends the claim back to
            // revalidate its labour history.
            EnumEstadoPaso estadoPaso = historiaLaboral.Respuesta ? EnumEstadoPaso.Aprobado : EnumEstadoPaso.RevalidarHistoriaLaboral;
            bool capturarUsuarioCertificado = false;
            // The certifying user is looked up and stored only once. Once USUARIOCERTIFICADO holds
            // a value, later answers keep it, and the transition is told not to overwrite it.
            if (string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOCERTIFICADO))
            {
                var usuarioCertificado = _prestacionEconomicaPrc.BuscarUsuarioCertificado(prestacionEconomica.CODPRESTACIONECONOMICA);
                // The two parts of the looked-up user are joined with a pipe into one text field,
                // for example "A" and "B" become "A|B".
                prestacionEconomica.USUARIOCERTIFICADO = usuarioCertificado.Item1 + "|" + usuarioCertificado.Item2;
                capturarUsuarioCertificado = true;
            }
            _prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, historiaLaboral.CodProcesoPrestacion, estadoPaso, true, actualizarUsuarioCertificado: capturarUsuarioCertificado);
        }

        /// <summary>
        /// Severance-certificate version of the answer. It adds the process step through the
        /// certificate process object and then notifies the claim's e-mail address with the
        /// template keyed CERCES_SOLVAL.
        /// </summary>
        public void GuardarRespuestaHistoriaLaboralCes(HistoriaLaboralViewModel historiaLaboral)
        {
            using (var certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
            {
                var certificacionCesantias = certificacionCesantiasPrc.Seleccionar(historiaLaboral.CodPrestacionEconomica);
                EnumEstadoPaso estadoPaso = historiaLaboral.Respuesta ? EnumEstadoPaso.Aprobado : EnumEstadoPaso.RevalidarHistoriaLaboral;
                // The certificate has its own state scale: approved on a positive answer and
                // returned on a negative one.
                CertificacionCesEstadoEnum certificacionCesEstado = historiaLaboral.Respuesta ? CertificacionCesEstadoEnum.Aprobado : CertificacionCesEstadoEnum.Devuelto;
                bool capturarUsuarioCertificado = false;
                string valorUsuarioCertificado = null;
                if (string.IsNullOrWhiteSpace(certificacionCesantias.USUARIOCERTIFICADO))
                {
                    Tuple<string, string> usuarioCertificado = certificacionCesantiasPrc.BuscarUsuarioCertificado();
                    valorUsuarioCertificado = usuarioCertificado.Item1 + "|" + usuarioCertificado.Item2;
                    capturarUsuarioCertificado = true;
                }
                // The workflow step is written before the e-mail is sent, so a mail failure cannot
                // stop the step from being recorded.
                certificacionCesantiasPrc.AgregarProcesoPaso(historiaLaboral.CodPrestacionEconomica, estadoPaso, CertificacionCesPasoEnum.Validar, certificacionCesEstado, EnumEstadoPaso.Pendiente, capturarUsuarioCertificado, valorUsuarioCertificado);
                // Mail errors are caught here and not rethrown. They are stored as the
                // certificate's last error, and the caller still sees success.
                try
                {
                    string paraDestinatario = certificacionCesantiasPrc.ObtenerEmail(historiaLaboral.CodPrestacionEconomica);
                    using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                    {
                        PlantillaCorreo_M plantillaCorreo = prestacionPrc.CargarPlantillaCorreo("CERCES_SOLVAL");
                        EnvioCorreo_M envioCorreo = new EnvioCorreo_M()
                        {
                            Para = paraDestinatario,
                            Formato = plantillaCorreo.Formato,
                            Asunto = plantillaCorreo.Asunto,
                            Cuerpo = plantillaCorreo.Cuerpo
                        };
                        prestacionPrc.EnviarCorreo(envioCorreo);
                    }
                }
                catch (Exception exc)
                {
                    // The full exception text is stored with a fixed prefix that names the
                    // mail-sending stage.
                    string descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                    certificacionCesantiasPrc.ActualizarUltimoError(historiaLaboral.CodPrestacionEconomica, "Enviando correo en la solicitud de validación: " + descripcionError);
                }
            }
        }

        /// <summary>
        /// Resolves the process record to its claim and reuses CargarHistoriaLaboral. The process
        /// code is set afterwards because that method only knows the claim.
        /// </summary>
        public HistoriaLaboralViewModel CargarHistoriaLaboralXProceso(decimal codProcesoPrestacion)
        {
            var procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
            var resultado = CargarHistoriaLaboral(procesoPrestacion.CODPRESTACIONECONOMICA);
            resultado.CodProcesoPrestacion = codProcesoPrestacion;
            return resultado;
        }

        /// <summary>
        /// Builds the labour-history review screen. When the claim is flagged to reload, it first
        /// rebuilds all stored history, then reads the stored rows, balances, inconsistencies and
        /// FNA interest data into one view model.
        /// </summary>
        public HistoriaLaboralViewModel CargarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            HistoriaLaboralViewModel resultado = new HistoriaLaboralViewModel();
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            var prestacionInformacion = _prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);

            resultado.CodPrestacionEconomica = prestacionEconomica.CODPRESTACIONECONOMICA;
            resultado.CodEmpleado = prestacionEconomica.CODEMPLEADO;
            resultado.InformacionEscalafon = _prestacionEconomicaPrc.CargarInformacionEscalafon(prestacionEconomica.CODEMPLEADO);
            // Tells the view whether the consolidated-history feature is on. The same switch gates
            // CargarHistoriaLabConsolidada and SeleccionarHistoriaLabConsolidada.
            resultado.MostrarHistoriaLabConsolidada = HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
            // CARGARHISTORIA equal to "S" triggers a full reload. Labour history comes first
            // because the end-date rules and the consolidation both read the labour rows stored by
            // that step.
            if (prestacionEconomica.CARGARHISTORIA == "S")
            {
                // Deletes and re-inserts this claim's labour rows. When the claim has no end date
                // yet, it works one out from live database queries instead of the rows it has just
                // deleted.
                CargarHistoriaLaboralXEntidad(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO);
                CargarHistoriaSalarialXEntidad(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO);
                // Recomputes and stores the end date from the fresh history. The local copy is
                // updated so that the view below takes the recomputed value.
                prestacionEconomica.FECHAFIN = CargarFechaFinPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA, Motor);
                // Merging into the consolidated history is not gated by the claim's own flag here,
                // because false is passed for the validation switch.
                bool modificoHistoria = CargarHistoriaLabConsolidada(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO, false, "");
                CargarPrestacionExterna(prestacionInformacion.CODEMPLEADO, prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
                // Clears the reload flag so the next load skips the rebuild, and records whether
                // consolidation actually ran.
                _prestacionEconomicaPrc.ActualizarCargarHistoria(prestacionEconomica.CODPRESTACIONECONOMICA, "N", modificoHistoria ? "S" : "N");
            }
            // When the claim still has no stored end date, for example on a load that skips the
            // rebuild, it is worked out (and stored) now.
            resultado.FechaFin = prestacionEconomica.FECHAFIN ?? CargarFechaFinPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA, Motor);
            resultado.HistoriaLaboral = SeleccionarHistoriaLaboral(prestacionEconomica.CODPRESTACIONECONOMICA);
            resultado.HistoriaLabConsolidada = SeleccionarHistoriaLabConsolidada(prestacionEconomica.CODEMPLEADO);
            resultado.HistoriaSalarialListas = SeleccionarHistoriaSalarialListas(prestacionEconomica.CODPRESTACIONECONOMICA);
            resultado.Anticipos2 = _prestacionEconomicaPrc.CargarAnticipos2(prestacionEconomica.CODEMPLEADO, prestacionEconomica.CODPRESTACIONECONOMICA);
            resultado.PagosCesantias2 = _prestacionEconomicaPrc.CargarPagosCesantias2(prestacionEconomica.CODEMPLEADO);
            resultado.SaldoFNA = _prestacionEconomicaPrc.SaldoFNA(prestacionEconomica.CODPRESTACIONECONOMICA, null, false);

            var inconsistencias = _prestacionEconomicaPrc.CargarInconsistencias(prestacionEconomica.CODPRESTACIONECONOMICA);
            // Respuesta starts as true only when the claim has no inconsistencies, so a claim with
            // open inconsistencies opens as not approved.
            resultado.Respuesta = inconsistencias == null || inconsistencias.Count == 0;
            resultado.Empleado = _prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion);
            resultado.SituacionLaboral = _prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);

            // FNA interest details are loaded only when configuration key ACTISALDOFNAINT reads
            // "S". It defaults to "N" when the key is missing.
            resultado.ActivarFNASaldoInt = Motor.LeerConfiguracion2("ACTISALDOFNAINT", "N") == "S";
            if (resultado.ActivarFNASaldoInt)
            {
                InteresesCesantiasPrc _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
                Empleado empleado = SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                // The employee's document number must parse as a decimal. decimal.Parse throws a
                // FormatException or ArgumentNullException otherwise.
                var valoresIntereses = _interesesCesantiasPrc.ObtenerInteresesFNA(empleado.CODTIPODOCUMENTO, decimal.Parse(empleado.NUMDOCUMENTO));
                resultado.AnticiposFNA = valoresIntereses.AnticiposFNA;
                resultado.ValoresReportadosFNA = valoresIntereses.ValoresReportadosFNA;
                resultado.SaldoTotalFNA = valoresIntereses.SaldoTotalFNA;
                // Each interest row is copied field by field into this layer's own model type for
                // the view.
                var valoresFNA = valoresIntereses.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
                {
                    Periodo = v.Periodo,
                    ValorFNA = v.ValorFNA,
                    ValorInteres = v.ValorInteres,
                    AnticipoPeriodo = v.AnticipoPeriodo,
                    PrestacionAnticipo = v.PrestacionAnticipo
                }).ToList();
                resultado.ValoresFNA = valoresFNA;
            }
            resultado.MensajeHis1 = _prestacionEconomicaPrc.ObtenerMensaje("CERCES_HIS1");
            resultado.MensajeHis2 = _prestacionEconomicaPrc.ObtenerMensaje("CERCES_HIS2");
            return resultado;
        }

        /// <summary>
        /// Works out the claim's end date from its state, type and severance regime, stores it with
        /// ActualizarFechaFin, and returns it. Unlike CargarFechaFinPrestacionTemporal it reads the
        /// labour history already stored for the claim, so that history must be loaded first.
        /// </summary>
        public DateTime CargarFechaFinPrestacion(decimal codPrestacionEconomica, Motor motor)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            {
                using (CertificacionCesantiasPrc certificacionCesantiasPrc = new CertificacionCesantiasPrc(motor))
                {
                    DateTime resultado;
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    var certificacionCesantias = certificacionCesantiasPrc.Seleccionar(codPrestacionEconomica);
                    // A finished claim whose certificate has reason code 2 or 3 ends on the latest
                    // end date among its retirement novelties.
                    if (prestacionEconomica.CODESTADOPRESTACION == (int)EnumEstadoPrestacion.Finalizada && certificacionCesantias != null && (certificacionCesantias.CODCERTIFICACIONCESMOTIVO == 2 || certificacionCesantias.CODCERTIFICACIONCESMOTIVO == 3))
                    {
                        var historiaLaboral = SeleccionarHistoriaLaboralModelo(prestacionEconomica.CODPRESTACIONECONOMICA);
                        // Throws when no stored retirement novelty has an end date, because the
                        // maximum below would otherwise have no value to work from.
                        if (historiaLaboral == null || !historiaLaboral.Any(x => x.EsNovedadRetiro && x.FECHAFIN.HasValue))
                            throw new ApplicationException("No fue posible cargar la ultima novedad de retiro para definir la fecha final del proceso");
                        // For example, retirement rows ending in years Y-2 and Y give the date in
                        // year Y. Rows without FECHAFIN are ignored.
                        resultado = historiaLaboral.Where(x => x.EsNovedadRetiro && x.FECHAFIN.HasValue).Max(x => x.FECHAFIN.Value);
                    }
                    else if (prestacionEconomica.CODTIPOPRESTACION == (int)EnumTipoPrestacion.InteresesCesantias || prestacionEconomica.CODTIPOPRESTACION == (int)EnumTipoPrestacion.VoluntariosDefinitivos)
                    {
                        // Severance-interest and voluntary-definitive claims use the same
                        // latest-retirement rule as the finished case above.
                        var historiaLaboral = SeleccionarHistoriaLaboralModelo(prestacionEconomica.CODPRESTACIONECONOMICA);
                        if (historiaLaboral == null || !historiaLaboral.Any(x => x.EsNovedadRetiro && x.FECHAFIN.HasValue))
                            throw new ApplicationException("No fue posible cargar la ultima novedad de retiro para definir la fecha final del proceso");
                        resultado = historiaLaboral.Where(x => x.EsNovedadRetiro && x.FECHAFIN.HasValue).Max(x => x.FECHAFIN.Value);
                    }
                    else
                    {
                        var prestacionInformacion = prestacionEconomicaPrc.SeleccionarPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                        // Any other claim type depends on the severance regime recorded in the
                        // claim's information, and a missing regime is an error.
                        if (!prestacionInformacion.CODREGIMENCESANTIASFG.HasValue)
                            throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");
                        // Under the retroactive regime the end date is the 31st of December of the
                        // year before the claim was created. A claim created in year Y ends on the
                        // 31st of December of Y-1.
                        if (prestacionInformacion.CODREGIMENCESANTIASFG.Value == (int)EnumRegimenCesantiasFG.Retroactivo)
                            resultado = new DateTime((int)prestacionEconomica.FECHACREACION.Year - 1, 12, 31);
                        else
                            resultado = prestacionEconomica.FECHANURF ?? prestacionEconomica.FECHASOLICITUD ?? prestacionEconomica.FECHACREACION;
                    }
                    // The date is persisted on every call, so each call overwrites any earlier
                    // stored end date.
                    prestacionEconomicaPrc.ActualizarFechaFin(codPrestacionEconomica, resultado);
                    return resultado;
                }
            }
        }

        /// <summary>
        /// Same rules as CargarFechaFinPrestacion, but the retirement date and regime come from
        /// direct database queries for the employee instead of the claim's stored history.
        /// CargarHistoriaLaboralXEntidad relies on this while the claim's labour rows are deleted.
        /// </summary>
        public DateTime CargarFechaFinPrestacionTemporal(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (CertificacionCesantiasPrc certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                {
                    DateTime? resultado;
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    var certificacionCesantias = certificacionCesantiasPrc.Seleccionar(codPrestacionEconomica);
                    if (prestacionEconomica.CODESTADOPRESTACION == (int)EnumEstadoPrestacion.Finalizada && certificacionCesantias != null && (certificacionCesantias.CODCERTIFICACIONCESMOTIVO == 2 || certificacionCesantias.CODCERTIFICACIONCESMOTIVO == 3))
                    {
                        // The latest retirement date for the employee comes from the database. A
                        // null result means there is no retirement to end the claim on, so the
                        // method throws.
                        resultado = _validacionInformacionBD.FechaRetiroMaxima(prestacionEconomica.CODEMPLEADO);
                        if (!resultado.HasValue)
                            throw new ApplicationException("No fue posible cargar el ultimo retiro para definir la fecha final del proceso");
                    }
                    else if (prestacionEconomica.CODTIPOPRESTACION == (int)EnumTipoPrestacion.InteresesCesantias || prestacionEconomica.CODTIPOPRESTACION == (int)EnumTipoPrestacion.VoluntariosDefinitivos)
                    {
                        resultado = _validacionInformacionBD.FechaRetiroMaxima(prestacionEconomica.CODEMPLEADO);
                        if (!resultado.HasValue)
                            throw new ApplicationException("No fue posible cargar el ultimo retiro para definir la fecha final del proceso");
                    }
                    else
                    {
                        // The regime is read from the teacher record. The null-conditional check
                        // covers both a missing record and a missing regime.
                        var documento = _validacionInformacionBD.SeleccionarDocenteInfo(prestacionEconomica.CODEMPLEADO);
                        if (documento?.CODREGIMENCESANTIASFG == null)
                            throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");
                        if (documento.CODREGIMENCESANTIASFG == (int)EnumRegimenCesantiasFG.Retroactivo)
                            resultado = new DateTime((int)prestacionEconomica.FECHACREACION.Year - 1, 12, 31);
                        else
                            resultado = prestacionEconomica.FECHANURF ?? prestacionEconomica.FECHASOLICITUD ?? prestacionEconomica.FECHACREACION;
                    }
                    // Every branch either assigns a value or throws, so resultado has a value
                    // here.
                    prestacionEconomicaPrc.ActualizarFechaFin(codPrestacionEconomica, resultado.Value);
                    return resultado.Value;
                }
            }
        }

        /// <summary>
        /// Merges the claim's labour rows into the employee's consolidated history and returns true
        /// when the merge ran. It runs only when the feature is on and either no validation is
        /// asked for or the claim's flag is "S". The result says only that the merge ran, not that
        /// a row changed.
        /// </summary>
        public bool CargarHistoriaLabConsolidada(decimal codPrestacionEconomica, decimal codEmpleado, bool validarHisLabConsolidada, string esHisLabConsolidada)
        {
            if (HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor) && (!validarHisLabConsolidada || esHisLabConsolidada == "S"))
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                    {
                        // The claim must already have labour rows stored. An empty history throws
                        // instead of leaving the consolidated history untouched.
                        var historiaLab = procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
                        if (historiaLab == null || !historiaLab.Any())
                            throw new ApplicationException("No cargo ningún registro de historia laboral");
                        var historiaLabConsolidadaLista = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
                        foreach (var item in historiaLab)
                        {
                            // A row matches a consolidated record on entity, link number, start
                            // date and link-novelty flag. A null link number or start date is
                            // compared as 0 or the default date. A match already approved or
                            // reported is left as it is.
                            if (historiaLabConsolidadaLista.Any(x => x.CODENTIDAD == item.CODENTIDAD && x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() && x.FECHAINI == item.FECHAINI.GetValueOrDefault() && x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION && (x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLab.Aprobado || x.CODESTADOHISTORIALAB == (int)EnumEstadoHistoriaLab.Reportado)))
                            {
                                //No se hace nada si el registro esta aprobado o reportado porque es el mismo
                            }
                            else
                            {
                                // Matches in any other state are refreshed from the current row.
                                // The first match is updated, and any further matches stay
                                // unchanged.
                                var lista = historiaLabConsolidadaLista.Where(x => x.CODENTIDAD == item.CODENTIDAD && x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() && x.FECHAINI == item.FECHAINI.GetValueOrDefault() && x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION).ToList();
                                if (lista != null && lista.Any())
                                {
                                    historiaLabConsolidadaPrc.Actualizar(item, lista.FirstOrDefault().CODHISTORIALABCONSOLIDADA);
                                }
                                else
                                {
                                    // A row with no consolidated counterpart is inserted with the
                                    // Valido state.
                                    historiaLabConsolidadaPrc.Insertar(item, EnumEstadoHistoriaLab.Valido);
                                }
                            }
                        }
                    }
                }
                // True even when every row was already approved or reported and nothing was
                // written.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the consolidated-history feature is off. Callers
        /// must tolerate a null list.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLabConsolidada(decimal codEmpleado)
        {
            if (HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor))
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    return historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the local copy of the employee's external benefit records with what the
        /// API-backed entity returns. It returns without changes when no entity is marked for API
        /// access or its connection is missing.
        /// </summary>
        public void CargarPrestacionExterna(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            // Only the first entity with USARAPI equal to "S" is queried, even when several are
            // marked.
            var entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            if (entidad == null)
                return;

            var conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
            if (conexion == null)
                return;

            // The endpoint address comes from the application settings key
            // UriCargarAnticiposPagosCesantias.
            string endpoint = ConfigurationManager.AppSettings["UriCargarAnticiposPagosCesantias"];
            var request = new CargarAnticiposPagosCesantiasRequest
            {
                CodEmpleado = codEmpleado,
                CodTipoDocumento = codTipoDocumento,
                NumeroDocumento = numeroDocumento
            };
            // The employee code and document identify the person to the remote service. The
            // response is read as a full set of external records.
            var prestacionExterna = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PrestacionExterna_M, CargarAnticiposPagosCesantiasRequest>(endpoint, request, conexion);

            // The old records are deleted only after the remote call has returned, so a failing
            // call leaves the previous copy in place. The insert then writes the new set.
            EliminarPrestacionExterna(codEmpleado, codTipoDocumento, numeroDocumento);
            InsertarPrestacionExterna(prestacionExterna);
        }

        /// <summary>
        /// Fills an existing view model in place from its employee and claim codes: person, labour
        /// situation, rank information and the stored labour rows. It does not reload anything from
        /// the entities.
        /// </summary>
        public void CargarHistoriaLaboral(HistoriaLaboralViewModel historiaLaboralViewModel)
        {
            historiaLaboralViewModel.Empleado = SeleccionarEmpleado(historiaLaboralViewModel.CodEmpleado);
            historiaLaboralViewModel.SituacionLaboral = ObtenerSituacionLaboralEmpleado(historiaLaboralViewModel.CodEmpleado);
            historiaLaboralViewModel.InformacionEscalafon = _prestacionEconomicaPrc.CargarInformacionEscalafon(historiaLaboralViewModel.CodEmpleado);
            historiaLaboralViewModel.HistoriaLaboral = SeleccionarHistoriaLaboral(historiaLaboralViewModel.CodPrestacionEconomica);
        }

        /// <summary>
        /// Rebuilds the claim's stored labour rows: it deletes them, collects rows from every
        /// database-connected entity and from the first API-backed entity, and inserts the combined
        /// list.
        /// </summary>
        public void CargarHistoriaLaboralXEntidad(decimal codPrestacionEconomica, decimal codEmpleado)
        {
            // Deletion comes first, so the end date below cannot be taken from these rows and
            // falls back to CargarFechaFinPrestacionTemporal.
            _procesoPrestacionPrc.EliminarHistoriaLaboral(codPrestacionEconomica);
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            // A stored end date is kept when present. Otherwise it is derived from live queries
            // and also stored by that method.
            DateTime fechaFin = prestacionEconomica.FECHAFIN ?? CargarFechaFinPrestacionTemporal(codPrestacionEconomica);
            var resultado = CargarHistoriaLaboralXEntidadLocal(codPrestacionEconomica, codEmpleado, fechaFin);
            var entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)
            {
                var conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                if (conexion != null)
                {
                    // The API entity receives the same claim, employee and end date, plus its own
                    // entity code, at the endpoint in setting UriCargarHistoraLaboral.
                    string endpoint = ConfigurationManager.AppSettings["UriCargarHistoraLaboral"];
                    CargarHistoriaLaboralRequest request = new CargarHistoriaLaboralRequest
                    {
                        CodPrestacionEconomica = codPrestacionEconomica,
                        CodEmpleado = codEmpleado,
                        CodEntidad = entidad.CODENTIDAD,
                        FechaFin = fechaFin
                    };
                    var historiaLab = _prestacionEconomicaPrc.ClienteHttpPrestaciones<List<HistoriaLaboral_MPE>, CargarHistoriaLaboralRequest>(endpoint, request, conexion);
                    // A null or empty answer from the API entity is skipped, and the local rows
                    // are still saved.
                    if (historiaLab != null && historiaLab.Any())
                        resultado.AddRange(historiaLab);
                }
            }
            // Nothing is inserted when no entity returned rows, so the claim is left with no
            // labour history.
            if (resultado.Count > 0)
                _procesoPrestacionPrc.InsertarHistoriaLaboral(resultado);
        }

        /// <summary>
        /// Collects labour rows for the claim from every entity that is not marked for API access
        /// and has an active connection. Each link row also gets its absence days up to the claim's
        /// end date.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboralXEntidadLocal(decimal codPrestacionEconomica, decimal codEmpleado, DateTime fechaFin)
        {
            List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
            List<Conexion_MH> conexiones = _procesoPrestacionPrc.CargarConexiones();
            string clave = "CLAVE_DESENCRIPTACION_PLACEHOLDER";
            List<HistoriaLaboral_MPE> resultado = new List<HistoriaLaboral_MPE>();
            string vacacionTipoEntidad;
            using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
            {
                // Configuration entry 6013 is read once from the main database before the loop and
                // passed unchanged to every entity's absence query. It falls back to "0" when the
                // entry is missing.
                vacacionTipoEntidad = prestacionEconomicaBD.ObtenerConfiguracion(6013) ?? "0";
            }
            foreach (var item in entidades.Where(x => x.USARAPI != "S"))
            {
                // An entity whose connection is missing or not active ("S") is skipped silently.
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null)
                    continue;
                string usuario = conexion.USUARIOBD;
                // The stored database password is decrypted with the fixed key in clave before the
                // entity's connection is built.
                string clavePlano = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                string cadena = conexion.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado certificado = new Certificado(usuario, clavePlano, cadena, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                // This engine targets the entity's own database. The current user's name is copied
                // onto it so its queries run under the same user as the main engine.
                Motor motorLocal = new Motor(certificado);
                motorLocal.Certificado.Usuario = Motor.Certificado.Usuario;
                //Carga la historia laboral local
                var lista = _procesoPrestacionPrc.CargarHistoriaLaboral(motorLocal, codPrestacionEconomica, codEmpleado, item.CODENTIDAD);
                if (lista != null && lista.Any())
                {
                    using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(motorLocal))
                    {
                        // Only link-novelty rows with both a link number and a start date can be
                        // matched to absence records.
                        foreach (var historia in lista.Where(x => x.ESNOVEDADVINCULACION == "S" && x.NUMVINCULACION != null && x.FECHAINI != null))
                        {
                            // The cut-off for this link is the earlier of its end date and fechaFin.
                            var fechaFinVinculacion = fechaFin;
                            if (historia.FECHAFIN != null && historia.FECHAFIN.Value < fechaFin)
                            {
                                fechaFinVinculacion = historia.FECHAFIN.Value;
                            }
                            // Absences are fetched for the link between its start date and its
                            // cut-off, from the entity's own database.
                            var detalleAusencias = prestacionEconomicaBD.CargarVinculacionDetAusencia(historia.NUMVINCULACION.Value, historia.FECHAINI.Value, fechaFinVinculacion, vacacionTipoEntidad);
                            if (detalleAusencias != null && detalleAusencias.Any())
                            {
                                // Each absence runs from its start to its end, or to the cut-off
                                // when open. The day counts are summed into DIASAUSENCIAS. When no
                                // absences are found, the row keeps the value it was loaded with.
                                historia.DIASAUSENCIAS = detalleAusencias.Sum(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaFinVinculacion));
                            }
                        }
                    }
                    resultado.AddRange(lista);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Salary-history counterpart of CargarHistoriaLaboralXEntidad: it deletes, collects from
        /// local entities and the first API entity, and inserts only when rows exist. The request
        /// carries no end date.
        /// </summary>
        public void CargarHistoriaSalarialXEntidad(decimal codPrestacionEconomica, decimal codEmpleado)
        {
            _procesoPrestacionPrc.EliminarHistoriaSalarial(codPrestacionEconomica);
            var resultado = CargarHistoriaSalarialXEntidadLocal(codPrestacionEconomica, codEmpleado);
            var entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            if (entidad != null)
            {
                var conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                if (conexion != null)
                {
                    // The salary endpoint comes from setting UriCargarHistoraSalarial. The request
                    // type is shared with the labour-history call.
                    string endpoint = ConfigurationManager.AppSettings["UriCargarHistoraSalarial"];
                    CargarHistoriaLaboralRequest request = new CargarHistoriaLaboralRequest
                    {
                        CodPrestacionEconomica = codPrestacionEconomica,
                        CodEmpleado = codEmpleado,
                        CodEntidad = entidad.CODENTIDAD,
                    };
                    var historiaSalarial = _prestacionEconomicaPrc.ClienteHttpPrestaciones<List<HistoriaSalarial_MPE>, CargarHistoriaLaboralRequest>(endpoint, request, conexion);
                    if (historiaSalarial != null && historiaSalarial.Any())
                        resultado.AddRange(historiaSalarial);
                }
            }
            if (resultado.Any())
                _procesoPrestacionPrc.InsertarHistoriaSalarial(resultado);
        }

        /// <summary>
        /// Same connection handling as the labour loader, one engine per active non-API entity, but
        /// without any absence calculation.
        /// </summary>
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarialXEntidadLocal(decimal codPrestacionEconomica, decimal codEmpleado)
        {
            List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
            List<Conexion_MH> conexiones = _procesoPrestacionPrc.CargarConexiones();
            string clave = "CLAVE_DESENCRIPTACION_PLACEHOLDER";
            List<HistoriaSalarial_MPE> resultado = new List<HistoriaSalarial_MPE>();
            foreach (var item in entidades.Where(x => x.USARAPI != "S"))
            {
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null)
                    continue;
                string usuario = conexion.USUARIOBD;
                string clavePlano = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                string cadena = conexion.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado certificado = new Certificado(usuario, clavePlano, cadena, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                Motor motorLocal = new Motor(certificado);
                motorLocal.Certificado.Usuario = Motor.Certificado.Usuario;
                //Carga la historia salarial local
                var lista = _procesoPrestacionPrc.CargarHistoriaSalarial(motorLocal, codPrestacionEconomica, codEmpleado, item.CODENTIDAD);
                if (lista != null && lista.Any())
                    resultado.AddRange(lista);
            }
            return resultado;
        }

        /// <summary>
        /// Maps each entity code found in the claim's labour rows to that entity's name, for use in
        /// pick lists.
        /// </summary>
        public Dictionary<string, string> CargarListaEntidad(decimal codPrestacionEconomica)
        {
            var listadoHistoriaLaboral = _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
            // Distinct is needed because ToDictionary throws on a repeated key, and several labour
            // rows usually share an entity.
            var codigos = listadoHistoriaLaboral.Select(x => x.CODENTIDAD).Distinct();
            var entidades = _procesoPrestacionPrc.SeleccionarEntidades();
            // Keys are the decimal codes as text, for example 5 becomes "5". Each code is expected
            // to be present in the entity catalogue.
            var resultado = codigos.ToDictionary(x => x.ToString(), x => entidades.FirstOrDefault(y => y.CODENTIDAD == x).ENTIDAD);
            return resultado;
        }

        #endregion Selección

        #region Inconsistencias

        public void EliminarInconsistencia(decimal codInconsistencia)
        {
            _prestacionEconomicaPrc.EliminarInconsistencia(codInconsistencia);
        }

        public void ActualizarInconsistenciaArchivo(decimal codInconsistencia, string ruta, string nombreActual, string nuevoNombre)
        {
            _prestacionEconomicaPrc.ActualizarInconsistenciaArchivo(codInconsistencia, ruta, nombreActual, nuevoNombre);
        }

        /// <summary>
        /// Builds a stored name for an uploaded inconsistency file from the current local time, the
        /// claim and inconsistency codes, and the original extension.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacionEconomica, decimal codInconsistencia)
        {
            // The extension is whatever follows the last dot. A name without a dot keeps its whole
            // name as the extension.
            string[] partes = nombreActual.Split('.');
            string extension = partes[partes.Length - 1];
            // For example "acta.final.pdf" with claim 15 and inconsistency 7 gives "INC-" plus a
            // fourteen-digit timestamp, then "-15-7.pdf".
            string resultado = string.Format("INC-{0:yyyyMMddHHmmss}-{1}-{2}.{3}", DateTime.Now, codPrestacionEconomica, codInconsistencia, extension);
            return resultado;
        }

        /// <summary>
        /// Creates an inconsistency with no file or path attached and returns the same model after
        /// the insert, so any fields the insert fills in are visible to the caller.
        /// </summary>
        public Inconsistencia_MPE GuardarInconsistencia(decimal codPrestacionEconomica, decimal codEntidad, string descripcion, string observaciones)
        {
            var modelo = new Inconsistencia_MPE()
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CODENTIDAD = codEntidad,
                DESCRIPCION = descripcion,
                OBSERVACIONES = observaciones,
            };
            _prestacionEconomicaPrc.InsertarInconsistencia(modelo);
            return modelo;
        }

        #endregion Inconsistencias

        #region HistoriaLaboral

        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboralModelo(decimal codPrestacionEconomica)
        {
            return _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
        }

        /// <summary>
        /// View version of the claim's labour rows, keeping only non-link novelties and
        /// retirements, ordered by start date.
        /// </summary>
        public List<HistoriaLaboral> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            var lista = _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
            return ObtenerObjetoHistoriaLaboral(lista);
        }

        /// <summary>
        /// Filters and converts stored labour rows to the view type. It returns an empty list when
        /// no row qualifies and loads the entity catalogue only when one does.
        /// </summary>
        private List<HistoriaLaboral> ObtenerObjetoHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista)
        {
            List<HistoriaLaboral> resultado = new List<HistoriaLaboral>();
            if (historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro))
            {
                List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
                // A row is shown when it is not a link novelty or it is a retirement. The entity's
                // short name comes from the catalogue, and the list is ordered by start date.
                resultado = historiaLaboralLista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro).Select(x => new HistoriaLaboral
                {
                    CodHistoriaLaboral = x.CODHISTORIALABORAL,
                    CodPrestacionEconomica = x.CODPRESTACIONECONOMICA,
                    CodEntidad = x.CODENTIDAD,
                    Novedad = x.NOVEDAD,
                    ActoAdministrativo = x.ACTOADMINISTRATIVO,
                    NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO,
                    FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO,
                    PosesionFecha = x.POSESIONFECHA,
                    FechaIni = x.FECHAINI,
                    FechaFin = x.FECHAFIN,
                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD).NOMBRECORTE
                }).OrderBy(x => x.FechaIni).ToList();
            }
            return resultado;
        }

        #endregion HistoriaLaboral

        #region Cesantias

        /// <summary>
        /// Loads only the balance part of the review screen: advances, severance payments, the FNA
        /// balance and, when enabled, the FNA interest details. It uses the same rules as
        /// CargarHistoriaLaboral.
        /// </summary>
        public HistoriaLaboralViewModel SeleccionarCesantias(decimal codPrestacionEconomica)
        {
            HistoriaLaboralViewModel resultado = new HistoriaLaboralViewModel();
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            resultado.Anticipos2 = _prestacionEconomicaPrc.CargarAnticipos2(prestacionEconomica.CODEMPLEADO, prestacionEconomica.CODPRESTACIONECONOMICA);
            resultado.PagosCesantias2 = _prestacionEconomicaPrc.CargarPagosCesantias2(prestacionEconomica.CODEMPLEADO);
            resultado.SaldoFNA = _prestacionEconomicaPrc.SaldoFNA(prestacionEconomica.CODPRESTACIONECONOMICA, null, false);
            // Same ACTISALDOFNAINT switch as in CargarHistoriaLaboral. The document number must
            // again parse as a decimal.
            resultado.ActivarFNASaldoInt = Motor.LeerConfiguracion2("ACTISALDOFNAINT", "N") == "S";
            if (resultado.ActivarFNASaldoInt)
            {
                InteresesCesantiasPrc _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
                Empleado empleado = SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                var valoresIntereses = _interesesCesantiasPrc.ObtenerInteresesFNA(empleado.CODTIPODOCUMENTO, decimal.Parse(empleado.NUMDOCUMENTO));
                resultado.AnticiposFNA = valoresIntereses.AnticiposFNA;
                resultado.ValoresReportadosFNA = valoresIntereses.ValoresReportadosFNA;
                resultado.SaldoTotalFNA = valoresIntereses.SaldoTotalFNA;
                var valoresFNA = valoresIntereses.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
                {
                    Periodo = v.Periodo,
                    ValorFNA = v.ValorFNA,
                    ValorInteres = v.ValorInteres,
                    AnticipoPeriodo = v.AnticipoPeriodo,
                    PrestacionAnticipo = v.PrestacionAnticipo
                }).ToList();
                resultado.ValoresFNA = valoresFNA;
            }
            return resultado;
        }

        #endregion Cesantias

        #region HistoriaSalarial

        /// <summary>
        /// Requires the GestionarPrestacion permission before reading and grouping the claim's
        /// stored salary rows.
        /// </summary>
        public List<HistoriaSalarial> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "GestionarPrestacion", "S");
            var lista = _procesoPrestacionPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
            return ObtenerObjetoHistoriaSalarial(lista);
        }

        /// <summary>
        /// Carga el objeto HistoriaSalarialListas con la lista de HistoriaSalarial y la lista de ConfiguracionGeneral.
        /// </summary>
        public HistoriaSalarialListas SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica)
        {
            // The permission check runs before the read, so a caller without it gets no data.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "GestionarPrestacion", "S");
            HistoriaSalarialListas resultado = _procesoPrestacionPrc.SeleccionarHistoriaSalarialListas(codPrestacionEconomica);
            return resultado;
        }

        /// <summary>
        /// Groups salary rows into one entry per entity, grade and date range, each with its list
        /// of concepts, ordered by start date. An empty input gives an empty list.
        /// </summary>
        private List<HistoriaSalarial> ObtenerObjetoHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista)
        {
            List<HistoriaSalarial> resultado = new List<HistoriaSalarial>();
            if (historiaSalarialLista.Count > 0)
            {
                List<Entidad_MH> entidades = _procesoPrestacionPrc.CargarEntidades();
                // The position text is built from the grade, so grade 14 becomes "Docente Grado
                // 14".
                resultado = historiaSalarialLista.GroupBy(x => new { x.CODENTIDAD, x.GRADO, x.FECHAINI, x.FECHAFIN }).Select(x => new HistoriaSalarial
                {
                    CodEntidad = x.Key.CODENTIDAD,
                    Cargo = "Docente Grado " + x.Key.GRADO,
                    FechaIni = x.Key.FECHAINI,
                    FechaFin = x.Key.FECHAFIN,
                    // The concepts are the group's own rows: same entity, grade, start and end dates.
                    Conceptos = x.Select(c => new HistoriaSalarialConcepto
                    {
                        CodConcepto = c.CODCONCEPTO,
                        Concepto = c.CONCEPTO,
                        Valor = c.VALOR,
                    }).ToList(),
                }).OrderBy(x => x.FechaIni).ToList();
                // Entity short names are filled in after grouping, and each entity code is
                // expected to exist in the catalogue.
                foreach (var item in resultado)
                {
                    item.Entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad).NOMBRECORTE;
                }
            }
            return resultado;
        }

        /// <summary>
        /// Carga la historia salarial en una lista agrupada por entidad, período, mes y código de concepto.
        /// </summary>
        public List<HistoriaSalarial2> ObtenerHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            // Only rows of type "L" are shown. When there are none, an empty list comes back
            // without reading configuration or entities.
            var historiaSalarialLista = _procesoPrestacionPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
            var resultado = new List<HistoriaSalarial2>();
            if (historiaSalarialLista.Any(x => x.TIPO == "L"))
            {
                // The number of years to look back is a claim setting that defaults to "10". It
                // must be an integer for Convert.ToInt32.
                string configEntrada = PrestacionEconomicaPrc.ConfiguracionPrestacion(Motor, ConfiguracionEntrada.HistoriaSalarialTiempoAtras, "10");
                int tiempoAtras = Convert.ToInt32(configEntrada);
                // The latest end date is taken over all salary rows, not only those of type "L".
                var fechaMaxima = historiaSalarialLista.Max(x => x.FECHAFIN);
                // The window starts on the first day of the same month, that many years earlier. A
                // latest date in June of year Y with 10 years gives the first of June of year
                // Y-10.
                DateTime fechaMinima = new DateTime(fechaMaxima.Year - tiempoAtras, fechaMaxima.Month, 1);
                var entidades = _procesoPrestacionPrc.CargarEntidades();
                // Year and month follow from FECHAFIN, so each group is in effect one entity, end
                // date and concept. Values are summed, and the concept name and type take their
                // largest value, with the name upper-cased.
                resultado = historiaSalarialLista.Where(x => x.TIPO == "L" && x.FECHAFIN >= fechaMinima).GroupBy(x => new { x.CODENTIDAD, x.FECHAFIN.Year, x.FECHAFIN.Month, x.FECHAFIN, x.CODCONCEPTO }).Select(x => new HistoriaSalarial2
                {
                    CodEntidad = x.Key.CODENTIDAD,
                    Periodo = x.Key.Year,
                    Mes = x.Key.Month,
                    Fecha = x.Key.FECHAFIN,
                    CodConcepto = x.Key.CODCONCEPTO,
                    Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                    Valor = x.Sum(y => y.VALOR),
                    TipoConcepto = x.Max(y => y.TIPOCONCEPTO)
                }).ToList();
                foreach (var item in resultado)
                {
                    item.Entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad).NOMBRECORTE;
                }
            }
            // LINQ OrderBy is stable and each call re-sorts the whole list, so the last key wins.
            // The final order is entity, then year, month, date and concept code.
            var listadoOrdenado = resultado.OrderBy(x => x.CodConcepto).OrderBy(x => x.Fecha).OrderBy(x => x.Mes).OrderBy(x => x.Periodo).OrderBy(x => x.CodEntidad).ToList();
            return listadoOrdenado;
        }

        #endregion HistoriaSalarial

        #region HistoriaLabConsolidada

        /// <summary>
        /// Builds text rows for the consolidated-history grid of a claim, marking local versus
        /// external entities and whether each record is referenced by the claim's current labour
        /// rows.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> ObtenerHistoriaLabConsolidadaView(decimal codPrestacionEconomica)
        {
            using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var listadoHistoriaLab = historiaLabConsolidadaPrc.SeleccionarListaXPrestacion(codPrestacionEconomica);
                List<HistoriaLaboral_MPE> listaHistoria = _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
                List<HistoriaLabConsolidadaViewModel> listadoViewModel = new List<HistoriaLabConsolidadaViewModel>();
                // As with the plain labour view, only non-link novelties and retirements are
                // listed. Otherwise the result is empty.
                if (listadoHistoriaLab != null && listadoHistoriaLab.Any(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro))
                {
                    var entidades = _procesoPrestacionPrc.CargarEntidades();
                    // The local entity is the one whose connection code equals the current
                    // certificate's entity. When none matches, 0 is used as the local code.
                    decimal codEntidadLocal = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad)?.CODENTIDAD ?? 0;
                    var estados = historiaLabConsolidadaPrc.SeleccionarEstadoLista();
                    listadoViewModel = listadoHistoriaLab.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro).OrderBy(x => x.FECHAINI).Select(x =>
                    {
                        HistoriaLabConsolidadaViewModel modelo = new HistoriaLabConsolidadaViewModel();
                        // The "#0" format writes codes without decimals, so 12.00 is shown as
                        // "12".
                        modelo.CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString("#0");
                        modelo.CodEntidad = x.CODENTIDAD.ToString("#0");
                        modelo.Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE;
                        // "L" marks rows from the current connection's entity and "E" marks rows
                        // from every other entity.
                        modelo.TipoEntidad = x.CODENTIDAD == codEntidadLocal ? "L" : "E";
                        modelo.CodNovedad = x.CODNOVEDAD.ToString("#0");
                        modelo.Novedad = x.NOVEDAD;
                        modelo.TipoAA = x.ACTOADMINISTRATIVO ?? "";
                        modelo.NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "";
                        // Optional dates become short date strings in the current culture, or an
                        // empty string when missing.
                        modelo.FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "";
                        modelo.FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "";
                        modelo.Desde = x.FECHAINI.ToShortDateString();
                        modelo.Hasta = x.FECHAFIN?.ToShortDateString() ?? "";
                        modelo.CodEstado = x.CODESTADOHISTORIALAB.ToString("#0");
                        modelo.Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB;
                        // "1" when some labour row of this claim points at this consolidated
                        // record, "0" otherwise.
                        modelo.Agregado = listaHistoria.Any(y => y.CODHISTORIALABCONSOLIDADA == x.CODHISTORIALABCONSOLIDADA) ? "1" : "0";
                        return modelo;
                    }).ToList();
                }
                return listadoViewModel;
            }
        }

        #endregion HistoriaLabConsolidada

        #region otros

        /// <summary>
        /// Forces a full reload of a claim. It refreshes the stored personal and labour-situation
        /// snapshot, then rebuilds labour and salary history, end date, consolidated history and
        /// external records in that order.
        /// </summary>
        public void RecargarHistoria(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            // A fresh information record is built and replaces the stored one, so fields not
            // copied below are not carried over from the previous record.
            PrestacionInformacion_MPE prestacionInformacion = new PrestacionInformacion_MPE();
            var empleadoInfo = SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
            var situacionLaboral = ObtenerSituacionLaboralEmpleado(prestacionEconomica.CODEMPLEADO);
            // Both lookups must succeed before anything is written. A missing employee or
            // situation stops the reload with an error.
            if (empleadoInfo == null)
                throw new ApplicationException("No se encontro información personal necesaria para iniciar un proceso de prestación");
            if (situacionLaboral == null)
                throw new ApplicationException("No se encontro información laboral necesaria para iniciar un proceso de prestación");
            prestacionInformacion.CODPRESTACIONECONOMICA = codPrestacionEconomica;
            prestacionInformacion.CODEMPLEADO = empleadoInfo.CODEMPLEADO;
            prestacionInformacion.NOMBRES = empleadoInfo.NOMBRES;
            prestacionInformacion.APELLIDOS = empleadoInfo.APELLIDOS;
            prestacionInformacion.TIPODOCUMENTO = empleadoInfo.TIPODOCUMENTO;
            prestacionInformacion.NUMDOCUMENTO = empleadoInfo.NUMDOCUMENTO;
            prestacionInformacion.EMAIL = empleadoInfo.EMAIL;
            prestacionInformacion.MOVIL = empleadoInfo.MOVIL;
            prestacionInformacion.CODTIPODOCUMENTO = empleadoInfo.CODTIPODOCUMENTO;
            prestacionInformacion.REGIMENCESANTIA = situacionLaboral.REGIMENCESANTIA;
            prestacionInformacion.REGIMENPENSION = situacionLaboral.REGIMENPENSION;
            prestacionInformacion.CARGOEMPRESA = situacionLaboral.CARGOEMPRESA;
            prestacionInformacion.CARGONIVEL = situacionLaboral.CARGONIVEL;
            prestacionInformacion.DEPENDENCIA = situacionLaboral.DEPENDENCIA;
            prestacionInformacion.CIUDAD = situacionLaboral.CIUDAD;
            prestacionInformacion.DEPARTAMENTO = situacionLaboral.DEPARTAMENTO;
            prestacionInformacion.CODREGIMENCESANTIA = situacionLaboral.CODREGIMENCESANTIA;
            prestacionInformacion.CODREGIMENPENSION = situacionLaboral.CODREGIMENPENSION;
            prestacionInformacion.CODCARGOEMPRESA = situacionLaboral.CODCARGOEMPRESA;
            prestacionInformacion.CODCARGONIVEL = situacionLaboral.CODCARGONIVEL;
            prestacionInformacion.CODDEPENDENCIA = situacionLaboral.CODDEPENDENCIA;
            prestacionInformacion.CODCIUDAD = situacionLaboral.CODCIUDAD;
            prestacionInformacion.CODREGIMENCESANTIASFG = situacionLaboral.CODREGIMENCESANTIASFG;
            prestacionInformacion.REGIMENCESANTIASFG = situacionLaboral.REGIMENCESANTIASFG;

            // The snapshot is written first so later steps that read the claim's information see
            // the new regime and situation.
            _prestacionEconomicaPrc.ActualizarPrestacionInformacion(prestacionInformacion);

            // Labour rows must be stored before CargarFechaFinPrestacion, which reads retirement
            // novelties from them.
            CargarHistoriaLaboralXEntidad(codPrestacionEconomica, prestacionEconomica.CODEMPLEADO);
            CargarHistoriaSalarialXEntidad(codPrestacionEconomica, prestacionEconomica.CODEMPLEADO);
            CargarFechaFinPrestacion(codPrestacionEconomica, Motor);
            // Unlike the reload in CargarHistoriaLaboral, consolidation here runs only when the
            // claim's ESHISLABCONSOLIDADA flag is "S".
            CargarHistoriaLabConsolidada(codPrestacionEconomica, prestacionEconomica.CODEMPLEADO, true, prestacionEconomica.ESHISLABCONSOLIDADA);
            CargarPrestacionExterna(empleadoInfo.CODEMPLEADO, empleadoInfo.CODTIPODOCUMENTO, empleadoInfo.NUMDOCUMENTO);
        }

        #endregion otros

        #region Prestación Externa

        /// <summary>
        /// Gathers seven lists of benefit-related records for one person. Claim, information,
        /// response and payment lists are keyed by employee code, and member, garnishment and
        /// periodic-novelty lists by document type and number. The flag is passed unchanged to each
        /// query.
        /// </summary>
        public PrestacionExterna_M ConsultarPrestacion(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            PrestacionExterna_M resultado = new PrestacionExterna_M();
            resultado.PrestacionEconomicaLista = _validacionInformacionBD.SeleccionarPrestacionEconomicaLista(codEmpleado, informacionExterna);
            resultado.PrestacionInformacionLista = _validacionInformacionBD.SeleccionarPrestacionInformacionLista(codEmpleado, informacionExterna);
            resultado.RespuestaPrestacionLista = _validacionInformacionBD.SeleccionarRespuestaPrestacionLista(codEmpleado, informacionExterna);
            resultado.PagoCesantiaLista = _validacionInformacionBD.SeleccionarPagoCesantiaLista(codEmpleado, informacionExterna);
            resultado.AfiliadoLista = _validacionInformacionBD.SeleccionarAfiliadoLista(codTipoDocumento, numeroDocumento, informacionExterna);
            resultado.EmbargoLista = _validacionInformacionBD.SeleccionarEmbargoLista(codTipoDocumento, numeroDocumento, informacionExterna);
            resultado.NovPeriodicaLista = _validacionInformacionBD.SeleccionarNovPeriodicaLista(codTipoDocumento, numeroDocumento, informacionExterna);
            return resultado;
        }

        /// <summary>
        /// Removes the local copy of a person's external records. The first four deletions use the
        /// employee code and the last three use the document, matching the keys used by
        /// ConsultarPrestacion.
        /// </summary>
        public void EliminarPrestacionExterna(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            _validacionInformacionBD.EliminarRespuestaPrestacionExterna(codEmpleado);
            _validacionInformacionBD.EliminarPrestacionInformacionExterna(codEmpleado);
            _validacionInformacionBD.EliminarPrestacionEconomicaExterna(codEmpleado);
            _validacionInformacionBD.EliminarPagoCesantiaExterno(codEmpleado);
            _validacionInformacionBD.EliminarNovPeriodicaExterna(codTipoDocumento, numeroDocumento);
            _validacionInformacionBD.EliminarEmbargoExterno(codTipoDocumento, numeroDocumento);
            _validacionInformacionBD.EliminarAfiliadoExterno(codTipoDocumento, numeroDocumento);
        }

        /// <summary>
        /// Inserts each list of an external record set, skipping any list that is null.
        /// </summary>
        public void InsertarPrestacionExterna(PrestacionExterna_M modelo)
        {
            if (modelo.PrestacionEconomicaLista != null)
                _validacionInformacionBD.InsertarPrestacionEconomicaExterna(modelo.PrestacionEconomicaLista);
            if (modelo.PrestacionInformacionLista != null)
                _validacionInformacionBD.InsertarPrestacionInformacionExterna(modelo.PrestacionInformacionLista);
            // Responses are inserted only with a claim list, because their employee code is taken
            // from its first claim. An empty claim list gives code 0.
            if (modelo.PrestacionEconomicaLista != null && modelo.RespuestaPrestacionLista != null)
            {
                var codEmpleado = modelo.PrestacionEconomicaLista?.FirstOrDefault()?.CODEMPLEADO ?? 0;
                _validacionInformacionBD.InsertarRespuestaPrestacionExterna(modelo.RespuestaPrestacionLista, codEmpleado);
            }
            if (modelo.PagoCesantiaLista != null)
                _validacionInformacionBD.InsertarPagoCesantiaExterna(modelo.PagoCesantiaLista);
            if (modelo.AfiliadoLista != null)
                _validacionInformacionBD.InsertarAfiliadoExterna(modelo.AfiliadoLista);
            if (modelo.EmbargoLista != null)
                _validacionInformacionBD.InsertarEmbargoExterna(modelo.EmbargoLista);
            if (modelo.NovPeriodicaLista != null)
                _validacionInformacionBD.InsertarNovPeriodicaExterna(modelo.NovPeriodicaLista);
        }

        #endregion Prestación Externa

        #region Sharepoint

        /// <summary>
        /// Creates the SharePoint context once per instance from the application settings for site
        /// URL, user and password, and sets the process-wide HTTPS options used to reach it.
        /// </summary>
        private void CargarContextoSP()
        {
            if (_sharepointContext == null)
            {
                string spurl = ConfigurationManager.AppSettings["SharepointUrlSitio"];
                string spusername = ConfigurationManager.AppSettings["SharepointUsuario"];
                string sppassword = ConfigurationManager.AppSettings["SharepointClave"];
                // With ModoConexionApi set to "2", a process-wide callback accepts a server
                // certificate only when no SSL policy error was reported. This applies to every
                // HTTPS call in the process, not only SharePoint.
                if (ConfigurationManager.AppSettings["ModoConexionApi"] == "2")
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                }
                // Unless the runtime is left to choose the protocol, TLS 1.2 is forced for every
                // later connection in the process.
                if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                _sharepointContext = new ClientContext(spurl);
                // SharePointOnlineCredentials takes the password as a SecureString, so the
                // configured text is copied into one character by character.
                SecureString psw = new SecureString();
                foreach (char value in sppassword.ToCharArray())
                {
                    psw.AppendChar(value);
                }
                _sharepointContext.Credentials = new SharePointOnlineCredentials(spusername, psw);
            }
        }

        /// <summary>
        /// Makes sure the path Prestaciones/&lt;claim code&gt;/&lt;folder name&gt; exists in the
        /// SharePoint list, creating missing levels. It returns the last folder with its files
        /// loaded.
        /// </summary>
        private Folder ValidarCarpetaSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta sharepointCarpeta)
        {
            CargarContextoSP();
            List list = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            Folder carpetaPrincipal = list.RootFolder;
            // Client-side objects have no data until Load is followed by ExecuteQuery, so every
            // folder is loaded before its subfolders are searched.
            _sharepointContext.Load(carpetaPrincipal, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            // The claim folder is named with the decimal code as text, for example claim 1500 uses
            // folder "1500".
            if (!carpetaPrincipal.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
            {
                carpetaPrincipal.Folders.Add(codPrestacionEconomica.ToString());
                _sharepointContext.ExecuteQuery();
                // After adding a folder the collection is loaded again so the lookup below can
                // find the new folder by name.
                _sharepointContext.Load(carpetaPrincipal, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }
            // The subfolder name is the enum member's name, so renaming an enum member changes the
            // folder that is read or written.
            Folder carpetaProceso = carpetaPrincipal.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
            _sharepointContext.Load(carpetaProceso, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            if (!carpetaProceso.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                carpetaProceso.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(carpetaProceso, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }
            Folder carpetaResultado = carpetaProceso.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            // Files are loaded only for the final folder, because the callers search that folder's
            // files by name.
            _sharepointContext.Load(carpetaResultado, k => k.Name, k => k.Files, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            return carpetaResultado;
        }

        /// <summary>
        /// Opens the file stored for an inconsistency. RUTA names the subfolder and NOMBREARCHIVO
        /// the file. It throws when the file is not there.
        /// </summary>
        public Stream CargarDocumentoSP(decimal codInconsistencia)
        {
            CargarContextoSP();
            var inconsistencia = CargarInconsistencia(codInconsistencia);
            // RUTA must hold an enum member name, matched case-insensitively. Any other value
            // makes Enum.Parse throw before SharePoint is queried.
            var sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), inconsistencia.RUTA, true);
            var carpetaDestino = ValidarCarpetaSP(inconsistencia.CODPRESTACIONECONOMICA, sharepointCarpeta);
            var archivo = carpetaDestino.Files.FirstOrDefault(x => x.Name == inconsistencia.NOMBREARCHIVO);
            if (archivo == null)
                throw new ApplicationException("No fue posible cargar el documento " + inconsistencia.NOMBREARCHIVO);
            string ruta = archivo.ServerRelativeUrl;
            // The file is downloaded directly by its server-relative URL, and the returned stream
            // is handed to the caller.
            FileInformation fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_sharepointContext, ruta);
            return fileInformation.Stream;
        }

        /// <summary>
        /// Uploads a stream into the claim's subfolder for the given folder type, creating the
        /// folders first when needed.
        /// </summary>
        public void InsertarDocumentoSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta tipoCarpeta, string archivoNombre, Stream stream)
        {
            CargarContextoSP();
            var carpeta = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);
            string ruta = Path.Combine(carpeta.ServerRelativeUrl, archivoNombre);
            // The last argument allows overwriting, so an upload with an existing name replaces
            // the earlier file.
            Microsoft.SharePoint.Client.File.SaveBinaryDirect(_sharepointContext, ruta, stream, true);
        }

        /// <summary>
        /// Deletes the file attached to an inconsistency. It does nothing when no path is recorded
        /// or the file is already gone, and the inconsistency record itself is kept.
        /// </summary>
        public void EliminarDocumentoSP(decimal codInconsistencia)
        {
            CargarContextoSP();
            var inconsistencia = CargarInconsistencia(codInconsistencia);
            // An inconsistency without a recorded path never had a file uploaded, so there is
            // nothing to delete.
            if (string.IsNullOrWhiteSpace(inconsistencia.RUTA))
                return;
            var sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), inconsistencia.RUTA, true);
            var carpetaDestino = ValidarCarpetaSP(inconsistencia.CODPRESTACIONECONOMICA, sharepointCarpeta);
            var archivo = carpetaDestino.Files.FirstOrDefault(x => x.Name == inconsistencia.NOMBREARCHIVO);
            if (archivo != null)
            {
                // DeleteObject only queues the removal, and ExecuteQuery sends it to the server.
                archivo.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
        }

        #endregion Sharepoint

        /// <summary>
        /// Passes straight through to the claim process object for the process record with this
        /// code.
        /// </summary>
        public ProcesoPrestacion_MPE ObtenerProcesoPrestacion(decimal CodprocesoPrestacion)
        {
            return _prestacionEconomicaPrc.ObtenerProcesoPrestacion(CodprocesoPrestacion);
        }
    }
}
