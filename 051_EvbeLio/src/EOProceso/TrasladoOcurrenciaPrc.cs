/*
 * Moves the selected position occurrences of an origin dependency to a destination dependency and
 * rewrites the records that depend on them. Cargos builds the selectable list, marking which
 * occurrences have unconfirmed history. Traslado then walks each selected occurrence, reporting
 * progress through ProcesoEstadoPrc. For each one it creates the destination cargo-dependency
 * link, writes occurrence history and an evolution row, and copies each linked employee's
 * vinculación detail rows through DetalleVinculacion. The private date helpers choose each copied
 * row's liquidation start date. Traslado stores the trimmed dependency codes and the process-state
 * id in fields, and DetalleVinculacion reads them, so Traslado must run first on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using static EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc;

namespace EOProceso
{
    /// <summary>
    /// Para fhacer traslado de cargos
    /// </summary>
    public class TrasladoOcurrenciaPrc : BasePrc
    {
        #region Constructor                                                

        /// <summary>
        /// Every method reaches the database through the Motor handed to the base class.
        /// </summary>
        public TrasladoOcurrenciaPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        #endregion

        #region Miembros Privados            

        /// <summary>
        /// Progress counter for Traslado. It is raised once per processed occurrence and nothing in
        /// the class resets it, so a second Traslado call on the same instance keeps counting from
        /// the previous value.
        /// </summary>
        private long lSecDetalle;
        /// <summary>
        /// Progress text rebuilt for each occurrence before it is sent to the process-state record.
        /// </summary>
        private string sMsg;
        /// <summary>
        /// Trimmed destination code set by Traslado. DetalleVinculacion compares against it and
        /// writes it into the copied detail rows.
        /// </summary>
        private string sDependenciaDestino;
        /// <summary>
        /// Trimmed origin code set by Traslado. DetalleVinculacion uses it to pick the rows to copy
        /// and to decide which dependency fields to rewrite.
        /// </summary>
        private string sDependenciaOrigen;
        /// <summary>
        /// Number of selected occurrences, used as the denominator of the progress percentage.
        /// </summary>
        private decimal dTotal;
        /// <summary>
        /// Process-state id copied from Traslado's argument. DetalleVinculacion's error handlers
        /// use it to record failures against the same process.
        /// </summary>
        private long lCodProcesoEstado;
        /// <summary>
        /// Scratch flag written by ValidarFechasOcurrencia and read straight afterwards in
        /// ValidarFechaLiq. It is true when a date falls before the frequency's start date.
        /// </summary>
        private bool bFechas;
        /// <summary>
        /// Written into ORIGEN of every detail row that DetalleVinculacion copies.
        /// </summary>
        private decimal dOrigenTrasladoOcurrencia = 15;
        private string sMensaje = string.Empty;

        #endregion
        #region Procesos

        /// <summary>
        /// Listado de cargos de una dependencia
        /// </summary>
        /// <param name="CodDependencia"></param>
        public List<Cargo_VEO> Cargos(string CodDependencia, decimal? dCodOcurrencia = -1)
        {
            // Loaded from the dependency, then possibly narrowed to one occurrence before the
            // flags are set.
            List<Cargo_VEO> ModeloCargo_VEO = null;

            using (TrasladoOcurrenciaBD BDTraslado = new TrasladoOcurrenciaBD(Motor))
            {
                // All positions of the dependency, including entries whose CODOCURRENCIA is null.
                ModeloCargo_VEO = BDTraslado.Cargos(CodDependencia);

				// Filtering happens only for a positive code. The default -1 and a null argument
				// both compare false, so the whole list is kept.
				if (dCodOcurrencia > 0)
				{
                    Cargo_VEO ModeloSeleccionado = ModeloCargo_VEO.FirstOrDefault(c => c.CODOCURRENCIA == dCodOcurrencia);
                    // An unknown code yields an empty list rather than null, so the loop below and
                    // the caller can still iterate it.
                    ModeloCargo_VEO = ModeloSeleccionado != null ? new List<Cargo_VEO>() { ModeloSeleccionado } : new List<Cargo_VEO>();
                }

                using (OcurrenciaHistoriaBD BDOcurrenciaHistoria = new OcurrenciaHistoriaBD(Motor))
                {
                    foreach (var item in ModeloCargo_VEO)
                    {
                        // A null occurrence code is treated as confirmed, and the history table is
                        // not queried for it.
                        item.NoConfirmado = item.CODOCURRENCIA.HasValue && BDOcurrenciaHistoria.ValidarOcurrenciaNoConfirmado(Convert.ToDecimal(item.CODOCURRENCIA.ToString()));

                        // An occurrence with unconfirmed history can never be enabled, whatever
                        // the filter mode.
                        if (item.NoConfirmado)
                            item.NivelHabilitado = false;

                        // In single-occurrence mode the list already holds only the match. An
                        // unconfirmed match therefore lands in the else branch and stays disabled
                        // and unselected.
                        if (dCodOcurrencia > 0)
                        {
                            if (item.CODOCURRENCIA == dCodOcurrencia && !item.NoConfirmado)
                                item.EsSeleccionado = true;
                            else
                                item.NivelHabilitado = false;
                        }
                    }
                }

            }

            // Callers receive a non-null list whenever BDTraslado.Cargos returns one.
            return ModeloCargo_VEO;
        }

        /// <summary>
        /// Metodo para realizar traslado de ocurrencia
        /// </summary>
        /// <param name="CodDependenciaDestino">Dependencia destino</param>
        /// <param name="CodDependenciaOrigen">Dependencia origen</param>
        /// <param name="ListaCargoOcurrenciaSel">Listado de cargo y ocurrencia seleccionado</param>
        /// <param name="FechaIni">Fecha inicio traslado</param>
        /// <param name="FechaFin">Fecha fin traslado</param>
        /// <param name="CodActoAdm">Acto administrativo</param>
        /// <param name="ActoAdmFecha">Fecha de acto administrativo</param>
        /// <param name="ActoAdmNumero">Numero de acto administrativo</param>       
        public async System.Threading.Tasks.Task Traslado(string CodDependenciaDestino, string CodDependenciaOrigen, List<Cargo_VEO> ListaCargoOcurrenciaSel, DateTime FechaIni, string FechaFin, decimal? CodActoAdm, string ActoAdmFecha, decimal? ActoAdmNumero, long CodProcesoEstado)
        {
            // Only the codes of the caller's selected entries are kept, and a null code becomes 0.
            // The caller's objects are not used past this point.
            var codigosSeleccionados = new HashSet<decimal>(ListaCargoOcurrenciaSel
                                                                        .Where(x => x.EsSeleccionado)
                                                                        .Select(x => x.CODOCURRENCIA.GetValueOrDefault()));
            // The origin list is reloaded from the database. Position data comes from current
            // rows, not from whatever the caller sent.
            var cargosFuncionarios = new List<Cargo_VEO>();

            using (var DataContext = new TrasladoOcurrenciaBD(Motor))
                cargosFuncionarios = DataContext.Cargos(CodDependenciaOrigen);

            // Reapplies the caller's selection to the fresh rows by matching occurrence codes.
            cargosFuncionarios.ForEach(r => r.EsSeleccionado = codigosSeleccionados.Contains(r.CODOCURRENCIA.GetValueOrDefault()));

            // Trimmed copies go to fields for DetalleVinculacion. The Insertar,
            // ActualizarExistente and Borrar calls below still receive the untrimmed arguments.
            sDependenciaDestino = CodDependenciaDestino.Trim();
            sDependenciaOrigen = CodDependenciaOrigen.Trim();
            // Stored so the per-employee error handler can report to the same process.
            lCodProcesoEstado = CodProcesoEstado;

            // If the origin dependency has no positions at all, nothing runs, not even the final
            // "T" status.
            if (cargosFuncionarios.Count > 0)
            {
                #region Preparar datos

                // Optional values start as DBNull so that missing data is written as database
                // null.
                object dAuxActoAdmFecha = DBNull.Value,
                    dAuxActoAdmNumero = DBNull.Value,
                    dAuxActoAdmCod = DBNull.Value;
                object dAuxFecFin = DBNull.Value;

                // Nullable<decimal>.ToString() returns an empty string when it has no value, so
                // the two checks below turn a null number or code into DBNull.
                if (!string.IsNullOrEmpty(ActoAdmFecha))
                    dAuxActoAdmFecha = ActoAdmFecha;

                if (!string.IsNullOrEmpty(ActoAdmNumero.ToString()))
                    dAuxActoAdmNumero = ActoAdmNumero;

                if (!string.IsNullOrEmpty(CodActoAdm.ToString()))
                    dAuxActoAdmCod = CodActoAdm;

                // An unparsable or empty end date leaves dAuxFecFin as DBNull, so the new link has
                // no end.
                if (Validar.EsFecha(FechaFin))
                    dAuxFecFin = Fecha.ParseFecha(FechaFin);

                #endregion

                // Only selected rows that have an occurrence code are moved. Unselected positions
                // stay in the origin.
                List<Cargo_VEO> cargos = cargosFuncionarios
                         .Where(m => m.EsSeleccionado && m.CODOCURRENCIA.HasValue).ToList();

                foreach (Cargo_VEO item in cargos)
                {
                    this.lSecDetalle += 1;
                    // Assigned inside the loop but constant for the whole run.
                    dTotal = cargos.Count;

                    using (ProcesoEstadoPrc prcProcesoEstado = new ProcesoEstadoPrc(Motor))
                    {
                        sMsg = string.Format(
                               "Generando Proceso de Traslado {0} de {1}, Cargo {3}, Ocurrencia {2}",
                               this.lSecDetalle,
                               dTotal,
                               item.CODOCURRENCIA,
                               item.CARGOEMPRESA);

                        // Percentage is counter × 100 / total. For example, item 3 of 12 reports
                        // 25.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sMsg, (this.lSecDetalle * 100) / dTotal, false);
                    }
                    using (CargoDependenciaBD BDCargoDependencia = new CargoDependenciaBD(Motor))
                    using (CargoDepOcurrenciaPrc prcOcurrenciaHistoria = new CargoDepOcurrenciaPrc(Motor))
                    {
                        #region Transacción

                        // The destination link is inserted only when ExisteCargoDependencia
                        // returns 0. A cargo/consecutivo that already exists there is reused, so
                        // repeated runs do not create duplicates.
                        using (TrasladoOcurrenciaBD TrasladosBD = new TrasladoOcurrenciaBD(Motor))
                        {
                            //Crear cargo en dependencia nueva    
                            if (TrasladosBD.ExisteCargoDependencia(CodDependenciaDestino, item.CODCARGOEMPRESA, item.CONSECUTIVO) == 0)
                                BDCargoDependencia.Insertar(
                                    CodDependenciaDestino,
                                    item.CODCARGOEMPRESA,
                                    item.CONSECUTIVO,
                                    item.OCURRENCIACARGO,
                                    item.CODDEDICACIONLABORAL,                                    
                                    FechaIni,
                                    dAuxFecFin,
                                    DBNull.Value,
                                    dAuxActoAdmCod,
                                    dAuxActoAdmFecha,
                                    dAuxActoAdmNumero
                                );

                            //Crear historia de la ocurrencia
                            if (item.CODOCURRENCIA > 0)
                            {
                                #region Ocurrencia Historia
                                // Every optional history column starts as DBNull and is filled
                                // only when the position value passes its check.
                                object dAuxCodTurno = DBNull.Value,
                                       dAuxCodNivelDicta = DBNull.Value,
                                       dAuxPerfil = DBNull.Value,
                                       dAuxCodProyecto = DBNull.Value,
                                       dAuxGrado = DBNull.Value,
                                       dAuxCodFuncion = DBNull.Value,
                                       dAuxCodEmplReemplaza = DBNull.Value,
                                       dAuxFechaReemplazoInicial = DBNull.Value,
                                       dAuxCodNaturaleza = DBNull.Value,
                                       dAuxCodDependencia = DBNull.Value;

                                // The movement type comes from configuration, and "0" is used when
                                // the setting is missing.
                                decimal dTipoMovimiento = Convert.ToDecimal(Motor.LeerConfiguracion((int)enumOcurrenciaHistoria.TipoMotivo, "0")); // Tipo actualización

                                // A null nullable field becomes an empty string here. That is the
                                // value the check sees, and when the check fails the parameter
                                // stays DBNull.
                                if (Validar.EsNumero(item.CODTURNO.ToString()))
                                    dAuxCodTurno = Convert.ToDecimal(item.CODTURNO);
                                if (Validar.EsNumero(item.CODNIVELDICTA.ToString()))
                                    dAuxCodNivelDicta = Convert.ToDecimal(item.CODNIVELDICTA);
                                if (!string.IsNullOrEmpty(item.PERFIL))
                                    dAuxPerfil = item.PERFIL;
                                if (Validar.EsNumero(item.CODPROYECTO.ToString()))
                                    dAuxCodProyecto = Convert.ToDecimal(item.CODPROYECTO);
                                if (!string.IsNullOrEmpty(item.GRADO))
                                    dAuxGrado = item.GRADO;
                                if (Validar.EsNumero(item.CODFUNCION.ToString()))
                                    dAuxCodFuncion = Convert.ToDecimal(item.CODFUNCION);
                                if (Validar.EsNumero(item.CODEMPLEADORESERVA.ToString()))
                                    dAuxCodEmplReemplaza = Convert.ToDecimal(item.CODEMPLEADORESERVA);
                                if (Validar.EsFecha(item.FECHARESERVA.ToString()))
                                    dAuxFechaReemplazoInicial = Fecha.ParseFecha(item.FECHARESERVA.ToString());
                                if (Validar.EsNumero(item.CODNATURALEZA.ToString()))
                                    dAuxCodNaturaleza = Convert.ToDecimal(item.CODNATURALEZA);
                                // The history row records the destination as the occurrence's new
                                // dependency.
                                if (!string.IsNullOrEmpty(CodDependenciaDestino))
                                    dAuxCodDependencia = CodDependenciaDestino;

                                // Writes an update ("U") history entry for the occurrence that
                                // carries its current attributes together with the destination
                                // dependency.
                                prcOcurrenciaHistoria.InsertarHistoria(
                                    (decimal)item.CODOCURRENCIA,
                                    "U",
                                    dTipoMovimiento,
                                    string.Empty,
                                    dAuxCodTurno,
                                    dAuxCodNivelDicta,
                                    dAuxPerfil,
                                    dAuxCodProyecto,
                                    dAuxGrado,
                                    dAuxCodFuncion,
                                    dAuxCodEmplReemplaza,
                                    dAuxFechaReemplazoInicial,
                                    dAuxCodNaturaleza,
                                    dAuxCodDependencia
                                );
                                #endregion

                                // Repoints the occurrence itself to the destination dependency and
                                // the same cargo/consecutivo.
                                using (CargoDepOcurrenciaBD BDCargoDepOcurrencia = new CargoDepOcurrenciaBD(Motor))
                                    BDCargoDepOcurrencia.ActualizarExistente((decimal)item.CODOCURRENCIA, CodDependenciaDestino, item.CODCARGOEMPRESA, item.CONSECUTIVO);

                                //Verificar titular a la fecha de corte
                                decimal CodEmpleadoActivo = prcOcurrenciaHistoria.ObtenerCodEmpleadoTitularFechaCorte((decimal)item.CODOCURRENCIA, FechaIni);

                                #region Vinculación det
                                // The titular on the transfer date is resolved before this block,
                                // so the evolution row below can prefer that employee's record.
                                using (TrasladoOcurrenciaBD BDTraslado = new TrasladoOcurrenciaBD(Motor))
                                {
                                    // History detail rows for the occurrence as of the start date.
                                    // Every employee linked to the occurrence is reached through
                                    // these rows.
                                    List<OcurrenciaHistoriaDetalle_VUEO> ListaHistoria = BDTraslado.SeleccionarNumvinculacion((decimal)item.CODOCURRENCIA, FechaIni);
                                    // Only rows in force on FechaIni are kept: they start on or
                                    // before it and end on or after it, or have no end. They are
                                    // ordered by ascending start.
                                    List<OcurrenciaHistoriaDetalle_VUEO> ListaVigente = ListaHistoria.Where(x => x.FECHAINI <= FechaIni && (!x.FECHAFIN.HasValue || FechaIni <= x.FECHAFIN)).OrderBy(x => x.FECHAINI).ToList();

                                    // Remembers the last vinculación that was copied, so
                                    // consecutive rows of the same vinculación trigger only one
                                    // copy.
                                    decimal NumvinculacionAnterior = default(decimal);

                                    // If there are no history rows, no evolution row and no detail
                                    // copy are produced for this occurrence.
                                    if (ListaHistoria.Count() > 0)
                                    {
                                        // Position counter used to spot the last row of
                                        // ListaHistoria.
                                        decimal dNumVinculacion = 0;
                                        foreach (var modeloOcurrenciaDetalle in ListaHistoria)
                                        {
                                            dNumVinculacion += 1;

                                            // The evolution row is written once per occurrence, on
                                            // the final iteration, and only if some row is in
                                            // force on FechaIni.
                                            if (ListaHistoria.Count == dNumVinculacion)
                                            {
                                                // The titular's in-force record with the latest
                                                // start is preferred.
                                                OcurrenciaHistoriaDetalle_VUEO ModeloTitular = ListaVigente.Where(x => x.CODEMPLEADO == CodEmpleadoActivo && x.FECHAINI <= FechaIni && (!x.FECHAFIN.HasValue || FechaIni <= x.FECHAFIN)).OrderByDescending(x => x.FECHAINI).FirstOrDefault();

                                                if (ModeloTitular != null)
                                                {
                                                    // The evolution row records the origin code and its
                                                    // description as the previous dependency, along with
                                                    // the chosen record's state, key and vinculación.
                                                    InsertaEvolucion((decimal)item.CODOCURRENCIA, FechaIni, dAuxFecFin, "Dependencia anterior: " + CodDependenciaOrigen + " " + BDTraslado.DependenciaDescripcion(CodDependenciaOrigen), (decimal)ModeloTitular.CODESTADOOCURRENCIA, ModeloTitular.LLAVE, ModeloTitular.NUMVINCULACION);
                                                }
                                                else
                                                {
                                                    // Without a titular match, the in-force record with
                                                    // the latest start is used, because the list is
                                                    // sorted ascending.
                                                    OcurrenciaHistoriaDetalle_VUEO ModeloUltimo = ListaVigente.LastOrDefault();
                                                    if (ModeloUltimo != null)
                                                        InsertaEvolucion((decimal)item.CODOCURRENCIA, FechaIni, dAuxFecFin, "Dependencia anterior: " + CodDependenciaOrigen + " " + BDTraslado.DependenciaDescripcion(CodDependenciaOrigen), (decimal)ModeloUltimo.CODESTADOOCURRENCIA, ModeloUltimo.LLAVE, ModeloUltimo.NUMVINCULACION);
                                                }
                                            }

                                            // Rows without an employee are skipped. Skipping only
                                            // checks against the previous row: the vinculación
                                            // sequence 10, 10, 12 copies 10 and 12, while 10, 12,
                                            // 10 copies all three.
                                            if (modeloOcurrenciaDetalle.CODEMPLEADO > 0 && (NumvinculacionAnterior == decimal.Zero || NumvinculacionAnterior != modeloOcurrenciaDetalle.NUMVINCULACION))
                                            {
                                                // Failures inside DetalleVinculacion are recorded as
                                                // an "E" status and are not rethrown, so the loop
                                                // goes on with the next row.
                                                await DetalleVinculacion((decimal)modeloOcurrenciaDetalle.CODEMPLEADO, FechaIni, CodActoAdm, dAuxActoAdmFecha, ActoAdmNumero, (decimal)item.CODOCURRENCIA);
                                                // A null vinculación is stored as 0, so the next row
                                                // with an employee is always copied.
                                                NumvinculacionAnterior = modeloOcurrenciaDetalle.NUMVINCULACION.GetValueOrDefault();
                                            }

                                        }


                                    }
                                }
                                #endregion
                            }
                            // Eliminar dependencia
                            if (cargosFuncionarios.Count(cf => cf.CODCARGOEMPRESA == item.CODCARGOEMPRESA) == 1)
                            {
                                // The origin link is deleted only when the origin list, selected
                                // or not, has exactly one entry with this cargo code, and only
                                // when EstaActivo is true for the item's dependency.
                                using (EstructuraPrc prc = new EstructuraPrc(Motor))
                                {
                                    if (prc.EstaActivo(item.CODDEPENDENCIA))
                                    {
                                        using (CargoDependenciaBD BDStrCodigosTEO = new CargoDependenciaBD(Motor))
                                            BDStrCodigosTEO.Borrar(item.CODDEPENDENCIA, item.CODCARGOEMPRESA, item.CONSECUTIVO);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }

                // Reached after every selected occurrence, even when some employees logged errors
                // along the way.
                ProcesoEstadoPrc prcEstado = new ProcesoEstadoPrc(Motor);
                prcEstado.EstadoSet(this.lCodProcesoEstado, "T", "Proceso Terminado " + sMensaje + " ", 100, false);
            }
        }

        /// <summary>
        /// Método para inserción de la evolución por ocurrencia
        /// </summary>
        /// <param name="CodOcurrencia">Codigo de la ocurrencia</param>
        /// <param name="FechaIni">Fecha inicio de la evolución</param>
        /// <param name="Dependencia">Dependencia</param>
        /// <param name="EstadoDependencia">Estado de la dependencia</param>
        public void InsertaEvolucion(decimal CodOcurrencia, DateTime FechaIni, object FechaFin, string Dependencia, decimal EstadoDependencia, string Llave, decimal? Numvinculacion)
        {
            // Writes one evolution row, numbered one past the current maximum sequence.
            using (OcurrenciaHistoriaBD BDOcurrenciaHistoria = new OcurrenciaHistoriaBD(Motor))
            {
                // The next sequence is read and then used in a separate insert. The row's number
                // depends on no other row being added between the two calls.
                decimal dSecuencia = BDOcurrenciaHistoria.ObtenerMaxSecuencia() + 1;
                decimal dCodTipoMov = 1;

                // The vinculación stays null unless the state is above 2.
                object dNumVinculacion = DBNull.Value; // Libre nombramiento y remocion

                // For example, state 3 with vinculación 45 stores 45 and type 2. State 2 stores
                // null and type 1, whatever vinculación is passed.
                if (EstadoDependencia > 2)
                    if (Validar.EsNumero(Numvinculacion.ToString()))
                        dNumVinculacion = Convert.ToDecimal(Numvinculacion);

                // An empty or null key is written as database null.
                object dLLave = DBNull.Value;
                if (!string.IsNullOrEmpty(Llave))
                    dLLave = Llave;

                // Type 2 is written when a vinculación is present and 1 otherwise, so the two
                // columns always agree.
                BDOcurrenciaHistoria.Insertar(
                    dSecuencia,                             //Secuencia
                    CodOcurrencia,                          //Ocurrencia
                    dCodTipoMov,                            //Tipo Evolución                
                    EstadoDependencia,                      //Estado Ocurrencia
                    FechaIni,                               //Fecha Inicio
                    FechaFin,                               //Fecha Fin
                    dNumVinculacion != DBNull.Value ? 2 : 1,//Si tiene Num vinculación = 2
                    dNumVinculacion,                        //Num vinculación
                    dLLave,                                 //Llave
                    Dependencia                             //Dependencia
                );
            }
        }

        /// <summary>
        /// Método para la validación de las fechas de liquidación
        /// </summary>
        /// <param name="sOrigen">Origen</param>
        /// <param name="bNoConfirmado">Si es false indica que está confirmado, true error</param>
        /// <param name="bEsProyectado">Verifica que no este proyectado</param>
        /// <param name="dtFechaIniLiquidacion">Fecha inicial de la liquidación</param>
        /// <param name="dCodFrecuencia">Codigo de la frecuencia</param>
        /// out parameter DateTime dtFechaIniLiquidacion
        public void ValidarCronograma(string sOrigen, bool bNoConfirmado, bool bEsProyectado, DateTime dtFechaInicialLiq, decimal dCodFrecuencia, out DateTime dtFechaIniLiquidacion)
        {
            // MinValue marks that no replacement date was chosen.
            DateTime dtCambioFecha = DateTime.MinValue;

            // Exceptions other than ApplicationException are not caught here and reach the caller.
            try
            {
                VerificarCronograma(sOrigen, bNoConfirmado, bEsProyectado, dtFechaInicialLiq, dCodFrecuencia);
            }
            catch (ApplicationException ex)
            {
                // Only a closed schedule with a non-empty message moves the date. An empty message
                // keeps the original date.
                if (ex.Message != "")
                {
                    using (UtilHGBD BDUtilHG = new UtilHGBD(Motor))
                    {
                        // The replacement is the day after the frequency's end date. For example,
                        // an end on day 30 of a period gives day 31.
                        DateTime FechaFinPeriodoInactivo = BDUtilHG.FrecuenciaFechaFin(dCodFrecuencia);
                        dtCambioFecha = FechaFinPeriodoInactivo.AddDays(1);
                    }
                }
            }

            // Returns the original date unless a replacement was chosen.
            dtFechaIniLiquidacion = (dtCambioFecha == DateTime.MinValue) ? dtFechaInicialLiq : dtCambioFecha;
        }

        /// <summary>
        /// Método para la validación del cronograma
        /// </summary>
        /// <param name="Origen">Origen</param>
        /// <param name="NoConfirmado">Si es false indica que está confirmado, true error</param>
        /// <param name="EsProyectado">Verifica que no este proyectado</param>
        /// <param name="dtFechaIniLiquidacion">Fecha inicial de la liquidación</param>
        /// <param name="dCodFrecuencia">Codigo de la frecuencia</param>
        private void VerificarCronograma(string Origen, bool NoConfirmado, bool EsProyectado, DateTime dtFechaIniLiquidacion, decimal dCodFrecuencia)
        {
            // VerificarCronograma returns normally when the date needs no schedule check, and
            // throws ApplicationException with the schedule's message when the schedule is closed.
            using (UtilHGBD BDUtilHG = new UtilHGBD(Motor))
            {
                // Origins "6" and "8" skip the schedule check entirely.
                if (Origen == "6" || Origen == "8")
                    return;

                if (EsProyectado)
                    return;

                // The cut-off is the day after the frequency's end date.
                DateTime FechaFinPeriodoInactivo = BDUtilHG.FrecuenciaFechaFin(dCodFrecuencia);
                FechaFinPeriodoInactivo = FechaFinPeriodoInactivo.AddDays(1);

                // Dates on or after that cut-off never consult the schedule.
                if (dtFechaIniLiquidacion >= FechaFinPeriodoInactivo)
                    return;

                // Asks the schedule state for novedad type N in this frequency.
                EstadoCronograma estadoCronograma = BDUtilHG.CronogramaNovedad(enumNovedadTipo.N, null, dCodFrecuencia);

                // ValidarCronograma turns this exception into a moved liquidation date.
                if (!estadoCronograma.ObtenerEstado())
                    throw new ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
            }
        }

        /// <summary>
        /// Genera el detalle de vinculación por traslado de la ocurrencia
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FechaTraslado"></param>
        /// <param name="CodActoAdm"></param>
        /// <param name="ActoAdmFecha"></param>
        /// <param name="ActoAdmNumero"></param>
        /// <param name="CodOcurrencia"></param>
        public async System.Threading.Tasks.Task DetalleVinculacion(decimal CodEmpleado, DateTime FechaTraslado, decimal? CodActoAdm, object ActoAdmFecha, decimal? ActoAdmNumero, decimal CodOcurrencia)
        {
            // All errors are turned into an "E" process status and are not rethrown.
            try
            {
                // Every matching detail row is copied as a new row with a new detail number and
                // updated dependency fields, and its historic row is updated.
                List<VinculacionDet_MPP> ModeloDetalle = new List<VinculacionDet_MPP>();
                // Tracks whether the current vinculación has already had its novedad code set.
                // Only its first row that is touched by the date rules gets one.
                bool bNovedad = false;

                decimal dNumvinculacionAnterior = default(decimal);

                // The connection is used only to compute new detail numbers.
                using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                {
                    #region SELECCIONAR VINCULACION_DET

                    using (TrasladoOcurrenciaBD BDTraslado = new TrasladoOcurrenciaBD(Motor))
                    {
                        // The query uses the origin-dependency field, so this depends on Traslado
                        // having set it.
                        ModeloDetalle = BDTraslado.Seleccionar(CodEmpleado, FechaTraslado, sDependenciaOrigen, CodOcurrencia);

                        foreach (var itemDet in ModeloDetalle)
                        {

                            // Computed before VINCULACIONDET is overwritten below, so
                            // ValidarFechaLiq still checks the existing detail number.
                            decimal dVinculacionDetNueva = bdVinculacionDet.CalculaVinculacionDet((decimal)itemDet.NUMVINCULACION);


                            // Moving to a new vinculación resets the novedad flag, so each
                            // vinculación gets its own novedad row.
                            if (dNumvinculacionAnterior.Equals(0.0M) || (dNumvinculacionAnterior != itemDet.NUMVINCULACION))
                            {
                                dNumvinculacionAnterior = (decimal)itemDet.NUMVINCULACION;
                                bNovedad = false;
                            }


                            #region Fechas Vinculacion det (FECHAINI, FECHAFIN)

                            // A row that starts on or after the transfer date has its historic row
                            // updated with an empty end argument and keeps its start.
                            if (FechaTraslado <= itemDet.FECHAINI)
                            {
                                if (!bNovedad)
                                {
                                    bNovedad = true;
                                    // The novedad code comes from configuration, with "108" as the
                                    // fallback.
                                    itemDet.CODVINCULACIONNOVEDAD = Convert.ToDecimal(Motor.LeerConfiguracion((int)enumHVinculacion.VinculacionNovedad, "108"));
                                }

                                BDTraslado.ActualizarDetalleHistoricoEnTiempo(itemDet.NUMVINCULACION, itemDet.VINCULACIONDET, itemDet.TIPOREG, "");
                            }
                            else if (itemDet.FECHAINI < FechaTraslado)
                            {
                                // A row that started earlier is split. For example, with a start
                                // on day 1 and a transfer on day 15, the historic row ends on day
                                // 14 and the copy starts on day 15.
                                BDTraslado.ActualizarDetalleHistoricoEnTiempo(itemDet.NUMVINCULACION, itemDet.VINCULACIONDET, itemDet.TIPOREG, FechaTraslado.AddDays(-1).ToString());
                                itemDet.FECHAINI = FechaTraslado;
                                if (!bNovedad)
                                {
                                    bNovedad = true;
                                    itemDet.CODVINCULACIONNOVEDAD = Convert.ToDecimal(Motor.LeerConfiguracion((int)enumHVinculacion.VinculacionNovedad, "108"));
                                }
                            }

                            // The liquidation start comes from the row's start date, which may
                            // already have been moved to the transfer date.
                            itemDet.FECHAINILIQ = ValidarFechaLiq((DateTime)itemDet.FECHAINI, itemDet.CODFRECUENCIA, itemDet.ORIGEN.ToString(), itemDet.NUMVINCULACION, itemDet.VINCULACIONDET);
                            #endregion

                            // The new detail number is assigned only after the date checks have
                            // used the old one.
                            itemDet.VINCULACIONDET = dVinculacionDetNueva;
                            itemDet.ORIGEN = dOrigenTrasladoOcurrencia; // Traslado de ocurrencia
                            // A missing or non-positive act code keeps the row's own act code.
                            itemDet.CODACTOADMINISTRATIVO = CodActoAdm > 0 ? CodActoAdm : itemDet.CODACTOADMINISTRATIVO;
                            // A null act number prints as an empty string, so the row keeps its
                            // own number.
                            itemDet.NUMEROACTOADMINISTRATIVO = ActoAdmNumero.ToString() != string.Empty ? ActoAdmNumero.ToString() : itemDet.NUMEROACTOADMINISTRATIVO;
                            // Traslado passes DBNull when no act date was given, so the existing
                            // date is kept.
                            if (ActoAdmFecha != DBNull.Value)
                                itemDet.FECHAACTOADMINISTRATIVO = Convert.ToDateTime(ActoAdmFecha);

                            // The row moves when it belongs to the origin and either is this
                            // occurrence or refers to it with no encargo dependency.
                            if (itemDet.CODDEPENDENCIA == sDependenciaOrigen && (itemDet.CODOCURRENCIA == CodOcurrencia || (itemDet.CODOCURRENCIAREF == CodOcurrencia && string.IsNullOrWhiteSpace(itemDet.CODDEPENDENCIAENCARGO))))
                            {

                                #region Modifica la dependencia
                                itemDet.CODDEPENDENCIA = sDependenciaDestino;

                                // The cost center follows the dependency only when
                                // CentroCostoValidar returns true.
                                if (BDTraslado.CentroCostoValidar(sDependenciaDestino))
                                    itemDet.CODCENTROCOSTO = sDependenciaDestino;

                                #endregion

                            }

                            // This check is separate from the one above, so a row can have both
                            // its own and its encargo dependency rewritten.
                            if (itemDet.CODDEPENDENCIAENCARGO == sDependenciaOrigen && itemDet.CODOCURRENCIAREF == CodOcurrencia)
                            {
                                #region Si es encargo, modifica la dependencia del encargo

                                itemDet.CODDEPENDENCIAENCARGO = sDependenciaDestino;

                                if (BDTraslado.CentroCostoValidar(sDependenciaDestino))
                                    itemDet.CODCENTROCOSTOENCARGO = sDependenciaDestino;

                                #endregion
                            }

                            // Each copy is stamped as newly created, with any modification date
                            // cleared.
                            itemDet.FECHACREACION = DateTime.Now;
                            if (itemDet.FECHAMODIFICACION != null)
                                itemDet.FECHAMODIFICACION = null;

                            //Insertar en historico vinculacion_det_ht
                            BDTraslado.Insertar(itemDet);
                        }
                    }
                    #endregion
                }
            }
            #region Controla errores del sistema
            catch (ApplicationException ex)
            {
                // ApplicationException messages are stored as they are.
                ProcesoEstadoPrc prcProcesoEstado = new ProcesoEstadoPrc(Motor);
                prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "E", ex.Message, 0, false);
            }
            catch (Exception ex)
            {
                // Other exceptions store their full ToString text, including the stack trace.
                ProcesoEstadoPrc prcProcesoEstado = new ProcesoEstadoPrc(Motor);
                prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "E", ex.ToString(), 0, false);
            }
            #endregion
        }

        /// <summary>
        /// Validar fechaIniLiq
        /// </summary>
        /// <param name="FechaIni"></param>
        /// <param name="dCodFrecuencia"></param>
        /// <param name="sOrigen"></param>
        /// <returns></returns>
        private DateTime ValidarFechaLiq(DateTime FechaIni, decimal dCodFrecuencia, string sOrigen, decimal dNumVinculacion, decimal dVinculacionDet)
        {
            // Valida si la fecha es mayor a la fecha de inicio del periodo actual
            ValidarFechasOcurrencia(FechaIni, dCodFrecuencia, ref bFechas);

            // Picks the liquidation start in three steps: the frequency start if FechaIni is
            // earlier, a possible schedule shift, then a one-day bump for a collision.
            DateTime dtFechaIniLiquidacion;

            // For example, a start ten days before the frequency's start date is raised to that
            // start date.
            if (bFechas)
            {
                dtFechaIniLiquidacion = ObtenerFechaIniFrecuenciaXFrecuencia(dCodFrecuencia);
            }
            else
                dtFechaIniLiquidacion = Fecha.ParseFecha(FechaIni.ToShortDateString());

            // Para validar si hay configurada una fecha de cierre, de ser así la fecha ini liquidación cambia. 
            DateTime dtFechaCambioEnFechaLiq = DateTime.MinValue;
            // Origin is passed through, and NoConfirmado and EsProyectado are both false, so only
            // the origin and date rules can skip the schedule check.
            ValidarCronograma(sOrigen, false, false, dtFechaIniLiquidacion, dCodFrecuencia, out dtFechaCambioEnFechaLiq);

            // A detail row that already has this liquidation start pushes the date one day later.
            // Only one day is added, and the check is not repeated.
            using (VinculacionDetBD BDVinculacionDet = new VinculacionDetBD(Motor))
            {
                //If para aumentar un día a la fecha de inicio de liquidación
                if (BDVinculacionDet.ExisteFechaIniliq(dNumVinculacion, dVinculacionDet, dtFechaCambioEnFechaLiq.ToShortDateString()))
                    dtFechaCambioEnFechaLiq = dtFechaCambioEnFechaLiq.AddDays(1);
            }

            // The returned value is the result of the schedule step, possibly plus one day.
            return dtFechaCambioEnFechaLiq;
        }

        /// <summary>
        /// Validación de fechas por ocurrencias
        /// </summary>
        /// <param name="dtFechaInicial">Fecha inicial de la ocurrencia</param>
        /// <param name="Frecuencia">Codigo de la frecuencia</param>
        /// <param name="ValidaFechas">Valida las fechas</param>
        private void ValidarFechasOcurrencia(DateTime dtFechaInicial, decimal Frecuencia, ref bool ValidaFechas)
        {
            // ValidarFechasOcurrencia sets the flag to true only when the date is strictly before
            // the frequency's start date.
            using (VinculacionDetBD BDVinculacionDet = new VinculacionDetBD(Motor))
            {
                DateTime dFechaMaxFrecuancia = BDVinculacionDet.FechaIniFrecuencia_TCL(Frecuencia);
                if ((dtFechaInicial < dFechaMaxFrecuancia))
                    ValidaFechas = true;
                else
                    ValidaFechas = false;
            }
        }

        /// <summary>
        /// Obtiene la fecha maxima de la la frecuencia
        /// </summary>
        /// <param name="Frecuencia">Codigo de la frecuencia</param>
        /// <returns></returns>
        private DateTime ObtenerFechaIniFrecuenciaXFrecuencia(decimal Frecuencia)
        {
            // ObtenerFechaIniFrecuenciaXFrecuencia reads the same frequency start date that
            // ValidarFechasOcurrencia compares against.
            using (VinculacionDetBD BDVinculacionDet = new VinculacionDetBD(Motor))
            {
                return BDVinculacionDet.FechaIniFrecuencia_TCL(Frecuencia);
            }
        }
        #endregion

        /// <summary>
        /// Grupo superior
        /// Acceso admin
        /// </summary>
        /// <param name="sCodDependencia"></param>
        /// <returns></returns>
        public bool ValidarRestriccionNivel(string sCodDependencia)
        {
            // Access is granted only when the lookup below returns a value.
            bool bAcceso = false;

            // The configured level list is inserted as it is inside IN(...), and "0" is used when
            // the setting is missing.
            string dAuxNivelGrupoSuperior = Motor.LeerConfiguracion((int)enumSistemaParametro.NivelSuperior, "0");

            // Doubling each single quote keeps a quote in the code from ending the SQL string
            // literal. A null code stays null and is inserted as an empty string.
            string sCodDependenciaSeguro = sCodDependencia?.Replace("'", "''");

            object dConteo = Motor.LeerEscalar($"SELECT 1 FROM dependencia_teo WHERE coddependencia = '{sCodDependenciaSeguro}' AND nivel IN({dAuxNivelGrupoSuperior})");
            // Any returned row means the dependency sits at one of the configured levels.
            if (dConteo != null)
                bAcceso = true;

            return bAcceso;
        }

        /// <summary>
        /// Selecionar ocurrencia
        /// </summary>
        /// <param name="codOcurrencia"></param>
        /// <returns></returns>
        public DataRow SelecionarOcurrencia(decimal dCodOcurrencia)
        {
            // Null means no row matched the occurrence code.
            DataRow r = null;

            using (CargoDepOcurrenciaBD cargoDepOcurrenciaBD = new CargoDepOcurrenciaBD(Motor))
            {
                // Seleccionar fills DataSource, which is read straight afterwards.
                cargoDepOcurrenciaBD.Seleccionar(dCodOcurrencia);

                DataTable dt = cargoDepOcurrenciaBD.DataSource;

                // Only the first row is returned when several match.
                if (dt.Rows.Count > 0)
                    r = dt.Rows[0];
            }

            return r;
        }
    }
}
