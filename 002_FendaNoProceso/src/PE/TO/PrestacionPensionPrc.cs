/*
 * Handles pension benefit requests. It validates an employee before a request is created, picks
 * the pension type from configured condition rows, counts contributed days from labor history and
 * fund periods, splits days shared between the two, and stores fund periods with the values
 * derived from them. Data access goes through PrestacionPensionBD_TO and other Prc and BD helpers
 * built on the same Motor. Thresholds, code lists and switches come from Motor aliases and
 * configuration keys, mostly under PREPENCONF. ObtenerUltimaEntidad finds the entity of an
 * employee's latest link and ObtenerCadenaConexion turns it into the connection string that later
 * queries need, so those two run first. Saving a fund period then recomputes the shared-day split
 * and the cuota parte flag, in that order.
 */
using MimeKit;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.HG.TO;
using FendaNo.Proceso.Particular;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.PP.TO;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.HG;
using System.IO;
using HistoriaLabConsolidada_MPP_TO = FendaNo.Modelo.PE.TO.HistoriaLabConsolidada_MPP_TO;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Process class over BasePrc. Every helper it creates receives the same Motor, which is also
    /// read directly for aliases, configuration keys, messages and settings.
    /// </summary>
    public class PrestacionPensionPrc : BasePrc
    {
        private readonly PrestacionPensionBD_TO _prestacionPensionBD;
        private readonly VinculacionPrc _vinculacionPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        private readonly EmpleadoPrc _empleadoPrc;
        private readonly CertificacionPrc _certificacionPrc;
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;
        private readonly PrestacionBD_TO _prestacionBD;
        /// <summary>
        /// Only _sw is written in this class, and only when CalcularTiemposDivididos is called with
        /// generarLog set to true.
        /// </summary>
        private MemoryStream _ms;
        private StreamWriter _sw;
        private readonly AuxiliosBD_TO _auxiliosBD;

        /// <summary>
        /// Each helper is built once per instance. Methods that need PrestacionPrc,
        /// SolicitudPrestacionPensionPrc or PrestacionDocumentoPrc create a fresh one per call
        /// instead.
        /// </summary>
        public PrestacionPensionPrc(Motor motor)
           : base(motor)
        {
            _prestacionPensionBD = new PrestacionPensionBD_TO(motor);
            _vinculacionPrc = new VinculacionPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _empleadoPrc = new EmpleadoPrc(motor);
            _certificacionPrc = new CertificacionPrc(motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(motor);
            _prestacionBD = new PrestacionBD_TO(motor);
            _auxiliosBD = new AuxiliosBD_TO(motor);
        }

        #region PensionesPorInvalidez

        /// <summary>
        /// Checks, in order, that the employee has links, work history, teacher data and a pension
        /// regime. Each failure throws an ApplicationException whose text
        /// PrestacionPrc.ObtenerMensaje looks up by code on the employee's entity connection. On
        /// success it writes the regime code and the age at the cut-off date back into
        /// crearPension, so the caller reads its results from that model.
        /// </summary>
        public void ValidarPrestacionPension(CrearPensionViewModel_TO crearPension)
        {
            // Nullable .Value throws InvalidOperationException when the request carries no
            // employee code.
            var codEmpleado = crearPension.CodEmpleado.Value;
            decimal codRegimenPension = 0;
            var listaEmpleados = new List<decimal> { codEmpleado };
            // ObtenerUltimaEntidad takes a list, so the single employee is wrapped in one. A
            // result of 0 means no entity was found, and ObtenerCadenaConexion then throws.
            var codEntidad = ObtenerUltimaEntidad(listaEmpleados);
            var cadena = ObtenerCadenaConexion(Motor, codEntidad);

            var prestacionPrc = new PrestacionPrc(Motor);
            // 1. Validar si el empleado tiene vinculaciones
            var listaVinculaciones = _auxiliosBD.SeleccionarVinculacionLista(codEmpleado, cadena);
            // A null list and an empty list both stop here, so the LastOrDefault below always has
            // a row to return.
            if (listaVinculaciones == null || !listaVinculaciones.Any())
                throw new ApplicationException(prestacionPrc.ObtenerMensaje("PENOVIN", cadena));

            // 2. Validar si el empleado cuenta con historia laboral
            var vinculacionActiva = listaVinculaciones.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
            // The link used from here on is the one with the latest FECHAINGRESOEMPRESA.
            var listaHistoriaLaboral = _auxiliosBD.SeleccionarVinculacionDetLista(vinculacionActiva.NUMVINCULACION, cadena);
            // History counts only when at least one detail row has a start date and a TIPOREG of
            // 1, 2 or 4. Rows of any other type alone still fail the check.
            if (listaHistoriaLaboral == null || !listaHistoriaLaboral.Any(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                throw new ApplicationException(prestacionPrc.ObtenerMensaje("PENOVINDET", cadena));

            // 3. Validar si el empleado es docente
            var empleadoInfo = _vinculacionPrc.SeleccionarInfoDocente(vinculacionActiva.NUMVINCULACION, cadena);
            // A null result from SeleccionarInfoDocente is reported with the PENOEMP message.
            if (empleadoInfo == null)
                throw new ApplicationException(prestacionPrc.ObtenerMensaje("PENOEMP", cadena));

            // 4. Validar si el empleado tiene régimen de pensiones
            if (empleadoInfo.REGIMENPENSIONES == null || empleadoInfo.REGIMENPENSIONES == 0)
                throw new ApplicationException(prestacionPrc.ObtenerMensaje("PENOREPE", cadena));

            // Cannot throw here, because null and 0 were rejected just above.
            codRegimenPension = empleadoInfo.REGIMENPENSIONES.Value;

            // Age is measured at today unless the retirement checks below supply an earlier date.
            var fechaCorte = DateTime.Today;
            var tuple = _procesoPrestacionPrc.TupleVinculacionCausaRetiro(codEmpleado, cadena);
            // The retirement date becomes the cut-off only when all three hold: a date is set,
            // RETIROCONFIRMADO is "S", and the standard cause code is 6. A null cause record makes
            // the ?. comparison false, so today is kept.
            if (tuple.Item1.RETIROFECHA.HasValue && tuple.Item1.RETIROCONFIRMADO == "S" && tuple.Item2?.CODCAUSARETIROESTANDAR == 6)
                fechaCorte = tuple.Item1.RETIROFECHA.Value;

            var empleadoPensionInvalidez = _empleadoPrc.SeleccionarModelo(codEmpleado, cadena);
            // Throws when FECHANACIMIENTO is null. Example: born 1960-08-20 with cut-off
            // 2024-05-10 gives 64, less 1 because the birthday has not come yet, so 63.
            crearPension.Edad = CalcularEdad(empleadoPensionInvalidez.FECHANACIMIENTO.Value, fechaCorte);
            crearPension.CodRegimenPension = codRegimenPension;
        }

        #endregion

        /// <summary>
        /// Resolves an entity code into its connection string through the entity's CODCONEXION. It
        /// fails with an ApplicationException at three points: code 0, entity not found, or empty
        /// connection string.
        /// </summary>
        public string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {
            var motorPrc = new OperacionesMultientidadPrc(motor);

            // 0 is the value ObtenerUltimaEntidad returns when no link was found anywhere.
            if (codEntidad == 0)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");

            // Only the first entity returned for the code is used.
            var itemEntidad = motorPrc.CargarEntidades(codEntidad: codEntidad).FirstOrDefault();

            if (itemEntidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");

            var cadena = Particular.Conexion.ObtenerCadenaConexionXConexion(motor, itemEntidad.CODCONEXION);

            if (string.IsNullOrEmpty(cadena))
                throw new ApplicationException("No fue posible cargar la conexión de la entidad " + itemEntidad.ENTIDAD);

            return cadena;
        }

        /// <summary>
        /// Asks every entity's prestaciones API for the latest links of the given employees and
        /// returns the CODENTIDAD of the chosen link, or 0 when no entity returns any. Each entity
        /// costs one HTTP request, so callers that run this repeatedly repeat those calls.
        /// </summary>
        public decimal ObtenerUltimaEntidad(List<decimal> listaCodEmpleados)
        {
            var response = new List<EmpleadoEntidadActiva>();

            var operacionesMultientidadPrc = new OperacionesMultientidadPrc(Motor);
            // Consultar la lista de entidades
            var entidades = operacionesMultientidadPrc.ObtenerEntidades();

            // Consultar la lista de conexiones
            var conexiones = operacionesMultientidadPrc.CargarConexiones();

            var entidadApi = entidades.FirstOrDefault(x => x.USARAPI == "S");

            foreach (var item in entidades)
            {
                // Entity code 99999 is skipped and never queried.
                if (item.CODENTIDAD == 99999)
                {
                    continue;
                }

                // Se busca la conexión de la entidad para atacar el API correspondiente y buscar la información
                var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                // Entities whose connection is missing or not marked ACTIVA "S" are skipped rather
                // than reported.
                if (conexion == null)
                {
                    continue;
                }

                // Se carga el api de prestaciones económicas
                var prestacionEconomicaPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
                // Se estructura el modelo de entrada para la petición al API, información personal obtenida por mapeo
                var request = new RequestListaVinculaciones
                {
                    CodEntidad = item.CODENTIDAD,
                    Entidad = item.ENTIDAD,
                    ListaCodEmpleado = listaCodEmpleados,
                };

                // Se atacar el api de prestaciones económicas
                response.AddRange(prestacionEconomicaPrc.ListaUltimaVinculacion(request));
            }

            // The same link can come back from more than one entity or call. Rows equal on link
            // number, entry date, start date, retirement date and entity collapse to the first
            // one.
            response = response.GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD }).Select(g => g.First()).ToList();

            // Obtener la última entidad
            var ultimaEntidad = response.GroupBy(x => x.CODEMPLEADO).Select(x => new EmpleadoVinculaciones
            {
                UltimaVinculacion = x
                 .OrderByDescending(y => y.RETIROFECHA == null)
                 .ThenByDescending(y => y.RETIROFECHA)
                 .FirstOrDefault()
            }).FirstOrDefault();

            // Rows are grouped per employee, and only the first group is used even when several
            // employees were passed. Within it, open links (RETIROFECHA null) sort first, then the
            // latest retirement. Example: links retired in 2015 and 2020 plus an open one give the
            // open one; without the open one, the 2020 link wins. A null CODENTIDAD on the winner
            // makes .Value throw.
            var ultimaVinculacion = ultimaEntidad == null ? 0 : ultimaEntidad.UltimaVinculacion.CODENTIDAD.Value;

            return ultimaVinculacion;

        }

        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _prestacionPensionBD.SeleccionarTipoPension(codTipoPension);
        }

        /// <summary>
        /// Returns whether the benefit's current state is listed for the action codEntrada in alias
        /// PENESTEFE. Example: a value of "2,3" with state 3 returns true. Entries are compared as
        /// exact strings, so a value written as "2, 3" never matches state 3.
        /// </summary>
        public bool ValidarEstadoEfecto(decimal codPrestacion, string codEntrada)
        {
            var prestacionPrc = new PrestacionPrc(Motor);

            var prestacionPension = SeleccionarPrestacionPension(codPrestacion);

            var valor = Motor.LeerAliasNumeroDet("PENESTEFE", codEntrada);

            // A missing alias is treated as a configuration error, not as "not allowed".
            if (valor == null)
                throw new ApplicationException("Debe parametrizar el alias PENESTEFE-" + codEntrada + " para identificar si puede ejecutar la acción con el estado actual de la prestación");

            var estadoEfectoLista = valor.Split(',');

            return estadoEfectoLista.Any(x => x == prestacionPension.CODESTADOPRESTACIONPENSION.ToString());
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            var prestacionPension = _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
            return prestacionPension;
        }

        /// <summary>
        /// Stores the withdrawal reason and its note for the benefit through the BD layer.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento, string obsDesistimiento)
        {

            _prestacionPensionBD.ActualizarDesistimiento(codPrestacionEconomica, codMotivoDesistimiento, obsDesistimiento);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionPensionBD.SeleccionarPrestacionInfo(codPrestacion);
        }

        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _prestacionPensionBD.SeleccionarTipoTramite(codTipoTramitePension);
        }

        /// <summary>
        /// Sums, over the normalized work history, the days from each start to its end (today when
        /// open) minus that period's absences, and returns the total. Only rows with
        /// ESNOVEDADVINCULACION "S" are used.
        /// </summary>
        public decimal CalcularDiasCotizados(decimal codEmpleado)
        {

            var cantidadDiasAusencias = 0;

            // FECHA Y HORA DE ÚLTIMA REVISIÓN DE RETROACTIVIDAD DEL CERTIFICADO PARA EL CÁLCULO DE SEMANAS COTIZADAS
            var certificacion = _certificacionPrc.SeleccionarXEmpleado(codEmpleado);
            // The creation date of the last certification goes to the normalizer as its cut point.
            // It is null when the employee has no certification.
            var fechaUltimaRevision = certificacion.LastOrDefault()?.FECHACREACION;

            // HISTORIA LABORAL PARA CALCULAR SEMANAS COTIZADAS
            var listaHistoriaCompleta = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado)
                                        .FindAll(x => x.ESNOVEDADVINCULACION == "S");

            var listaHistoria = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(listaHistoriaCompleta, fechaUltimaRevision);

            foreach (var item in listaHistoria)
            {
                // Each period adds DiferenciaDias(start, end) less DIASAUSENCIAS. A null absence
                // count counts as 0.
                cantidadDiasAusencias += item.FECHAINI.DiferenciaDias(item.FECHAFIN ?? DateTime.Today) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
            }

            return cantidadDiasAusencias;
        }

        /// <summary>
        /// Reads a PREPENCONF alias detail and falls back to valorDefecto when it is null or blank.
        /// Callers that pass "" as the default can therefore receive an empty string.
        /// </summary>
        public string ConfiguracionPrestacionPension(Motor motor, string configuracionPrestacion, string valorDefecto)
        {
            var valor = Motor.LeerAliasNumeroDet("PREPENCONF", configuracionPrestacion);

            if (valor == null || string.IsNullOrWhiteSpace(valor))
                return valorDefecto;

            return valor;
        }

        public List<FiltroPensionItem_TO> CargarFiltroValidacionDocumental(FiltroPensionViewModel_TO filtro)
        {

            bool soloTipoEmpleado;
            try
            {
                soloTipoEmpleado = false;
            }
            catch
            {
                soloTipoEmpleado = true;
            }

            // Both state lists default to "0" when not configured.
            var estadoConsulta = ConfiguracionPrestacionPension(Motor, "ESTVALDOCCON", "0");
            var estadoGestion = ConfiguracionPrestacionPension(Motor, "ESTVALDOCGES", "0");
            string filtroEstado = "";

            // Builds the IN clause handed to the BD layer. "G" uses the management states, "C" the
            // query states, and any other value both. Example: ESTVALDOCCON "2,3" with type "C"
            // gives "IN (2,3)".
            if (filtro.TipoConsulta == "G")
            {
                filtroEstado = "IN (" + estadoGestion + ")";
            }
            else if (filtro.TipoConsulta == "C")
            {
                filtroEstado = "IN (" + estadoConsulta + ")";
            }
            else
            {
                filtroEstado = "IN (" + estadoConsulta + "," + estadoGestion + ")";
            }

            return _prestacionPensionBD.CargarFiltroValidacionDocumental(filtro, soloTipoEmpleado, filtroEstado);

        }

        /// <summary>
        /// Instead of returning, it fills filtro.FiltroLista with the benefits of the entity whose
        /// state is in the list chosen by TipoConsulta.
        /// </summary>
        public void CargarFiltro(FiltroPensionViewModel_TO filtro, decimal codEntidad)
        {
            bool soloTipoEmpleado;
            try
            {
                soloTipoEmpleado = false;
            }
            catch
            {
                soloTipoEmpleado = true;
            }

            // ESTGES and ESTCON hold comma-separated state codes with default "0".
            // Convert.ToDecimal below throws on any non-numeric entry.
            var estadosGestionMotor = Motor.LeerAliasNumeroDet("PREPENCONF", "ESTGES", "0").Split(',');
            var estadosConsultaMotor = Motor.LeerAliasNumeroDet("PREPENCONF", "ESTCON", "0").Split(',');

            List<decimal> codEstadosPrestaciones = new List<decimal>();

            // "G" uses the management states, "C" the query states and "T" both. Any other type
            // leaves the list empty for the BD query.
            if (filtro.TipoConsulta == "G")
                codEstadosPrestaciones = estadosGestionMotor.Select(x => Convert.ToDecimal(x)).ToList();
            else if (filtro.TipoConsulta == "C")
                codEstadosPrestaciones = estadosConsultaMotor.Select(x => Convert.ToDecimal(x)).ToList();
            else if (filtro.TipoConsulta == "T")
            {
                codEstadosPrestaciones = estadosGestionMotor.Select(x => Convert.ToDecimal(x)).ToList();
                codEstadosPrestaciones.AddRange(estadosConsultaMotor.Select(x => Convert.ToDecimal(x)));
            }

            filtro.FiltroLista = _prestacionPensionBD.CargarFiltroGestionPension(filtro, soloTipoEmpleado, codEstadosPrestaciones, codEntidad);
        }

        #region Datos iniciales
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion, string cadenaConexion)
        {
            return _prestacionPensionBD.SeleccionarVinculacion(numVinculacion, cadenaConexion);
        }

        public SubTipoPension_MPE SeleccionarSubTipoPension(decimal codSubTipoPension)
        {
            return _prestacionPensionBD.SeleccionarSubTipoPension(codSubTipoPension);
        }
        #endregion

        /// <summary>
        /// Chooses the pension type for a request. It loads every condition row, drops rows that do
        /// not fit the request, recounts days when death types remain, then walks the rest by ORDEN
        /// and returns the first row that passes the stricter checks. It returns -1 when none
        /// passes.
        /// </summary>
        public decimal DefinirTipoPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, string cadenaConexion)
        {
            // 1. Cargar tipos de pensiones con las validaciones (vitalicia, invalidez, anticipada)
            var prestacionPrc = new PrestacionPrc(Motor);

            var pensionTipoCondicionLista = _prestacionPensionBD.SeleccionarPensionTipoCondicion();

            // An empty condition table stops the process with the PEDEFTIP1 message.
            if (pensionTipoCondicionLista == null || !pensionTipoCondicionLista.Any())
                throw new ApplicationException(prestacionPrc.ObtenerMensaje("PEDEFTIP1", cadenaConexion));

            // Identifica código de Colpensiones
            var codFondoColpensiones = ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");

            // CODFONCOLPENSIONES is mandatory here. Its comma-separated codes are converted
            // lazily, so a bad entry throws only when the list is first searched.
            if (string.IsNullOrWhiteSpace(codFondoColpensiones))
                throw new ApplicationException("Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");
            IEnumerable<decimal> codFondoColpensionesLista = codFondoColpensiones.Split(',').ToList().Select(x => Convert.ToDecimal(x));

            


            var prestacion = prestacionPrc.Seleccionar(solicitudPrestacionPension.CodPrestacion);

            var datosPrestacion = SeleccionarPrestacionInfo(solicitudPrestacionPension.CodPrestacion);
            var pensionPrestacion = SeleccionarPrestacionPension(solicitudPrestacionPension.CodPrestacion);
            var empleado = _prestacionPensionBD.SeleccionarEmpleado(prestacion.CODEMPLEADO, cadenaConexion);

            // The latest link is taken from the request's Empleado.CODEMPLEADO by entry date. A
            // null list or no links leaves vinculacion null.
            var vinculacionUltima = _auxiliosBD.SeleccionarVinculacionLista(solicitudPrestacionPension.Empleado.CODEMPLEADO, cadenaConexion)?.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
            var vinculacion = vinculacionUltima == null ? null : _prestacionPensionBD.SeleccionarVinculacion(vinculacionUltima.NUMVINCULACION, cadenaConexion);

            var afiliado = SeleccionarUltimaAfiliacionApi(datosPrestacion.CODTIPODOCUMENTO, datosPrestacion.NUMDOCUMENTO);
            // With no affiliation found the type code is 0, so only a returned type 4 lets
            // ESPENSIONADO "S" rows pass the filter.
            decimal codTipoAfiliado = afiliado?.CODTIPOAFILIADO ?? 0;



            var fondosPrivados = CargarHistoriaFondosPrivados(solicitudPrestacionPension.CodPrestacion);
            // True when any fund period of the benefit uses a Colpensiones code. A null fund list
            // gives false.
            var cotizoEnColpensiones = fondosPrivados != null ? fondosPrivados.Any(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado)) : false;

            // First count with every source included. Some branches below overwrite it with
            // narrower counts.
            var cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion);
            // POSMORTEN lists the types the code handles as death pensions, "5,6" by default.
            // Those types skip the day check in the first filter.
            var listPosmorten = ObtenerArrayDecimal("POSMORTEN", "5,6");

            var porcentajeDeficiencia = ConfiguracionPrestacionPension(Motor, "PORCDEFIC", "25");
            // The deficiency percentage is kept only when it reaches PORCDEFIC (default 25),
            // otherwise it becomes null. Example: 30 stays 30, 10 becomes null, and null is
            // compared as 0 and stays null unless the threshold is 0.
            solicitudPrestacionPension.PorcentajeDeficiencia = (solicitudPrestacionPension.PorcentajeDeficiencia ?? 0) >= Convert.ToDecimal(porcentajeDeficiencia) ? solicitudPrestacionPension.PorcentajeDeficiencia ?? 0 : null;

            // A null or blank condition column means no restriction. TIPOSOLICITANTE "DOC" needs
            // the employee to be the applicant, and "BEN" needs someone else. EDAD is a minimum
            // unless VALIDAEDADMINIMA is "S", which makes it a maximum. Example: EDAD 57 and age
            // 60 passes as a minimum and fails with "S". DIASCOTIZADOS follows the same pattern
            // with VALIDAMINIMOCOTIZADO. Percentage rows pass when either side is null.
            pensionTipoCondicionLista = pensionTipoCondicionLista
                                        .Where(x => (x.CODREGIMENPENSION == null ||
                                                x.CODREGIMENPENSION == datosPrestacion.CODREGIMENPENSION) &&
                                                (string.IsNullOrWhiteSpace(x.TIPOSOLICITANTE) ||
                                                (x.TIPOSOLICITANTE == "DOC" && prestacion.CODEMPLEADO == pensionPrestacion.CODSOLICITANTE) ||
                                                (x.TIPOSOLICITANTE == "BEN" && prestacion.CODEMPLEADO != pensionPrestacion.CODSOLICITANTE)) &&
                                                (string.IsNullOrWhiteSpace(x.CODGENERO) || x.CODGENERO == empleado.CODGENERO) &&
                                                (x.EDAD == null ||
                                                (solicitudPrestacionPension.Empleado.EDAD >= x.EDAD  && ((x.VALIDAEDADMINIMA == "N") || (string.IsNullOrEmpty(x.VALIDAEDADMINIMA)))) ||
                                                (x.VALIDAEDADMINIMA == "S" && solicitudPrestacionPension.Empleado.EDAD <= x.EDAD)) &&
                                                (x.DIASCOTIZADOS == null ||
                                                // PENSIONES POR MUERTE, SE EXCLUYEN DEL SIGUIENTE VALIDADOR, SE VALIDAN MÁS ADELANTE
                                                listPosmorten.Contains(x.CODTIPOPENSION) ||
                                                (cantidadTiempoCotizado >= x.DIASCOTIZADOS  && ((x.VALIDAMINIMOCOTIZADO == "N") || (string.IsNullOrEmpty(x.VALIDAMINIMOCOTIZADO)))) ||
                                                (x.VALIDAMINIMOCOTIZADO == "S" && cantidadTiempoCotizado <= x.DIASCOTIZADOS)) &&
                                                (string.IsNullOrWhiteSpace(x.COTIZOENCOLPENSIONES) ||
                                                x.COTIZOENCOLPENSIONES == "N" ||
                                                (x.COTIZOENCOLPENSIONES == "S" && cotizoEnColpensiones)) &&
                                                (string.IsNullOrWhiteSpace(x.TIENEHIJOCONDISCAPACIDAD) ||
                                                x.TIENEHIJOCONDISCAPACIDAD == "N" ||
                                                (x.TIENEHIJOCONDISCAPACIDAD == "S" && solicitudPrestacionPension.TieneHijoConDiscapacidad)) &&
                                                (x.PORCENTAJEINVALIDEZ == null || solicitudPrestacionPension.PorcentajeCapacidadLaboral == null || solicitudPrestacionPension.PorcentajeCapacidadLaboral >= x.PORCENTAJEINVALIDEZ) &&
                                                (x.PORCENTAJEDEFICIENCIA == null || solicitudPrestacionPension.PorcentajeDeficiencia == null || solicitudPrestacionPension.PorcentajeDeficiencia >= x.PORCENTAJEDEFICIENCIA) &&
                                                (x.CODMOTIVOINVALIDEZ == null || x.CODMOTIVOINVALIDEZ == solicitudPrestacionPension.CodMotivoInvalidez) &&
                                                (string.IsNullOrWhiteSpace(x.ESPENSIONADO) || x.ESPENSIONADO == "N" || codTipoAfiliado == 4)) // 4 activo - pensionado
                                        .ToList();

            // When any death type survives, days are recounted with fund rows and CETIL but
            // without the Colpensiones public rows. The new count replaces the earlier one for the
            // rest of the method.
            if (pensionTipoCondicionLista.Exists(e => listPosmorten.Contains(e.CODTIPOPENSION)))
            {
                // PENSIONES POR MUERTE, 
                // OPCION A, 20 AÑOS TIEMPO CONTINUO O DISCONTINUO INCLUIDO PROPORCIONAL
                // OPCION B, MUERTE POR ENFERMEDAD 20 AÑOS DE MANERA CONTINUA, INCLUIDO PROPORCIONAL
                cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, contarDelistaFondoPrivado: true, contarCetil: true, contarColpenPublico: false);

                // This second day filter applies to every remaining row, not only the death types.
                // A null DIASCOTIZADOS counts as 0, and VALIDAMINIMOCOTIZADO "S" turns the limit
                // into a maximum.
                pensionTipoCondicionLista = pensionTipoCondicionLista
                                            .Where(x => (cantidadTiempoCotizado >= (x.DIASCOTIZADOS ?? 0) && "S" != x.VALIDAMINIMOCOTIZADO) ||
                                            (cantidadTiempoCotizado <= (x.DIASCOTIZADOS ?? 0) && "S" == x.VALIDAMINIMOCOTIZADO)).ToList();
            }

            decimal? codTipoPension = null;
            // 2. Validar las condiciones de los tipos de pensiones (la de mayor peso se la queda)
            foreach (var item in pensionTipoCondicionLista.OrderBy(x => x.ORDEN))
            {
                // Validación por porcentaje de invalidez
                if ((item.PORCENTAJEINVALIDEZ != null && solicitudPrestacionPension.PorcentajeCapacidadLaboral == null) ||
                        (item.PORCENTAJEINVALIDEZ == null && solicitudPrestacionPension.PorcentajeCapacidadLaboral != null))
                {
                    // The first filter let a row pass when either percentage was null. Here the
                    // presence of the invalidity percentage must also match between row and
                    // request.
                    continue;
                }

                // Validación por porcentaje de deficiencia
                if ((item.PORCENTAJEDEFICIENCIA != null && solicitudPrestacionPension.PorcentajeDeficiencia == null) ||
                        (item.PORCENTAJEDEFICIENCIA == null && solicitudPrestacionPension.PorcentajeDeficiencia != null))
                {
                    continue;
                }

                // Validación por dependiente y presencia de hijos
                if ((!string.IsNullOrEmpty(item.TIENEHIJOCONDISCAPACIDAD) && !solicitudPrestacionPension.TieneHijoConDiscapacidad) ||
                        (string.IsNullOrEmpty(item.TIENEHIJOCONDISCAPACIDAD) && solicitudPrestacionPension.TieneHijoConDiscapacidad))
                {
                    // A row that names TIENEHIJOCONDISCAPACIDAD needs the request flag set, and a
                    // row without it needs the flag cleared.
                    continue;
                }

                //Validación de semanas cotizadas para vejez en los pensionados por invalidez
                if (item.CODTIPOPENSION == 1)
                {
                    // For type 1 the count uses fund rows but leaves out the Colpensiones public
                    // rows. A null DIASCOTIZADOS makes the comparison false, so the row is not
                    // skipped.
                    cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, contarDelistaFondoPrivado: true, contarColpenPublico: false);
                    if (cantidadTiempoCotizado < item.DIASCOTIZADOS)
                        continue;
                }

                // The days counted from a date COTIZACIONAÑOSATRAS years back must reach
                // DIASCOTIZADOS. The base date is the benefit's creation date unless the type's
                // category supplies a structuring or death date.
                if (item.COTIZACIONAÑOSATRAS != null && item.DIASCOTIZADOS != null) // validar periodo específico
                {
                    var fechaPeriodo = prestacion.FECHACREACION;
                    // The row's pension type is read once per row to learn its category.
                    var tipoPension = SeleccionarTipoPension(item.CODTIPOPENSION);

                    // 2 - Categoria Invalidez, usar la fecha de estructuración para calcular los días
                    if (2 == tipoPension.CODCATEGORIAPENSION && solicitudPrestacionPension.FechaEstructuracion != null)
                        fechaPeriodo = solicitudPrestacionPension.FechaEstructuracion.Value;
                    else if (3 == tipoPension.CODCATEGORIAPENSION && solicitudPrestacionPension.FechaDeceso != null)
                    {
                        //7 - Pensión por invalidez de origen común en conjunto con pensión por sobrevivencia, calcula con la fecha de estructuracion lo cual seria la fecha de la decisión de invalidez
                        if (7 == item.CODTIPOPENSION && solicitudPrestacionPension.FechaEstructuracion != null)
                            fechaPeriodo = solicitudPrestacionPension.FechaEstructuracion.Value;
                        else
                            fechaPeriodo = solicitudPrestacionPension.FechaDeceso.Value;

                    }

                    // Example: a base of 2023-03-31 minus 3 years is 2020-03-31, which moves to
                    // 2020-04-01. A base of 2024-02-29 minus 4 years is 2020-02-29, which moves to
                    // 2020-03-01. AddYears from a leap day into a common year lands on Feb 28 and
                    // is not moved.
                    fechaPeriodo = fechaPeriodo.AddYears(Convert.ToInt32(item.COTIZACIONAÑOSATRAS.Value) * -1);
                    if (fechaPeriodo.Day == 31 || (fechaPeriodo.Month == 2 && fechaPeriodo.Day == 29))
                        fechaPeriodo = fechaPeriodo.AddDays(1);

                    // Counted from fechaPeriodo with every source included, for the request's
                    // employee.
                    cantidadTiempoCotizado = ObtenerDiasTotal(solicitudPrestacionPension.Empleado.CODEMPLEADO,
                        solicitudPrestacionPension.CodPrestacion,
                        fechaDesde: fechaPeriodo,
                        contarDelistaFondoPrivado: true);
                    if (cantidadTiempoCotizado < (item.DIASCOTIZADOS ?? 0))
                        continue;

                }

                // Validación de pensión anticipada
                if (item.CODTIPOPENSION == 15)
                {
                    // Debe tener fecha de retiro
                    if (vinculacion.RETIROFECHA == null || vinculacion.RETIROCONFIRMADO != "S")

                        continue;

                    // Causal de retiro
                    var codCaureRetiroFORZOSO = Convert.ToDecimal(Motor.LeerConfiguracion2_TO("COD_CAURET_FOR", "0"));
                    // Type 15 also needs a confirmed retirement date, a retirement cause equal to
                    // COD_CAURET_FOR (default 0), and an age at the retirement date of at least
                    // EDAD, where a null EDAD counts as 0.
                    if (vinculacion.CODCAUSARETIRO == null || vinculacion.CODCAUSARETIRO != codCaureRetiroFORZOSO)

                        continue;

                    // Debe tener edad mínima al momento de retiro
                    if (Convert.ToDecimal(CalcularEdad((DateTime)solicitudPrestacionPension.Empleado.FECHANACIMIENTO, (DateTime)vinculacion.RETIROFECHA)) < (item.EDAD ?? 0))

                        continue;
                }

                // Rows are visited in ORDEN, so the lowest-ordered row that passes every check
                // wins and the loop stops.
                codTipoPension = item.CODTIPOPENSION;
                break;
            }

            // 4. Asignar la pensión de mayor peso

            return codTipoPension ?? -1;
        }

        /// <summary>
        /// Asks the pensioners scheme API (action 4) about the employee's document. It returns null
        /// when the person is not active there. Otherwise it returns the subtype linked to the
        /// request's pension type and the type the API reports.
        /// </summary>
        public decimal? DefinirSubTipoPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension)
        {
            try
            {
                var prestacionPrc = new PrestacionPrc(Motor);

                // 1. Consultar Api Valida si se encuentra activo en Esquema Pensionados

                var result = prestacionPrc.AccionEsquemaPensionadosApi(4, // Consulta
                    new AccionEsquemaPensionados_M_TO
                    {
                        CodTipoDocumento = solicitudPrestacionPension.Empleado.CODTIPODOCUMENTO,
                        NumeroDocumento = solicitudPrestacionPension.Empleado.NUMDOCUMENTO
                    });

                // 1.1. Si no está activo en Esquema, devuelve null
                if (result.CodPensionTipo == null)
                    return null;

                // 2. Si está activo ya sabemos el subtipo
                var subTipoXTipoPension = _prestacionPensionBD.ObtenerSubTipoXTipoPension(solicitudPrestacionPension.CodTipoPension, result.CodPensionTipo.Value); // Ya se sabe el ID

                return subTipoXTipoPension?.CODSUBTIPOPENSION;
            }
            catch
            {
                // Any exception, from the API or the lookup, also yields null, so callers cannot
                // tell a failure from "not in the scheme".
                return null;
            }
        }

        /// <summary>
        /// fechaDesde is passed to the BD layer, which decides how it limits the rows.
        /// </summary>
        public List<HistoriaFondoPrivado_M_TO> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _prestacionPensionBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// Fund codes listed in CODFONCOLPENSIONES, empty entries dropped. The configuration is
        /// read and split at once; each code is converted with Convert.ToDecimal only when the
        /// result is enumerated, so a non-numeric code throws at that point.
        /// </summary>
        public IEnumerable<decimal> CodigosFondoColpensiones()
        {
            // With the default empty value nothing remains after the split, so every Contains
            // against the result is false.
            return ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToDecimal(x));
        }

        /// <summary>
        /// Reads a PREPENCONF list and parses each entry with decimal.Parse. Example: "5,6" gives
        /// [5, 6]. Since blank values fall back to the default, the empty array only comes back
        /// when the default itself is empty.
        /// </summary>
        public decimal[] ObtenerArrayDecimal(string valor, string valorDefecto)
        {
            var item = ConfiguracionPrestacionPension(Motor, valor, valorDefecto);
            if (string.IsNullOrEmpty(item))
                return new decimal[] { };

            return item.Split(',').Select(decimal.Parse).ToArray();
        }

        /// <summary>
        /// Sorts fund periods by start and clips each end to fechaCorte. It then removes any part
        /// already covered by a kept period. Example: A Jan 1 to Jun 30 is kept; B Mar 1 to Sep 30
        /// becomes Jul 1 to Sep 30. A period lying inside A ends up with its start after its end
        /// and is dropped.
        /// </summary>
        public List<HistoriaFondoPrivado_M_TO> CargarHistoriaFondosNormalizadas(List<HistoriaFondoPrivado_M_TO> lista, DateTime fechaCorte)
        {
            List<HistoriaFondoPrivado_M_TO> listaNormalizada = new List<HistoriaFondoPrivado_M_TO>();

            var listaOrdenada = lista.OrderBy(x => x.FechaIni);

            foreach (var item in listaOrdenada)
            {
                var FECHAINI = item.FechaIni;
                // Only the end is clipped. A period that starts after fechaCorte is not removed
                // here.
                var FECHAFIN = item.FechaFin < fechaCorte ? item.FechaFin : fechaCorte;

                // The overlap test is inclusive, so periods that share a single day count as
                // crossing.
                List<HistoriaFondoPrivado_M_TO> listaCruce = listaNormalizada.Where(x => x.FechaIni <= FECHAFIN && x.FechaFin >= FECHAINI).ToList();

                if (listaCruce != null && listaCruce.Any())
                {

                    foreach (var cruce in listaCruce)
                    {
                        // The bounds carry over from one overlap to the next, so each later
                        // overlap trims what earlier ones left. The piece is kept once, after the
                        // last overlap; a piece whose start passes its end is dropped.
                        FECHAINI = FECHAINI < cruce.FechaIni ? FECHAINI : cruce.FechaFin.AddDays(1);
                        FECHAFIN = FECHAFIN > cruce.FechaFin ? FECHAFIN : cruce.FechaIni.AddDays(-1);
                    }

                    if (FECHAINI <= FECHAFIN)
                    {
                        var itemNormalizado = new HistoriaFondoPrivado_M_TO
                        {
                            CodPensionFondoPrivado = item.CodFondoPrivado,
                            CodPrestacion = item.CodPrestacion,
                            CodFondoPrivado = item.CodFondoPrivado,
                            FechaIni = FECHAINI,
                            FechaFin = FECHAFIN,
                            FondoPrivado = item.FondoPrivado,
                            Semanas = item.Semanas
                        };

                        // Trimmed pieces recompute Dias. A Colpensiones piece takes its full
                        // stored Semanas times 7, whatever was trimmed away, and must have
                        // Semanas.
                        IEnumerable<decimal> codFondoColpensionesLista = CodigosFondoColpensiones();

                        if (codFondoColpensionesLista.Contains(itemNormalizado.CodFondoPrivado))
                        {
                            if (!itemNormalizado.Semanas.HasValue)
                                throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");

                            // Example: 10 weeks gives 70 days.
                            itemNormalizado.Dias = DiferenciaSemanas(itemNormalizado.Semanas.Value);
                        
                        }
                        else
                        {
                            itemNormalizado.Dias = FECHAINI.DiferenciaDias(FECHAFIN);
                        }

                        listaNormalizada.Add(itemNormalizado);
                    }
                }
                else
                {
                    // A period with no overlap keeps its stored Dias as is, while its end is still
                    // clipped.
                    listaNormalizada.Add(new HistoriaFondoPrivado_M_TO
                    {
                        CodPensionFondoPrivado = item.CodFondoPrivado,
                        CodPrestacion = item.CodPrestacion,
                        CodFondoPrivado = item.CodFondoPrivado,
                        FechaIni = FECHAINI,
                        FechaFin = FECHAFIN,
                        FondoPrivado = item.FondoPrivado,
                        Dias = item.Dias,
                        Semanas = item.Semanas
                    });
                }
            }

            return listaNormalizada;
        }

        /// <summary>
        /// Converts weeks to days at 7 per week. Example: 52 weeks gives 364.
        /// </summary>
        private decimal DiferenciaSemanas(decimal semanas)
        {
            return semanas * 7;
        }
      
        /// <summary>
        /// Counts contributed days for a benefit. When PREPEN_CALDIANEW is "S" (the default) it
        /// hands off to ObtenerDiasTotalNew, and only other values run the code below. The flags
        /// are nullable and read with .Value, so passing null throws.
        /// </summary>
        public int ObtenerDiasTotal(decimal codEmpleado, decimal codPrestacion, DateTime? fechaDesde = null,
            bool? contarDelistaFondoPrivado = true, bool? contarColpenPublico = true, bool? contarCetil = true, DateTime? fechaCorte = null)
        {
            if (Motor.LeerConfiguracion2("PREPEN_CALDIANEW", "S") == "S")
                return ObtenerDiasTotalNew(codPrestacion, fechaDesde, contarDelistaFondoPrivado, contarColpenPublico, contarCetil, fechaCorte);


            var codFondoColpensiones = ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");
            PrestacionInfo_MPE prestacion = SeleccionarPrestacionInfo(codPrestacion);
            // An explicit fechaCorte overrides the benefit's stored FECHACORTE, and a null in both
            // makes later .Value calls throw.
            fechaCorte = fechaCorte ?? SeleccionarPrestacionPension(codPrestacion).FECHACORTE;
            var regimenpensionesAfecta = ObtenerArrayDecimal("LEY33DE1985", "202"); // Regímenes que solo cuentan a partir del 31 de mayo de 1994
            var fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

            // Both CODFONCOLPENSIONES and CODFONPRIVADO must be configured on this path, otherwise
            // it throws.
            if (string.IsNullOrWhiteSpace(codFondoColpensiones))
                throw new ApplicationException("Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");
            IEnumerable<decimal> codFondoColpensionesLista = codFondoColpensiones.Split(',').ToList().Select(x => Convert.ToDecimal(x));

            if (!fondosprivados.ToList().Any())
                throw new ApplicationException("Debe configurar los códigos de fondos que identifican a Fondos Privados. Alias: PREPENCONF, CodEntrada: CODFONPRIVADO");

            var cantidadDiasUsados = 0;
            var listaDiasAdicionales = new List<HistoriaFondoPrivado_M_TO>();

            if (contarDelistaFondoPrivado.Value)
            {
                var listaFondoPrivado = CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
                listaDiasAdicionales = CargarHistoriaFondosNormalizadas(listaFondoPrivado, fechaCorte.Value);

                // Only for regimes listed in LEY33DE1985 are fund rows filtered by the flags.
                // Other regimes keep every normalized fund row whatever contarColpenPublico and
                // contarCetil say.
                if (prestacion.CODREGIMENPENSION.HasValue && regimenpensionesAfecta.Contains(prestacion.CODREGIMENPENSION.Value))
                {
                    var listaNew = new List<HistoriaFondoPrivado_M_TO>();
                    if (contarColpenPublico.Value)
                        listaNew.AddRange(listaDiasAdicionales.FindAll(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado)));

                    // The CETIL part keeps rows whose fund is neither in CODFONPRIVADO nor equal
                    // to the whole CODFONCOLPENSIONES value read as one number.
                    if (contarCetil.Value)
                        listaNew.AddRange(listaDiasAdicionales.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado) && x.CodFondoPrivado != Convert.ToDecimal(codFondoColpensiones)));

                    listaDiasAdicionales = listaNew;
                }
            }

            // Only link novelty rows that are not retirement novelties are counted, starting at
            // fechaDesde as the history query applies it.
            var historiaLaboral = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado, fechaDesde).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

            // FONDOS PRIVADOS
            foreach (var privado in listaDiasAdicionales)
                historiaLaboral.Add(new Modelo.PE.HistoriaLabConsolidada_MPP
                {
                    FECHAINI = privado.FechaIni,
                    FECHAFIN = privado.FechaFin

                });

            // Fund periods enter the labor list with dates only, no absences, and go through the
            // same CargarHistoriaLabNormalizada call with the cut-off date.
            var listaHistoria = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(historiaLaboral, fechaCorte);

            foreach (var item in listaHistoria)
            {
                // Each period starts at the later of its start and fechaDesde and ends at its end
                // or the cut-off date, less absences. Example: fechaDesde 2020-01-01 and a period
                // from 2019-06-01 counts from 2020-01-01.
                cantidadDiasUsados += (fechaDesde == null ? item.FECHAINI : item.FECHAINI > fechaDesde ? item.FECHAINI : fechaDesde.Value).DiferenciaDias(item.FECHAFIN ?? fechaCorte.Value) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
            }

            return cantidadDiasUsados;
        }

        /// <summary>
        /// Counts days from fund periods. They are normalized among themselves, converted to
        /// labor-history rows and normalized again with the cut-off date. The total is summed over
        /// that consolidated fund list. contarCetil is accepted but not read on this path.
        /// </summary>
        public int ObtenerDiasTotalNew(decimal codPrestacion, DateTime? fechaDesde = null,
            bool? contarDelistaFondoPrivado = true, bool? contarColpenPublico = true, bool? contarCetil = true, DateTime? fechaCorte = null)
        {
            fechaCorte = fechaCorte ?? SeleccionarPrestacionPension(codPrestacion).FECHACORTE;
            var datosPrestacion = SeleccionarPrestacionInfo(codPrestacion);
            var datosPensionPrestacion = SeleccionarPrestacionPension(codPrestacion);
            var listaHistoriaLab = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(datosPrestacion.CODEMPLEADO, fechaDesde).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
            var listaPrivados = new List<HistoriaFondoPrivado_M_TO>();

            var codFondoColpensionesLista = CodigosFondoColpensiones();

            if (contarDelistaFondoPrivado.Value)
            {
                listaPrivados = CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);

                // Obtener los que aplican los días divididos entre los dos
                var regimenpensionesAfecta = ObtenerArrayDecimal("LEY33DE1985", "202"); // Regímenes que solo cuentan a partir del 31 de mayo de 1994
                // CODFONPRIVADO may be empty here without error, unlike the other path.
                var fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", ""); // fondos que no aplican el cruce con colpensiones

                // For the regimes in LEY33DE1985, funds that are neither in CODFONPRIVADO nor
                // Colpensiones are kept, and Colpensiones rows are added when contarColpenPublico
                // is set.
                if (datosPrestacion.CODREGIMENPENSION.HasValue && regimenpensionesAfecta.Contains(datosPrestacion.CODREGIMENPENSION.Value))
                {
                    var listaNuevo = new List<HistoriaFondoPrivado_M_TO>();
                    listaNuevo.AddRange(listaPrivados.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado) && !codFondoColpensionesLista.Contains(x.CodFondoPrivado)));

                    if (contarColpenPublico.Value)
                        listaNuevo.AddRange(listaPrivados.FindAll(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado)));

                    listaPrivados = listaNuevo;
                }
            }

            // Consolidad los tiempos de fondos para calcular tiempos repetidos entre fondos
            var listaNormalizadaPrivados = CargarHistoriaFondosNormalizadas(listaPrivados, fechaCorte.Value);
            var listaFondosNuevo = new List<Modelo.PE.HistoriaLabConsolidada_MPP>();
            listaFondosNuevo.AddRange(HistoriaFondoAHistoriaLab(listaNormalizadaPrivados));

            // The converted rows keep CodFondoPrivado and Semanas, which the loop below needs to
            // spot Colpensiones rows.
            var resultadoDiasConsolidadosFondos = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(listaFondosNuevo, fechaCorte.Value);

            int cantidadDias = 0;

            foreach (var item in resultadoDiasConsolidadosFondos.OrderBy(x => x.FECHAINI))
            {
                // The start is the later of the period start and fechaDesde when one is given.
                var FECHAINI = fechaDesde.HasValue ? item.FECHAINI > fechaDesde.Value ? item.FECHAINI : fechaDesde.Value : item.FECHAINI;
                DateTime FECHAFIN = item.FECHAFIN ?? fechaCorte.Value;

                int cantidadDiasItem = 0;

                // Colpensiones rows count by weeks, not dates. Example: 150 weeks give 1050 days,
                // and null weeks give 0.
                if (item.CodFondoPrivado != null && codFondoColpensionesLista.Contains(item.CodFondoPrivado.Value)) // Somos colpensiones
                {
                    cantidadDiasItem = Convert.ToInt32((item.Semanas ?? 0) * 7);
                }
                else
                {
                    cantidadDiasItem = FECHAINI.DiferenciaDias(FECHAFIN) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
                }

                // Periods starting after the cut-off add 0, and a negative count is floored to 0.
                // Example: a 30-day period with 40 absences adds 0.
                cantidadDias += fechaCorte.HasValue && FECHAINI > fechaCorte.Value ? 0 : cantidadDiasItem > 0 ? cantidadDiasItem : 0;
            }
            return cantidadDias;
        }

        /// <summary>
        /// Returns the CETIL work history of the employee, or an empty list when the response has
        /// none.
        /// </summary>
        public List<CetilHistoriaLaboral_MPP_TO> CargarHistoriaLaboralCetil(decimal codEmpleado)
        {
            var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor);
            var cetilHistorias = validacionInformacionCertificacionPrc.ConsultarHistoriaCetil(codEmpleado);

            if (cetilHistorias.HistorialLaboral != null)
                return cetilHistorias.HistorialLaboral;

            return new List<CetilHistoriaLaboral_MPP_TO>();
        }

        /// <summary>
        /// Maps fund periods to labor-history rows flagged EsFondoPrivado, keeping fund codes and
        /// weeks. A null list gives null.
        /// </summary>
        private List<Modelo.PE.HistoriaLabConsolidada_MPP> HistoriaFondoAHistoriaLab(List<HistoriaFondoPrivado_M_TO> listaFondoPrivado)
        {
            return listaFondoPrivado?.Select(x => new Modelo.PE.HistoriaLabConsolidada_MPP
            {
                FECHAINI = x.FechaIni,
                FECHAFIN = x.FechaFin,
                EsFondoPrivado = true,
                CodFondoPrivado = x.CodFondoPrivado,
                CodPensionFondoPrivado = x.CodPensionFondoPrivado,
                Semanas = x.Semanas
            }).ToList();

           

        }

        /// <summary>
        /// Sums DIASAUSENCIAS over the normalized history up to the cut-off. Unlike the day counts,
        /// retirement novelty rows are not excluded here.
        /// </summary>
        public decimal ObtenerDiasAusTotal(decimal codEmpleado, decimal codPrestacion, DateTime? fechaDesde = null, DateTime? fechaCorte = null)
        {
            decimal cantidadDiasUsados = default(decimal);
            fechaCorte = fechaCorte ?? SeleccionarPrestacionPension(codPrestacion).FECHACORTE;
            var listaHistoriaLab = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado, fechaDesde).FindAll(x => x.ESNOVEDADVINCULACION == "S");
            var listaHistoria = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(listaHistoriaLab, fechaCorte);

            foreach (var item in listaHistoria)
                cantidadDiasUsados += item.DIASAUSENCIAS ?? 0;

            return cantidadDiasUsados;
        }

        /// <summary>
        /// Sums DiferenciaDias over normalized CETIL periods, with open ends at fechaCorte. No
        /// absences are subtracted.
        /// </summary>
        public decimal ObtenerDiasCetil(decimal codEmpleado, DateTime fechaCorte)
        {
            decimal cantidadDiasUsados = default(decimal);

            var listaHistoriaCetil = CargarHistoriaLaboralCetil(codEmpleado);
            var listaCetil = CargarHistoriaCetilNormalizada(listaHistoriaCetil, fechaCorte);

            foreach (var item in listaCetil)
                cantidadDiasUsados += (item.FECHAINI).DiferenciaDias(item.FECHAFIN ?? fechaCorte);

            return cantidadDiasUsados;
        }

        /// <summary>
        /// States 1, 4 and 5 map to 2, and any other code is returned unchanged. Example: 3 stays
        /// 3, and 4 becomes 2.
        /// </summary>
        public decimal ObtenerEstadoPensionXEstado(decimal codEstadoPrestacion)
        {
            if (1 == codEstadoPrestacion)
                codEstadoPrestacion = 2;
            else if (4 == codEstadoPrestacion)
                codEstadoPrestacion = 2;
            else if (5 == codEstadoPrestacion)
                codEstadoPrestacion = 2;

            return codEstadoPrestacion;
        }

        /// <summary>
        /// Picks a user holding permission "U" on an object named from the pension type and
        /// procedure. Example: type 3 and procedure 1 give "GestionarPensionDocumentos-3-1". The
        /// candidate states come from PENREP_ESTVALDOC (default "2"), and no user found throws.
        /// </summary>
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPension, string cadenaConexion)
        {
            var prestacion = SeleccionarPrestacionPension(codPrestacion);
            string objeto = $"GestionarPensionDocumentos-{codTipoPension}-{prestacion.CODTIPOTRAMITEPENSION}";
            string permiso = "U";

            var codEstadoValidaDoc = Motor.LeerConfiguracion2("PENREP_ESTVALDOC", "2")
                .Split(',').ToList().Select(x => Convert.ToDecimal(x)).ToList();

            var usuario = _prestacionPensionBD.ObtenerUsuarioAsignar(objeto, permiso, codEstadoValidaDoc, 1, cadenaConexion);

            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al objeto " + objeto + ", permiso " + permiso);

            return usuario;

        }

        public List<PrestacionPension_MPE> SeleccionarPrestacionXEmpleado(decimal codEmpleado)
        {
            return _prestacionPensionBD.SeleccionarPrestacionXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns "S" when the benefit has any fund period whose code is neither a Colpensiones
        /// code nor in CODFONPRIVADO, else "N". Example: Colpensiones 10, private 20 and 21, and
        /// periods with codes 10 and 30 give "S" because of 30.
        /// </summary>
        public string EsCuotaParte(decimal codPrestacion)
        {

            var codFondoColpensionesLista = CodigosFondoColpensiones();
            var fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

            // aplica para Cuota_Parte de pensionados o de activos
            var historiaFondos = CargarHistoriaFondosPrivados(codPrestacion);
            historiaFondos = historiaFondos.FindAll(x => !codFondoColpensionesLista.Contains(x.CodFondoPrivado) && !fondosprivados.Contains(x.CodFondoPrivado));

            return historiaFondos.Any() ? "S" : "N";
        }

        /// <summary>
        /// Stores the total first, counted with every source up to fechaCorte, and then recomputes
        /// the shared days.
        /// </summary>
        public void GuardarDiasTotal(decimal codEmpleado, decimal codPrestacion, DateTime fechaCorte, decimal codTipoPension)
        {
            var cantidadDiasUsados = ObtenerDiasTotal(codEmpleado, codPrestacion, fechaCorte: fechaCorte);
            _prestacionPensionBD.GuardarDiasTotal(codPrestacion, cantidadDiasUsados);
            GuardarDiasDivididos(codPrestacion, fechaCorte, codTipoPension);
        }

        /// <summary>
        /// PREPEN_GUADIADIV set to "N" turns the split off, and any other value, default "S", runs
        /// it. For regimes in LEY33DE1985 the funds listed in CODFONPRIVADO are left out before
        /// splitting.
        /// </summary>
        public void GuardarDiasDivididos(decimal codPrestacion, DateTime fechaCorte, decimal codTipoPension)
        {
            if (Motor.LeerConfiguracion2("PREPEN_GUADIADIV", "S") == "N")
                return;

            // Definir lista de fondos a calcular excluyendo los que se cuentan completos
            var datosPrestacion = SeleccionarPrestacionInfo(codPrestacion);
            // The whole work history is loaded without a start date.
            var listaHistoriaLab = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(datosPrestacion.CODEMPLEADO).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
            var listaFondosHistoria = CargarHistoriaFondosPrivados(codPrestacion);
            var regimenpensionesAfecta = ObtenerArrayDecimal("LEY33DE1985", "202"); // Regímenes que solo cuentan a partir del 31 de mayo de 1994
            var fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");

            if (datosPrestacion.CODREGIMENPENSION.HasValue && regimenpensionesAfecta.Contains(datosPrestacion.CODREGIMENPENSION.Value))
                listaFondosHistoria = listaFondosHistoria.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

            // Calcular tiempos divididos
            CalcularTiemposDivididos(listaHistoriaLab, HistoriaFondoAHistoriaLab(listaFondosHistoria), fechaCorte);

        }

        /// <summary>
        /// For each fund period, sorted by start, it finds every overlapping SED period. Half of
        /// each shared stretch is added to a running total per fund row, and that total is stored
        /// on the fund row when actualizarTiempos is true.
        /// </summary>
        public void CalcularTiemposDivididos(IEnumerable<FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP> historiaSED, IEnumerable<Modelo.PE.HistoriaLabConsolidada_MPP> historiaOtros, DateTime fechaCorte, bool actualizarTiempos = true, bool generarLog = false)
        {
            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- Fracciones Compartidas entre SED y Otros - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }

            // Open ends are set to fechaCorte on the caller's objects themselves, so the change is
            // visible after the call.
            foreach (var item in historiaSED.Where(x => !x.FECHAFIN.HasValue))
                item.FECHAFIN = fechaCorte;

            foreach (var item in historiaOtros.Where(x => !x.FECHAFIN.HasValue))
                item.FECHAFIN = fechaCorte;

            var colpensionesPublico = CodigosFondoColpensiones();

            foreach (var itemOtros in historiaOtros.OrderBy(x => x.FECHAINI))
            {
                bool isColpensionesPublico;

                // Inclusive overlap test, evaluated lazily when the inner loop runs.
                var lista = historiaSED.Where(x => x.FECHAINI <= itemOtros.FECHAFIN &&
                                x.FECHAFIN >= itemOtros.FECHAINI);
                int diasDivididosAcumulados = 0;

                foreach (var itemSED in lista.OrderBy(x => x.FECHAINI))
                {
                    // A fund row without CodPensionFondoPrivado throws, but only once it has an
                    // overlap.
                    if (!itemOtros.CodPensionFondoPrivado.HasValue)
                        throw new ApplicationException("No fue posible actualizar los días compartidos");

                    // Extremos del periodo en que se cruzan
                    // FECHA INI
                    var itemFechaIni = itemOtros.FECHAINI > itemSED.FECHAINI ? itemOtros.FECHAINI : itemSED.FECHAINI;

                    // FECHA FIN
                    var itemFechaFin = itemOtros.FECHAFIN < itemSED.FECHAFIN ? itemOtros.FECHAFIN : itemSED.FECHAFIN;
                    // An overlap is clipped to the cut-off date as well.
                    itemFechaFin = itemFechaFin < fechaCorte ? itemFechaFin : fechaCorte;
                    // An overlap that lies wholly after the cut-off date shares no days.
                    if (itemFechaIni > itemFechaFin)
                        continue;

                    // True when the fund period reaches past the SED period on either side. In
                    // that case dates are used even for a Colpensiones code.
                    isColpensionesPublico = itemOtros.FECHAINI < itemSED.FECHAINI || itemOtros.FECHAFIN > itemSED.FECHAFIN;
                    // Días fecha inicial - fecha final
                    int dias;

                    // Verificar si el código asignado a la cuenta privada corresponde a Colpensiones público
                    if (!isColpensionesPublico && itemOtros.CodFondoPrivado.HasValue && colpensionesPublico.Contains(itemOtros.CodFondoPrivado.Value))
                    {
                        // A Colpensiones period lying wholly inside the SED period takes the DIAS
                        // stored on its fund row, and a missing row throws.
                        var pensionFondo = _prestacionPensionBD.SeleccionarPensionFondoPrivado(itemOtros.CodPensionFondoPrivado.Value) ?? throw new ApplicationException("No fue posible actualizar los días compartidos. Fondo desconocido");
                        dias =(int) Convert.ToInt32(pensionFondo.DIAS);
                    }
                    else
                    {
                        // Example: an overlap starting 2020-01-31 counts from 2020-01-30.
                        if (itemFechaIni.Day == 31)
                            itemFechaIni = itemFechaIni.AddDays(-1); // Se usa el dia del cruce sin el cruce pues el dia de cruce se cuenta una vez para cada pensión

                        dias = ((DateTime)itemFechaIni).DiferenciaDias((DateTime)itemFechaFin);
                    }

                    // Integer division truncates. Example: 61 shared days give 30.
                    var diasDivididos = Convert.ToInt32(dias / 2);
                    diasDivididosAcumulados += diasDivididos;

                    // The running total is written after every overlap, so the last write holds
                    // the full sum for the fund row. A fund row with no overlap is not written,
                    // and its earlier stored value stays.
                    if (actualizarTiempos)
                        _prestacionPensionBD.ActualizarPensionFondoDiasDivididos(itemOtros.CodPensionFondoPrivado.Value, diasDivididosAcumulados);

                    if (generarLog)
                        _sw.WriteLine($"DETALLE - FECHAINI: {itemFechaIni:yyyy-MM-dd}, FECHAFIN: {itemFechaFin: yyyy-MM-dd}, DIAS: {dias}, DIAS DIVIDIDOS: {diasDivididos}");
                }

            }
        }

        public PrestacionInfo_MPE_TO SeleccionarPrestacionInfoXEmpleado(decimal codEmpleado)
        {
            return _prestacionPensionBD.SeleccionarPrestacionInfoXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Throws when obligatory benefit documents are missing, and only then checks beneficiary
        /// documents.
        /// </summary>
        public void ValidarSolicitud(decimal codPrestacion, decimal codTipoPension)
        {
            bool ok;

            var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
            ok = prestacionDocumentoPrc.ValidarDocumentosPrestacionPension(codPrestacion, codTipoPension);

            if (!ok)
                throw new ApplicationException("Debe incluir los documentos obligatorios.");

            ValidarDocumentosPensionBeneficiario(codPrestacion, codTipoPension);

        }

        /// <summary>
        /// For beneficiaries whose relationship is in HIJOS (default "3,4"), each document still
        /// missing (Existe 0) is checked against an age range. The range is read from
        /// PENBENDOCOBLINV for beneficiaries with a disability and from PENBENDOCOBL otherwise,
        /// keyed by document type. An age inside the range throws with a message naming the
        /// document.
        /// </summary>
        public void ValidarDocumentosPensionBeneficiario(decimal codPrestacion, decimal? codTipoPension = null)
        {
            var solicitudPrestacionBeneficiarioPrc = new SolicitudPrestacionPensionPrc(Motor);
            var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);


            var listaBeneficiarios = solicitudPrestacionBeneficiarioPrc.SeleccionarListaBeneficiario(codPrestacion, false);
            if (listaBeneficiarios.Any())
            {

                var listaDocumentos = prestacionDocumentoPrc.CargarDocumentosPension(codPrestacion, codTipoPension);

                var hijos = ObtenerArrayDecimal("HIJOS", "3,4");
                foreach (var item in listaBeneficiarios.FindAll(x => hijos.Contains(x.CODPARENTESCO)))
                {
                    var rangoEdad = string.Empty;
                    foreach (var itemValidar in listaDocumentos.FindAll(x => x.Existe == 0))
                    {
                        if (item.TIENEDISCAPACIDAD == "S")
                        {
                            rangoEdad = Motor.LeerAliasNumero_TO("PENBENDOCOBLINV", itemValidar.CodTipoDocumento.ToString());
                            if (!string.IsNullOrEmpty(rangoEdad))
                            {
                                // EDAD must have a value, or .Value throws.
                                ValidarRangoEdad(rangoEdad, item.EDAD.Value, "Al relacionar un beneficiario con discapacidad es obligatorio aportar " + itemValidar.TipoDocumento + " ");
                            }
                        }
                        else
                        {
                            rangoEdad = Motor.LeerAliasNumero_TO("PENBENDOCOBL", itemValidar.CodTipoDocumento.ToString());
                            if (!string.IsNullOrEmpty(rangoEdad))
                            {
                                ValidarRangoEdad(rangoEdad, item.EDAD.Value, "Al relacionar un beneficiario mayor de edad es obligatorio aportar " + itemValidar.TipoDocumento + " ");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The range is "min-max", and both limits are inclusive after truncating the age and
        /// limits to int. Example: "18-25" with age 25.9 truncates to 25 and throws. A value
        /// without "-" makes index [1] throw IndexOutOfRangeException.
        /// </summary>
        private void ValidarRangoEdad(string rangoedad, decimal edad, string mensaje)
        {

            if (!string.IsNullOrEmpty(rangoedad))
            {

                var rangoInicial = System.Convert.ToDecimal(rangoedad.Split('-')[0]);
                var rangoFinal = System.Convert.ToDecimal(rangoedad.Split('-')[1]);

                if ((int)edad >= (int)rangoInicial && (int)edad <= (int)rangoFinal)
                    throw new ApplicationException(mensaje);
            }

        }

        /// <summary>
        /// Completed years between the two dates. Example: born 2000-06-15, on 2024-06-14 it gives
        /// 23. Someone born on Feb 29 turns a year older on Mar 1 in common years.
        /// </summary>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            int edad = hoy.Year - fechaNacimiento.Year;

            // Ajustar la edad si el cumpleaños aún no ha llegado este año
            if (hoy.Month < fechaNacimiento.Month || (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;

            return edad;
        }

        #region HistoriaFondoPrivado

        /// <summary>
        /// Validates and stores one fund period, then recomputes shared days and the cuota parte
        /// flag from the stored rows, so the insert must come first. recalcularFechaStatus also
        /// recalculates the status dates.
        /// </summary>
        public void GuardarHistoriaFondoPrivado(HistoriaFondoPrivado_M_TO modeloEntrada, DateTime fechaCorte, decimal codTipoPension, bool recalcularFechaStatus = false)
        {
            // Equal start and end dates are accepted.
            if (modeloEntrada.FechaIni > modeloEntrada.FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final");

            var pensionFondoPrivado = new PensionFondoPrivado_MPE_TO
            {
                CODPRESTACION = modeloEntrada.CodPrestacion,
                CODFONDOPRIVADO = modeloEntrada.CodFondoPrivado,
                FECHAINI = modeloEntrada.FechaIni,
                FECHAFIN = modeloEntrada.FechaFin
            };

            IEnumerable<decimal> codFondoColpensionesLista = CodigosFondoColpensiones();

            // SI EL FONDO ES COLPENSIONES O COMPAÑÏA DE SEGUROS, CALCULA CON SEMANAS
            if (codFondoColpensionesLista.Contains(modeloEntrada.CodFondoPrivado))
            {
                // Colpensiones periods need a numeric week count in SemanasStr, and their DIAS is
                // weeks times 7. Example: 100 weeks give 700. Other funds take DIAS from the
                // dates.
                if (!modeloEntrada.SemanasStr.EsNumero())
                    throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");

                modeloEntrada.Semanas = Convert.ToDecimal(modeloEntrada.SemanasStr);
                pensionFondoPrivado.SEMANAS = modeloEntrada.Semanas;
                pensionFondoPrivado.DIAS = DiferenciaSemanas(modeloEntrada.Semanas.Value);
            }
            else
            {
                pensionFondoPrivado.DIAS = modeloEntrada.FechaIni.DiferenciaDias(modeloEntrada.FechaFin);
            }

            _prestacionPensionBD.GuardarPensionFondoPrivado(pensionFondoPrivado);

            // Calcular los días divididos
            GuardarDiasDivididos(modeloEntrada.CodPrestacion, fechaCorte, codTipoPension);

            // Validar si es cuota parte para actualizar la prestación
            var esCuotaParte = EsCuotaParte(modeloEntrada.CodPrestacion);
            ActualizarPrestacionPensionCuotaParte(modeloEntrada.CodPrestacion, esCuotaParte);

            if (recalcularFechaStatus)
                RecalcularFechaStatus(modeloEntrada.CodPrestacion);
        }

        /// <summary>
        /// Recomputes the status, effectiveness and prescription dates and stores them. A non-null
        /// prescription date replaces the effectiveness date that is saved.
        /// </summary>
        public void RecalcularFechaStatus(decimal codPrestacion)
        {
            try
            {
                var prestacion = SeleccionarPrestacionPension(codPrestacion);
                var prestacionEncabezado = SeleccionarPrestacionInfo(codPrestacion);

                var solicitudPrestacionPensionPrc = new SolicitudPrestacionPensionPrc(Motor);
                // FECHAESTRUCTURACION.Value throws when the date is null. The connection string is
                // resolved again, which queries every entity's API.
                var estado = solicitudPrestacionPensionPrc.ObtenerFechaStatus(prestacion.CODTIPOPENSION, prestacionEncabezado.CODEMPLEADO, prestacion.CODPRESTACION, prestacion.FECHADICTAMEN, prestacion.FECHADECESO, prestacion.FECHAESTRUCTURACION.Value, ObtenerCadenaConexion(Motor, ObtenerUltimaEntidad(new List<decimal> { prestacionEncabezado.CODEMPLEADO })));
                var efectividad = solicitudPrestacionPensionPrc.ObtenerFechaEfictividad(prestacion.CODPRESTACION, prestacion.CODTIPOPENSION, estado, "");
                var prescripcion = solicitudPrestacionPensionPrc.ObtenerFechaPrescripcion(prestacionEncabezado.CODEMPLEADO, efectividad);
                efectividad = prescripcion ?? efectividad;

                _prestacionPensionBD.ActualizarFechaStatus(codPrestacion, estado, efectividad, prescripcion);
            }
            catch (Exception ex)
            {
                var utilHGPrc = new UtilHGPrc(Motor);
                string error = utilHGPrc.ObtenerCadenaMensajeException(ex);
                var prestacionPensionPrc = new PrestacionPrc(Motor);
                prestacionPensionPrc.InsertarPrestacionError(codPrestacion, "RecalcularFechaStatus", error);
            }
        }

        /// <summary>
        /// Deletes the fund row only. Shared days and the cuota parte flag are not recomputed here.
        /// </summary>
        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            _prestacionPensionBD.EliminarPensionFondoPrivado(codPensionFondoPrivado);
        }

        public List<PensionFondoPrivado_MPE_TO> CargarPensionFondosPrivados(decimal codPrestacion)
        {
            return _prestacionPensionBD.CargarPensionFondosPrivados(codPrestacion);
        }

        /// <summary>
        /// Unless UsaBDFOMAG is "S", the first entity with USARAPI "S" is called over HTTP at
        /// UriUltimaAfiliacion. When that entity's connection is missing the result is null. With
        /// the setting "S", or no such entity, the database is read instead.
        /// </summary>
        public Afiliado_MFM SeleccionarUltimaAfiliacionApi(decimal codTipoDocumento, string numDocumento)
        {
            Afiliado_MFM response = null;
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            string cadenaUsuario = Motor.Settings.UsaBDFOMAG;
            var itemEntidad = prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

            if (cadenaUsuario != "S" && itemEntidad != null)
            {
                var conexion = prestacionEconomicaPrc.SeleccionarConexion(itemEntidad.CODCONEXION);
                if (conexion != null)
                {
                    var url = Motor.SettingsTO.UriUltimaAfiliacion;
                    var request = new UltimaAfiliacionRequest_TO
                    {
                        CodTipoDocumento = codTipoDocumento,
                        NumeroDocumento = numDocumento
                    };
                    response = prestacionEconomicaPrc.ClienteHttpPrestaciones<Afiliado_MFM, UltimaAfiliacionRequest_TO>(url, request, conexion);
                }
            }
            else
                response = SeleccionarUltimaAfiliacion(codTipoDocumento, numDocumento);

            return response;
        }


        public Afiliado_MFM SeleccionarUltimaAfiliacion(decimal codTipoDocumento, string numDocumento)
        {
            return _prestacionPensionBD.SeleccionarUltimaAfiliacion(codTipoDocumento, numDocumento);
        }

        /// <summary>
        /// Same user pick as ObtenerUsuarioDocumentos, but on
        /// "GestionarPension-{type}-{procedure}". The candidate states come from PENREP_ESTSUS
        /// (default "3,4,5") and no connection string is passed.
        /// </summary>
        public string ObtenerUsuarioAsignar(decimal codPrestacion)
        {
            var prestacion = SeleccionarPrestacionPension(codPrestacion);

            string objeto = $"GestionarPension-{prestacion.CODTIPOPENSION}-{prestacion.CODTIPOTRAMITEPENSION}";
            string permiso = "U";

            var codEstadoSuspension = Motor.LeerConfiguracion2EF_TO("PENREP_ESTSUS", "3,4,5")
                .Split(',').ToList().Select(x => Convert.ToDecimal(x)).ToList();

            var usuario = _prestacionPensionBD.ObtenerUsuarioAsignar(objeto, permiso, codEstadoSuspension, 2);

            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException($"Error asignando usuario a la prestación. No existen usuarios asignados al objeto {objeto}, permiso {permiso}.");

            return usuario;
        }

        public void ActualizarPensionDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            _prestacionPensionBD.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDiasPrivados);
        }

        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            _prestacionPensionBD.ActualizarPrestacionPensionCuotaParte(codPrestacion, esCuotaParte);
        }

        #endregion

        #region CETIL

        /// <summary>
        /// Maps CETIL periods to labor-history rows with dates only. A null list gives null.
        /// </summary>
        private List<HistoriaLabConsolidada_MPP_TO> HistoriaCetilAHistoriaLab(List<CetilHistoriaLaboral_MPP_TO> listaCetil)
        {
            return listaCetil?.Select(x => new HistoriaLabConsolidada_MPP_TO
            {
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN,

            }).ToList();
        }

        /// <summary>
        /// Same overlap trimming as CargarHistoriaFondosNormalizadas, but open ends, both of an
        /// item and of a kept period, are read as fechaCorte. Example: a period from 2010-01-01
        /// left open with cut-off 2015-12-31 ends 2015-12-31. Pieces keep dates only.
        /// </summary>
        public List<CetilHistoriaLaboral_MPP_TO> CargarHistoriaCetilNormalizada(List<CetilHistoriaLaboral_MPP_TO> lista, DateTime fechaCorte)
        {
            List<CetilHistoriaLaboral_MPP_TO> listaNormalizada = new List<CetilHistoriaLaboral_MPP_TO>();

            var listaOrdenada = lista.OrderBy(x => x.FECHAINI);

            foreach (var item in listaOrdenada)
            {
                var FECHAINI = item.FECHAINI;
                var FECHAFIN = item.FECHAFIN ?? fechaCorte;
                FECHAFIN = FECHAFIN > fechaCorte ? fechaCorte : FECHAFIN;

                var listaCruce = listaNormalizada.Where(x => x.FECHAINI <= FECHAFIN && x.FECHAFIN >= FECHAINI)?.ToList();
                if (listaCruce != null && listaCruce.Any())
                {

                    foreach (var cruce in listaCruce)
                    {
                        FECHAINI = FECHAINI < cruce.FECHAINI ? FECHAINI : (cruce.FECHAFIN ?? fechaCorte).AddDays(1);
                        FECHAFIN = FECHAFIN > (cruce.FECHAFIN ?? fechaCorte) ? FECHAFIN : cruce.FECHAINI.AddDays(-1);
                    }
                    if (FECHAINI <= FECHAFIN)
                    {
                        var itemNormalizado = new CetilHistoriaLaboral_MPP_TO
                        {
                            FECHAINI = FECHAINI,
                            FECHAFIN = FECHAFIN
                        };

                        listaNormalizada.Add(itemNormalizado);
                    }
                }
                else
                {
                    listaNormalizada.Add(new CetilHistoriaLaboral_MPP_TO
                    {
                        FECHAINI = FECHAINI,
                        FECHAFIN = FECHAFIN
                    });
                }
            }

            return listaNormalizada ?? new List<CetilHistoriaLaboral_MPP_TO>();
        }

        #endregion


        /// <summary>
        /// Returns the ALEDIAINCA message when porcentaje is below PREPEN_DIAS_INC, else an empty
        /// string. Example: minimum 180 and value 150 return the message. A minimum of 0 or a
        /// missing message throws.
        /// </summary>
        public string ValidarDiasIncapacidad(decimal porcentaje)
        {
            var diasIncapacidadMinimo = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPEN_DIAS_INC", "0"));
            if (diasIncapacidadMinimo == 0)
                throw new ApplicationException("No ha configurado el valor minimo de días de incapacidad. Configuración: PREPEN_DIAS_INC");

            string mensaje = Motor.LeerMensaje("ALEDIAINCA").ToString();
            if (string.IsNullOrEmpty(mensaje))
                throw new ApplicationException("No ha configurado el valor mensaje de alerta para días de incapacidad. Configuración: ALEDIAINCA");

            if (porcentaje < diasIncapacidadMinimo)
            {
                return mensaje;
            }

            return string.Empty;
        }
    }
}
