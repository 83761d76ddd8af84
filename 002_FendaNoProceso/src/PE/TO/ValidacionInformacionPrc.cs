/*
 * Builds the labor-history view for a prestación económica and keeps the stored history behind it
 * in step with the source entities. CargarHistoriaLaboral is the main path. While the prestación
 * has CARGARHISTORIA = "S", it deletes and reloads labor and salary history from each entity not
 * flagged USARAPI = "S" that has an active connection, derives and saves the end date, and syncs
 * the consolidated history. It then clears the flag and reads everything back into one view model.
 * Other members record the employee's approval or return of that history, summarize salary by
 * month and refresh an employee's external prestación data over HTTP.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using FendaNo.BD;
using FendaNo.BD.HG.TO;
using FendaNo.BD.PE;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.Email;
using FendaNo.Proceso.HG.TO;
using HistoriaLaboral_TO = FendaNo.Modelo.PE.TO.HistoriaLaboral_TO;
using PrestacionEconomicaPrcBD_TO = FendaNo.BD.PE.TO.PrestacionEconomicaBD_TO;
using Fecha = FendaNo.Comun.HG.TO.Fecha_TO;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Service layer over the BD classes and ProcesoPrestacionPrc. Most methods create a fresh
    /// PrestacionEconomicaPrc on the current Motor for each call, instead of holding one in a
    /// field.
    /// </summary>
    public class ValidacionInformacionPrc : BasePrc
    {
        /// <summary>
        /// Data access for employee, situation, retirement-date and external-prestación queries and
        /// deletes.
        /// </summary>
        private readonly ValidacionInformacionBD_TO _validacionInformacionBD;
        /// <summary>
        /// Shared helper for reading, deleting and inserting stored labor and salary history,
        /// entities, connections and mail templates.
        /// </summary>
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        /// <summary>
        /// Used here only to ask whether consolidated history applies and to list it per employee.
        /// </summary>
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;
        /// <summary>
        /// The two process helpers are built from the inherited Motor and the BD class from the
        /// motor argument. All three are then reused by every method of the instance.
        /// </summary>
        public ValidacionInformacionPrc(Motor motor) : base(motor)
        {
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor);
            _validacionInformacionBD = new ValidacionInformacionBD_TO(motor);
        }
        /// <summary>
        /// Thin pass-through to the BD layer. An empty cadenaConexion is forwarded unchanged.
        /// </summary>
        public Empleado_MPE SeleccionarEmpleado(decimal codEmpleado, string cadenaConexion = "")
        {
            var empleado = _validacionInformacionBD.SeleccionarEmpleado(codEmpleado, cadenaConexion);
            return empleado;
        }

        /// <summary>
        /// Thin pass-through to the BD layer for the employee's labor situation.
        /// </summary>
        public SituacionLaboral_MIPE ObtenerSituacionLaboralEmpleado(decimal codEmpleado, string cadenaConexion = "")
        {
            var empleado = _validacionInformacionBD.ObtenerSituacionLaboralEmpleado(codEmpleado, cadenaConexion);
            return empleado;
        }

        /// <summary>
        /// Reads the stored labor history of the prestación and converts it to display objects
        /// through ObtenerObjetoHistoriaLaboral, which keeps only some of the rows.
        /// </summary>
        public List<HistoriaLaboral_TO> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion = "")
        {
            var historiaLaboralLista = _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
            return ObtenerObjetoHistoriaLaboral(historiaLaboralLista);
        }

        /// <summary>
        /// Keeps only rows whose ESNOVEDADVINCULACION is "N" or that are retirement novelties,
        /// sorts them by FechaIni and fills Entidad with the entity's short name. When no row
        /// qualifies, the entity list is never loaded and an empty list is returned, never null.
        /// </summary>
        private List<HistoriaLaboral_TO> ObtenerObjetoHistoriaLaboral(List<Modelo.Particular.PE.HistoriaLaboral_MPE> historiaLaboralLista)
        {
            var historiaLaboralListaTO = new List<HistoriaLaboral_TO>();
            if (historiaLaboralLista.Any(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro))
            {
                var entidades = _procesoPrestacionPrc.CargarEntidades();

                historiaLaboralListaTO = historiaLaboralLista
                    .Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro)
                    .Select(x => new HistoriaLaboral_TO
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
                    }).OrderBy(x => x.FechaIni)
                    .ToList();
            }

            return historiaLaboralListaTO;
        }
        /// <summary>
        /// Returns null, not an empty list, when consolidated history does not apply, so callers
        /// must test for null.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLabConsolidada(decimal codEmpleado)
        {
            var aplicaHistoriaLabConsolidada = _historiaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
            if (aplicaHistoriaLabConsolidada)
            {
                return _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
            }

            return null;
        }
        /// <summary>
        /// The permission check for "GestionarPrestacion" runs before the salary lists are read.
        /// </summary>
        public HistoriaSalarialListas_TO SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            prestacionEconomicaPrc.ValidarPermiso(Motor, "GestionarPrestacion", "S");
            var historiaSalarialListas = _procesoPrestacionPrc.SeleccionarHistoriaSalarialListas(codPrestacionEconomica);
            return historiaSalarialListas;
        }
        /// <summary>
        /// Derives the final date of the process and writes it to the prestación before returning
        /// it. It reads retirement rows from the stored labor history, so that history must already
        /// be loaded. CargarHistoriaLaboral calls this only after CargarHistoriaLaboralXEntidad.
        /// </summary>
        public DateTime CargarFechaFinPrestacion(decimal codPrestacionEconomica, Motor motor, string cadenaConexion = "")
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            DateTime fechaFin;

            var modelo = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            // Prestación types 5 and 7 take their end date from the labor history. Every other
            // type takes it from the cesantías regime.
            if (modelo.CODTIPOPRESTACION == 5 || modelo.CODTIPOPRESTACION == 7)
            {
                var historiaLaboral = SeleccionarHistoriaLaboralModelo(modelo.CODPRESTACIONECONOMICA, cadenaConexion);
                if (historiaLaboral == null || !historiaLaboral.Any(x => x.EsNovedadRetiro && x.FECHAFIN != null))
                    throw new ApplicationException("No fue posible cargar la ultima novedad de retiro para definir la fecha final del proceso");

                // Takes the latest end date among retirement rows that have one. For example,
                // retirements ending 2019-01-31 and 2021-07-15 give 2021-07-15.
                fechaFin = historiaLaboral.Where(x => x.EsNovedadRetiro && x.FECHAFIN != null).Max(x => x.FECHAFIN.Value);
            }
            else
            {
                var modeloPrestacionInformacion = prestacionEconomicaPrc.SeleccionarPrestacionInformacion(modelo.CODPRESTACIONECONOMICA);
                // A missing regime throws. Any value other than 1, including 0, falls through to
                // the date chain below.
                if (!modeloPrestacionInformacion.CODREGIMENCESANTIASFG.HasValue)
                    throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");

                // Regime 1 closes at 31 December of the year before creation, so a prestación
                // created on 2023-05-10 gets 2022-12-31. Otherwise the first non-null of
                // FECHANURF, FECHASOLICITUD and FECHACREACION is used.
                if (modeloPrestacionInformacion.CODREGIMENCESANTIASFG.Value == 1)
                    fechaFin = new DateTime(modelo.FECHACREACION.Year - 1, 12, 31);
                else
                    fechaFin = modelo.FECHANURF ?? modelo.FECHASOLICITUD ?? modelo.FECHACREACION;
            }

            prestacionEconomicaPrc.ActualizarFechaFin(codPrestacionEconomica, fechaFin);
            return fechaFin;
        }

        /// <summary>
        /// Returns the raw stored rows without the filtering and mapping done by
        /// SeleccionarHistoriaLaboral.
        /// </summary>
        public List<Modelo.Particular.PE.HistoriaLaboral_MPE> SeleccionarHistoriaLaboralModelo(decimal codPrestacionEconomica, string cadenaConexion)
        {
            return _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Assembles the whole labor-history view for a process step, reloading the stored history
        /// first when the prestación asks for it.
        /// </summary>
        public HistoriaLaboralViewModel_TO CargarHistoriaLaboral(decimal codProcesoPrestacion, string cadenaConexion)
        {
            var historiaSalarial = new HistoriaLaboralViewModel_TO();
            historiaSalarial.CodProcesoPrestacion = codProcesoPrestacion;
            var modeloProceso = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, cadenaConexion);
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var modelo = prestacionEconomicaPrc.Seleccionar(modeloProceso.CODPRESTACIONECONOMICA);
            var modeloPrestacionInformacion = prestacionEconomicaPrc.ObtenerPrestacionInformacion(modelo.CODPRESTACIONECONOMICA);
            historiaSalarial.CodPrestacionEconomica = modelo.CODPRESTACIONECONOMICA;
            historiaSalarial.CodEmpleado = modelo.CODEMPLEADO;
            historiaSalarial.InformacionEscalafon = prestacionEconomicaPrc.CargarInformacionEscalafon(modelo.CODEMPLEADO, cadenaConexion);
            var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor);
            historiaSalarial.MostrarHistoriaLabConsolidada = historiaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
            // The order inside this block matters. Labor history must be reloaded before
            // CargarFechaFinPrestacion reads its retirement rows. The flag is then set to "N" so
            // later calls skip the reload, and the second flag records whether consolidated
            // history was synced.
            if (modelo.CARGARHISTORIA == "S")
            {
                CargarHistoriaLaboralXEntidad(modelo.CODPRESTACIONECONOMICA, modelo.CODEMPLEADO, cadenaConexion);
                CargarHistoriaSalarialXEntidad(modelo.CODPRESTACIONECONOMICA, modelo.CODEMPLEADO, cadenaConexion);
                modelo.FECHAFIN = CargarFechaFinPrestacion(modelo.CODPRESTACIONECONOMICA, Motor, cadenaConexion);
                // With validarHisLabConsolidada passed as false, the last argument is never
                // consulted and syncing depends only on whether consolidated history applies.
                var cargoHistoriaLabConsolidada = CargarHistoriaLabConsolidada(modelo.CODPRESTACIONECONOMICA, modelo.CODEMPLEADO, false, cadenaConexion);
                prestacionEconomicaPrc.ActualizarCargarHistoria(modelo.CODPRESTACIONECONOMICA, "N", cargoHistoriaLabConsolidada ? "S" : "N");
            }
            // When no reload happened and the prestación still has no end date, one is computed
            // and saved here.
            historiaSalarial.FechaFin = modelo.FECHAFIN ?? CargarFechaFinPrestacion(modelo.CODPRESTACIONECONOMICA, Motor, cadenaConexion);
            historiaSalarial.HistoriaLaboral = SeleccionarHistoriaLaboral(modelo.CODPRESTACIONECONOMICA, cadenaConexion);
            historiaSalarial.HistoriaLabConsolidada = SeleccionarHistoriaLabConsolidada(modelo.CODEMPLEADO);
            historiaSalarial.HistoriaSalarialListas = SeleccionarHistoriaSalarialListas(modelo.CODPRESTACIONECONOMICA);
            historiaSalarial.Anticipos2 = prestacionEconomicaPrc.CargarAnticipos2(modelo.CODEMPLEADO, modelo.CODPRESTACIONECONOMICA);
            historiaSalarial.PagosCesantias2 = prestacionEconomicaPrc.CargarPagosCesantias2(modelo.CODEMPLEADO);
            historiaSalarial.SaldoFNA = prestacionEconomicaPrc.SaldoFNA(modelo.CODPRESTACIONECONOMICA);
            historiaSalarial.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(modeloPrestacionInformacion);
            historiaSalarial.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(modeloPrestacionInformacion);
            return historiaSalarial;
        }

        /// <summary>
        /// Replaces the stored labor history: existing rows are deleted first, then rows from every
        /// entity are inserted. If no entity returns rows, the prestación is left with none.
        /// </summary>
        public void CargarHistoriaLaboralXEntidad(decimal codPrestacionEconomica, decimal codEmpleado, string cadenaConexion)
        {
            _procesoPrestacionPrc.EliminarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var modeloPrestacion = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            // The stored history was just deleted, so the end date cannot come from it. Without a
            // saved FECHAFIN, the temporal variant takes it from the employee's latest retirement
            // instead.
            var fechaFinPrestacion = modeloPrestacion.FECHAFIN ?? CargarFechaFinPrestacionTemporal(codPrestacionEconomica, cadenaConexion);
            var historiaLaborales = CargarHistoriaLaboralXEntidadLocal(codPrestacionEconomica, codEmpleado, fechaFinPrestacion, cadenaConexion);
            if (historiaLaborales.Count > 0)
                _procesoPrestacionPrc.InsertarHistoriaLaboral(historiaLaborales, cadenaConexion);
        }

        /// <summary>
        /// Works like CargarFechaFinPrestacion but does not depend on stored history. For types 5
        /// and 7 it asks the BD layer for the employee's latest retirement date. For other types it
        /// reads the regime from the teacher record.
        /// </summary>
        public DateTime CargarFechaFinPrestacionTemporal(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var prestacionEconomicaBD = new PrestacionEconomicaBD(Motor);
            DateTime? fechaFin;

            var modelo = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            if (modelo.CODTIPOPRESTACION == 5 || modelo.CODTIPOPRESTACION == 7)
            {
                fechaFin = _validacionInformacionBD.FechaRetiroMaxima(modelo.CODEMPLEADO, cadenaConexion);
                if (fechaFin == null)
                    throw new ApplicationException("No fue posible cargar el ultimo retiro para definir la fecha final del proceso");
            }
            else
            {
                var modeloDocente = _validacionInformacionBD.SeleccionarDocenteInfo(modelo.CODEMPLEADO, cadenaConexion);

                // A missing teacher record, a null regime and a regime of 0 all throw here, which
                // is stricter than the HasValue check in CargarFechaFinPrestacion.
                if ((modeloDocente?.CODREGIMENCESANTIASFG).GetValueOrDefault() == 0)
                    throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");

                // Same rule as CargarFechaFinPrestacion. Regime 1 gives 31 December of the year
                // before creation. Otherwise the chain FECHANURF, FECHASOLICITUD, FECHACREACION
                // applies.
                if (modeloDocente.CODREGIMENCESANTIASFG == 1)
                    fechaFin = new DateTime(modelo.FECHACREACION.Year - 1, 12, 31);
                else
                    fechaFin = modelo.FECHANURF ?? modelo.FECHASOLICITUD ?? modelo.FECHACREACION;
            }

            // Like CargarFechaFinPrestacion, this persists the date as well as returning it.
            prestacionEconomicaPrc.ActualizarFechaFin(codPrestacionEconomica, fechaFin.Value);
            return fechaFin.Value;
        }
        /// <summary>
        /// Replaces the stored salary history the same way the labor variant does: delete, gather
        /// from every entity, then insert only when something was found.
        /// </summary>
        public void CargarHistoriaSalarialXEntidad(decimal codPrestacionEconomica, decimal codEmpleado, string cadenaConexion)
        {
            _procesoPrestacionPrc.EliminarHistoriaSalarial(codPrestacionEconomica, cadenaConexion);

            var historiasalariales = CargarHistoriaSalarialXEntidadLocal(codPrestacionEconomica, codEmpleado, cadenaConexion);

            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            if (historiasalariales.Any())
                prestacionEconomicaPrc.InsertarHistoriaSalarial(historiasalariales, cadenaConexion);
        }
        /// <summary>
        /// Gathers salary history for the employee from each entity that does not use an API,
        /// building a separate database context per entity.
        /// </summary>
        public List<Modelo.Particular.PE.HistoriaSalarial_MPE> CargarHistoriaSalarialXEntidadLocal(decimal codPrestacionEconomica,
            decimal codEmpleado, string cadConexion)
        {
            var entidades = _procesoPrestacionPrc.CargarEntidades();
            var conexiones = _procesoPrestacionPrc.CargarConexiones();
            var clave = "<CLAVE_DESENCRIPTACION>";

            var historiaSalarialFinal = new List<Modelo.Particular.PE.HistoriaSalarial_MPE>();

            // Entities flagged USARAPI = "S" are excluded here. Their data comes through
            // CargarPrestacionExterna instead.
            var entidadesSinApi = entidades.Where(x => x.USARAPI != "S");
            foreach (var item in entidadesSinApi)
            {
                // An entity without an active connection is skipped silently, so its history is
                // missing from the result without any error.
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null) continue;

                var usuarioBd = conexion.USUARIOBD;
                var seguridadBD = new SeguridadBD_TO(Motor);
                // The stored database password is decrypted with the fixed key held in clave
                // before the connection certificate is built.
                var claveBd = seguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                var cadenaConexion = conexion.CADENACONEXION;
                var tipoBd = Convert.ToInt32(conexion.TIPOBD);
                var proveedorBd = Convert.ToInt32(conexion.PROVEEDORBD);

                // Provider and database type are stored as numbers and cast to their enums, so
                // Convert.ToInt32 throws if the stored values are not numeric.
                Certificado_TO certificado = new Certificado_TO(usuarioBd, claveBd, cadenaConexion,
                (EnumProveedorBD_TO)proveedorBd, (EnumTipoBD_TO)tipoBd, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);

                // The new context carries the current user, so queries against the entity run
                // under the same user identity.
                var motor = new Motor_TO(certificado);
                motor.Certificado.Usuario = Motor.Usuario;

                // Unlike the labor variant, this call receives the per-entity motor built above.
                var historiaSalariales = _procesoPrestacionPrc.CargarHistoriaSalarial(motor, codPrestacionEconomica, codEmpleado, item.CODENTIDAD, cadConexion);

                if (historiaSalariales != null && historiaSalariales.Any())
                {
                    historiaSalarialFinal.AddRange(historiaSalariales);
                }
            }


            return historiaSalarialFinal;
        }
        /// <summary>
        /// Syncs the consolidated history with the stored labor history of the prestación. Returns
        /// true when the sync ran and false when it was skipped. A sync runs only when consolidated
        /// history applies and either no validation is asked for or esHisLabConsolidada is "S".
        /// </summary>
        public bool CargarHistoriaLabConsolidada(decimal codPrestacionEconomica, decimal codEmpleado, bool validarHisLabConsolidada, string esHisLabConsolidada)
        {
            var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor);
            var aplicaHistoriaLabConsolidada = historiaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
            if (aplicaHistoriaLabConsolidada && (!validarHisLabConsolidada || esHisLabConsolidada == "S"))
            {
                var procesoPrestacion = new ProcesoPrestacionPrc(Motor);
                var historiaLaboral = procesoPrestacion.SeleccionarHistoriaLaboral(codPrestacionEconomica);
                // An empty labor history is an error here, so this must run after the history is
                // loaded.
                if (historiaLaboral == null || !historiaLaboral.Any())
                    throw new ApplicationException("No cargo ningún registro de historia laboral");

                var modelosHisLabConsolidada = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
                foreach (var item in historiaLaboral)
                {
                    // Rows are matched on entity, linkage number (null counts as 0), start date
                    // (null counts as DateTime.MinValue) and the linkage-novelty flag. A match
                    // already in state 2 or 3 leaves the row untouched.
                    var existeHistoriaLaboral = modelosHisLabConsolidada.Any(x =>
                        x.CODENTIDAD == item.CODENTIDAD &&
                        x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                        x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                        x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION &&
                        (x.CODESTADOHISTORIALAB == 2 || x.CODESTADOHISTORIALAB == 3)
                    );

                    if (existeHistoriaLaboral)
                        continue;

                    // A match in any other state is updated, using the first one when several
                    // exist. A row with no match at all is inserted as Pendiente.
                    var modelosPrevios = modelosHisLabConsolidada
                        .Where(x =>
                            x.CODENTIDAD == item.CODENTIDAD &&
                            x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                            x.FECHAINI == (item.FECHAINI ?? DateTime.MinValue) &&
                            x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION)
                        .ToList();

                    if (modelosPrevios != null && modelosPrevios.Any())
                    {
                        historiaLabConsolidadaPrc.Actualizar(item, modelosPrevios.FirstOrDefault().CODHISTORIALABCONSOLIDADA);
                    }
                    else
                    {
                        historiaLabConsolidadaPrc.Insertar(item, EnumEstadoHistoriaLab_TO.Pendiente);
                    }
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Refreshes the employee's external prestación data through the first entity flagged
        /// USARAPI = "S". It returns silently when no such entity or no connection for it exists.
        /// </summary>
        public void CargarPrestacionExterna(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var itemPrestacionExterna = prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
            if (itemPrestacionExterna == null) return;

            var conexion = prestacionEconomicaPrc.SeleccionarConexion(itemPrestacionExterna.CODCONEXION);
            if (conexion == null) return;

            // The endpoint comes from the UriCargarAnticiposPagosCesantias app setting, and the
            // request carries the employee code and identity document.
            var url = ConfigurationManager.AppSettings["UriCargarAnticiposPagosCesantias"];
            CargarAnticiposPagosCesantiasRequest_TO modelo = new CargarAnticiposPagosCesantiasRequest_TO
            {
                CodEmpleado = codEmpleado,
                CodTipoDocumento = codTipoDocumento,
                NumeroDocumento = numeroDocumento
            };
            var prestacionExterna = prestacionEconomicaPrc.ClienteHttpPrestaciones<PrestacionExterna_M_TO, CargarAnticiposPagosCesantiasRequest_TO>(url, modelo, conexion);

            // The HTTP call happens before anything is deleted, so if it throws, the stored
            // external records stay as they were. The response is handed to
            // InsertarPrestacionExterna only after the old records are gone.
            EliminarPrestacionExterna(codEmpleado, codTipoDocumento, numeroDocumento);
            InsertarPrestacionExterna(prestacionExterna);
        }

        /// <summary>
        /// Reads the employee's external records with informacionExterna set to true and deletes
        /// them list by list by their keys. Any list returned as null is skipped.
        /// </summary>
        public void EliminarPrestacionExterna(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            var modelo = ConsultarPrestacion(codEmpleado, codTipoDocumento, numeroDocumento, true);

            // Response and information rows, keyed by prestación code, are removed before the
            // prestación rows themselves.
            if (modelo.RespuestaPrestacionLista != null)
                _validacionInformacionBD.EliminarRespuestaPrestacionExterna(modelo.RespuestaPrestacionLista.Select(x => x.CODPRESTACIONECONOMICA).ToList());

            if (modelo.PrestacionInformacionLista != null)
                _validacionInformacionBD.EliminarPrestacionInformacionExterna(modelo.PrestacionInformacionLista.Select(x => x.CODPRESTACIONECONOMICA).ToList());

            if (modelo.PrestacionEconomicaLista != null)
                _validacionInformacionBD.EliminarPrestacionEconomicaExterna(modelo.PrestacionEconomicaLista.Select(x => x.CODPRESTACIONECONOMICA).ToList());

            if (modelo.PagoCesantiaLista != null)
                _validacionInformacionBD.EliminarPagoCesantiaExterno(modelo.PagoCesantiaLista.Select(x => x.CODPAGOCESANTIA).ToList());

            if (modelo.EmbargoLista != null)
                _validacionInformacionBD.EliminarEmbargoExterno(modelo.EmbargoLista.Select(x => x.CODEMBARGO).ToList());

            if (modelo.NovPeriodicaLista != null)
                _validacionInformacionBD.EliminarNovPeriodicaExterna(modelo.NovPeriodicaLista.Select(x => x.CODNOVPERIODICA).ToList());

            if (modelo.AfiliadoLista != null)
                _validacionInformacionBD.EliminarAfiliadoExterno(modelo.AfiliadoLista.Select(x => x.CODAFILIADO).ToList());
        }

        /// <summary>
        /// The first four lists are looked up by employee code and the last three by document type
        /// and number. The informacionExterna flag is passed unchanged to every query.
        /// </summary>
        public PrestacionExterna_M_TO ConsultarPrestacion(decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            var modelo = new PrestacionExterna_M_TO();
            modelo.PrestacionEconomicaLista = _validacionInformacionBD.SeleccionarPrestacionEconomicaLista(codEmpleado, informacionExterna);
            modelo.PrestacionInformacionLista = _validacionInformacionBD.SeleccionarPrestacionInformacionLista(codEmpleado, informacionExterna);
            modelo.RespuestaPrestacionLista = _validacionInformacionBD.SeleccionarRespuestaPrestacionLista(codEmpleado, informacionExterna);
            modelo.PagoCesantiaLista = _validacionInformacionBD.SeleccionarPagoCesantiaLista(codEmpleado, informacionExterna);
            modelo.AfiliadoLista = _validacionInformacionBD.SeleccionarAfiliadoLista(codTipoDocumento, numeroDocumento, informacionExterna);
            modelo.NovPeriodicaLista = _validacionInformacionBD.SeleccionarNovPeriodicaLista(codTipoDocumento, numeroDocumento, informacionExterna);
            modelo.EmbargoLista = _validacionInformacionBD.SeleccionarEmbargoLista(codTipoDocumento, numeroDocumento, informacionExterna);
            return modelo;
        }

        /// <summary>
        /// Records the employee's answer to the labor history: a true Respuesta moves the step to
        /// Aprobado and false to DevueltoPorEmpleado.
        /// </summary>
        public void GuardarRespuestaHistoriaLaboral(HistoriaLaboralViewModel_TO historiaLaboral, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var modelo = prestacionEconomicaPrc.Seleccionar(historiaLaboral.CodPrestacionEconomica);
            EnumEstadoPaso_TO estadoPaso = historiaLaboral.Respuesta ? EnumEstadoPaso_TO.Aprobado : EnumEstadoPaso_TO.DevueltoPorEmpleado;
            bool actualizarCertificado = false;
            // When the certificate user is still blank, it is looked up, stored as the two parts
            // joined by "|" and flagged so the step transaction also saves it.
            if (string.IsNullOrWhiteSpace(modelo.USUARIOCERTIFICADO))
            {
                var usuarioCertificado = prestacionEconomicaPrc.BuscarUsuarioCertificado(modelo.CODPRESTACIONECONOMICA, cadenaConexion);
                modelo.USUARIOCERTIFICADO = usuarioCertificado.Item1 + "|" + usuarioCertificado.Item2;
                actualizarCertificado = true;
            }
            prestacionEconomicaPrc.TransaccionSiguientePaso(modelo, historiaLaboral.CodProcesoPrestacion, estadoPaso, true, false, false, actualizarCertificado, false, false, cadenaConexion);

            // The step change is already done when the mail is sent. Any exception from sending is
            // discarded, so a mail failure never reverses or fails the answer.
            try
            {
                EnviarCorreoInicioSolicitud(historiaLaboral.Empleado.EMAIL);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a salary summary from rows of TIPO "L" only. When the stored history has none, an
        /// empty list is returned.
        /// </summary>
        public List<HistoriaSalarial2_TO> ObtenerHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            var modelo = _procesoPrestacionPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);

            var historiaSalarial = new List<HistoriaSalarial2_TO>();
            if (modelo.Any(x => x.TIPO == "L"))
            {
                var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
                // The configured value is subtracted from the year, so it counts years back from
                // the latest end date.
                var mesesFiltro = prestacionEconomicaPrc.ConfiguracionPrestacion(Motor, ConfiguracionEntrada_TO.HistoriaSalarialTiempoAtras, "10");
                var mesesFiltroParentInt = Convert.ToInt32(mesesFiltro);
                var fechaMaxima = modelo.Max(x => x.FECHAFIN);
                // The window starts on the first day of the same month that many years earlier. A
                // latest FECHAFIN of 2024-03-31 with 10 gives 2014-03-01.
                var fechaMinima = new DateTime(fechaMaxima.Year - mesesFiltroParentInt, fechaMaxima.Month, 1);

                var entidades = _procesoPrestacionPrc.CargarEntidades();
                // The key holds the full FECHAFIN alongside its year and month, so rows are summed
                // per entity, exact end date and concept. Each group takes the highest CONCEPTO
                // text, upper-cased, and the highest TIPOCONCEPTO.
                historiaSalarial = modelo.Where(x => x.TIPO == "L" && x.FECHAFIN >= fechaMinima)
                    .GroupBy(x => new
                    {
                        x.CODENTIDAD,
                        x.FECHAFIN.Year,
                        x.FECHAFIN.Month,
                        x.FECHAFIN,
                        x.CODCONCEPTO
                    }).Select(x => new HistoriaSalarial2_TO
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

                foreach (var item in historiaSalarial)
                {
                    item.Entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == item.CodEntidad).NOMBRECORTE;
                }
            }

            // LINQ OrderBy is stable and each call re-sorts the whole list, so the last key wins.
            // The result is ordered by entity, then period, month, date and concept.
            var historiaSalarialOrdenada = historiaSalarial
                .OrderBy(x => x.CodConcepto)
                .OrderBy(x => x.Fecha)
                .OrderBy(x => x.Mes)
                .OrderBy(x => x.Periodo)
                .OrderBy(x => x.CodEntidad)
                .ToList();
            return historiaSalarialOrdenada;
        }

        /// <summary>
        /// Sends the mail built from the PRECESSOLINIDOC template. When the built recipient is
        /// blank, nothing is sent and no error is raised.
        /// </summary>
        public void EnviarCorreoInicioSolicitud(string correoDestino)
        {
            var correoPlantilla = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PRECESSOLINIDOC");
            var modelo = ModeloEnvioCorreo_TO.Add(correoDestino, correoPlantilla.ASUNTO, correoPlantilla.PLANTILLACUERPO);
            if (!string.IsNullOrWhiteSpace(modelo.Para))
            {
                var mailService = new MailService(Motor);

                MailRequest mailRequest = new MailRequest
                {
                    ToEmail = modelo.Para,
                    Subject = modelo.Asunto,
                    Body = modelo.Mensaje
                };

                mailService.SendEmail(mailRequest);
            }
        }

        /// <summary>
        /// Fills an existing view model in place with the employee, labor situation, escalafón data
        /// and filtered labor history. It does not reload anything from the entities.
        /// </summary>
        public void CargarHistoriaLaboral(HistoriaLaboralViewModel_TO historiaLaboralViewModel, string cadenaConexion)
        {
            historiaLaboralViewModel.Empleado = SeleccionarEmpleado(historiaLaboralViewModel.CodEmpleado, cadenaConexion);
            historiaLaboralViewModel.SituacionLaboral = ObtenerSituacionLaboralEmpleado(historiaLaboralViewModel.CodEmpleado, cadenaConexion);
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            historiaLaboralViewModel.InformacionEscalafon = prestacionEconomicaPrc.CargarInformacionEscalafon(historiaLaboralViewModel.CodEmpleado, cadenaConexion);
            historiaLaboralViewModel.HistoriaLaboral = SeleccionarHistoriaLaboral(historiaLaboralViewModel.CodPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Gathers labor history for the employee from each entity that does not use an API and has
        /// an active connection. For linkage rows it also sums the days of absence up to fechaFin.
        /// </summary>
        public List<Modelo.Particular.PE.HistoriaLaboral_MPE> CargarHistoriaLaboralXEntidadLocal(decimal codPrestacionEconomica,
            decimal codEmpleado, DateTime fechaFin, string cadConexion)
        {
            var entidades = _procesoPrestacionPrc.CargarEntidades();
            var conexiones = _procesoPrestacionPrc.CargarConexiones();
            var clave = "<CLAVE_DESENCRIPTACION>";

            var historiaLaboralFinal = new List<Modelo.Particular.PE.HistoriaLaboral_MPE>();

            var entidadesSinApi = entidades.Where(x => x.USARAPI != "S");

            var prestacionEconomicaPrc = new PrestacionEconomicaPrcBD_TO(Motor);
            // Configuration 6013 gives the maximum-absence setting, and "0" is used when it is not
            // set.
            string diasAusenciasMaximo = prestacionEconomicaPrc.ObtenerConfiguracion(6013) ?? "0";

            foreach (var item in entidadesSinApi)
            {
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null) continue;
                var usuarioBd = conexion.USUARIOBD;
                var seguridadBD = new SeguridadBD_TO(Motor);
                var claveBd = seguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                var cadenaConexion = conexion.CADENACONEXION;
                var tipoBd = Convert.ToInt32(conexion.TIPOBD);
                var proveedorBd = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado_TO certificado = new Certificado_TO(usuarioBd, claveBd, cadenaConexion,
                (EnumProveedorBD_TO)proveedorBd, (EnumTipoBD_TO)tipoBd, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                var motor = new Motor_TO(certificado);
                motor.Certificado.Usuario = Motor.Usuario;

                var historiaLaborales = _procesoPrestacionPrc.CargarHistoriaLaboral(codPrestacionEconomica, codEmpleado,
                    item.CODENTIDAD, cadConexion);

                if (historiaLaborales != null && historiaLaborales.Any())
                {
                    // Only linkage rows ("S") that have both a linkage number and a start date get
                    // an absence total. All other rows keep whatever DIASAUSENCIAS the load
                    // returned.
                    foreach (var historiaLaboral in historiaLaborales.Where(x => x.ESNOVEDADVINCULACION == "S" && x.NUMVINCULACION.HasValue && x.FECHAINI.HasValue))
                    {
                        // The absence window for this row ends at the earlier of its linkage end
                        // date and fechaFin.
                        var fechaFinVinculacion = fechaFin;
                        if (historiaLaboral.FECHAFIN.HasValue && historiaLaboral.FECHAFIN.Value < fechaFin)
                            fechaFinVinculacion = historiaLaboral.FECHAFIN.Value;
                        // Absences are looked up for this linkage between its start date and the
                        // window end, together with the maximum-absence setting.
                        var ausencia = prestacionEconomicaPrc.CargarVinculacionDetAusencia(historiaLaboral.NUMVINCULACION.Value,
                            historiaLaboral.FECHAINI.Value, fechaFinVinculacion, diasAusenciasMaximo, cadConexion);

                        if (ausencia != null && ausencia.Any())
                        {
                            // An absence with no end date is counted up to the end of this row's window.
                            historiaLaboral.DIASAUSENCIAS = ausencia.Sum(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaFinVinculacion));
                        }
                    }

                    // Every row from the entity is kept, whether or not it received an absence
                    // total.
                    historiaLaboralFinal.AddRange(historiaLaborales);

                }
            }

            return historiaLaboralFinal;
        }

        public void InsertarPrestacionExterna(PrestacionExterna_M_TO modelo)
        {
        }


    }
}
