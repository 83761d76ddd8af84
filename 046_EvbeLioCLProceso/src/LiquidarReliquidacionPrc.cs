/*
 * Runs a payroll reliquidation batch: it loads the employment links (vinculaciones) that need
 * reliquidating, processes each one through LiquidarReliquidacionVinculacionPrc, and records
 * progress and outcome through ProcesoEstadoPrc. EjecutarReliquidaciones is the entry point: it
 * checks permission, loads the work list, reads shared limits into the ConfiguracionProceso, and
 * then picks a parallel or a sequential loop. Both loops share one formula cache and give each
 * item its own copy of the liquidation configuration. The status flow is P while running, then T
 * when done, R when nothing was found, and E on any exception. Two further methods move
 * reliquidation novedades between tables for a payroll code.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Orchestrates a reliquidation run and owns the state-writer and database helpers it creates,
    /// releasing them in Dispose.
    /// </summary>
    public class LiquidarReliquidacionPrc : BasePrc
    {
        /// <summary>
        /// Status writer shared by every iteration; in the parallel loop it is also the lock object
        /// that serializes progress updates.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        /// <summary>
        /// Holds the loaded reliquidation table between CargarReLiqVinculaciones and the projection
        /// in CargarReliquidaciones, and supplies the cargo matriz.
        /// </summary>
        private LiquidacionBD _liquidacionBD;

        public LiquidarReliquidacionPrc(Motor motor) : base(motor)
        {
            this._procesoEstadoPrc = new ProcesoEstadoPrc(motor);
            this._liquidacionBD = new LiquidacionBD(motor);
        }

        #region IDisposable

        /// <summary>
        /// The helpers are disposed only on the explicit path, but the references are cleared in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._procesoEstadoPrc.Dispose();
                this._liquidacionBD.Dispose();
            }

            this._procesoEstadoPrc = null;
            this._liquidacionBD = null;
            base.Dispose(disposing);
        }

        #endregion

        public void EjecutarReliquidaciones(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso)
        {
            try
            {
                // The permission check comes first, so a denied user ends up in the catch block
                // with an E status before anything is loaded.
                base.Motor.Seguridad.Permiso("Liquidar", "E");
                List<ReliquidacionVinculacion> reliquidacionVinculaciones = CargarReliquidaciones(configuracionProceso);
                int totalRegistros = reliquidacionVinculaciones.Count();
                if (totalRegistros > 0)
                {
                    _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P", "Inicia ejecución del proceso de reliquidaciones. ", 0, false);
                    // Configuration values are read as strings with the given defaults, so a
                    // missing setting yields 12 months back and a difference limit of 1.
                    int mesesAtras = Convert.ToInt32(Motor.LeerConfiguracion((int)MotorConfiguracion.RangoMesesRetroactivoDefaultAtrasMaximo, "12"));
                    configuracionProceso.LimiteDiferencia = Convert.ToDecimal(Motor.LeerConfiguracion((int)MotorConfiguracion.LimiteDiferencia, "1"));
                    // The cast requires FechaCorte to have a value; a null date throws and is
                    // reported through the catch block as status E.
                    configuracionProceso.CargoMatriz = this._liquidacionBD.ObtenerCargoMatriz((DateTime)configuracionProceso.FechaCorte);
                    int numeroProcesos = 1;
                    // TryParse writes 0 to numeroProcesos when the setting is missing or not
                    // numeric, and 0, like 1, leads to the sequential branch.
                    Int32.TryParse(ConfigurationManager.AppSettings["LiquidacionAsincronaCantidadProcesos"], out numeroProcesos);

                    if (numeroProcesos > 1)
                        EjecutarParallel(configuracion, configuracionProceso, reliquidacionVinculaciones, totalRegistros, numeroProcesos, mesesAtras);
                    else
                        Ejecutar(configuracion, configuracionProceso, reliquidacionVinculaciones, totalRegistros, mesesAtras);

                    // This line is reached only after every item has finished; errors inside
                    // individual items do not stop the run or change this final T status.
                    _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "T", "Terminado", 100, false);
                }
                else
                    _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "R", " No se encontro información para reliquidar.", 0, false);
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into an E status with the full exception text,
                // so the exception does not reach the caller.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "E", "[New]" + ex.ToString(), 0, false);
            }

        }

        /// <summary>
        /// Runs the items concurrently, up to numeroProcesos at a time, and reports progress after
        /// each one completes.
        /// </summary>
        private void EjecutarParallel(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso, List<ReliquidacionVinculacion> reliquidacionVinculaciones, int totalRegistros, int numeroProcesos, int mesesAtras)
        {
            int contador = 0;
            EVROLIN.HG.BD.Certificado certificado = Motor.Certificado;

            //Se crear un único caché para todos los procesos
            var cacheFormulacion = new Dictionary<string, FormulaLiqDs.FormulacionDataTable>();

            //Se realiza la configuración paralela con el número de procesos configurado
            ParallelOptions parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = numeroProcesos
            };

            // Once any item reports errors, this flag stays true, so every later progress message
            // says that errors exist.
            bool existenErrores = false;
            // IniciarEn is 1-based and the upper bound is exclusive: with IniciarEn = 1 and 10
            // records, indices 0 through 9 are processed.
            Parallel.For(configuracionProceso.IniciarEn - 1, totalRegistros, parallelOptions, (i) =>
            {
                ReliquidacionVinculacion reliquidacionVinculacion = reliquidacionVinculaciones[i];
                // Each iteration builds its own Motor from the captured certificate instead of
                // sharing the caller's instance.
                Motor motorLocal = new Motor(certificado);
                // A fresh copy of the configuration is built for each item, so whatever the item
                // processor changes on it does not reach other items.
                LiquidacionConfigE configuracionLocal = new LiquidacionConfigE(configuracion.dValorMaximo, configuracion.sMetodoVacAnualOMensual, configuracion.Palabra, configuracion.bAplicarDobleLimite, configuracion.sFechaAplicacionLimite, configuracion.sMensajeNeto, configuracion.sNoPropConcepto, configuracion.sSumaEgresos, configuracion.bVacacionesAnticiparPago, configuracion.NumDiasNoJustificados, configuracion.bBorrarVacDerecho, configuracion.iPeriodosAtras, configuracion.dDiasConfigurados, configuracion.esAnticipado, configuracion.bValidaDia31, configuracion.bContarDia31, configuracion.sConceptoDiasTP, configuracion.sConceptoValorTP, configuracion.sConceptoTiempoServicio, configuracion.dDecRedondeo, configuracion.dDecRedondeoVac, configuracion.dtConceptosSumTiempoServicio, configuracion.dtConceptosReiTiempoServicio, configuracion.bEstadoPorFormula, configuracion.esCtrlLiqInact, configuracion.esCtrlLiqInactRestric, configuracion.esCtrlValidaLimiteValorNovPer);
                using (LiquidarReliquidacionVinculacionPrc liquidarReliquidacionVinculacionPrc = new LiquidarReliquidacionVinculacionPrc(motorLocal, configuracionLocal, cacheFormulacion, "LIQUIDACIONRELIQUIDACION_TCL"))
                {
                    int cantidadErrores = liquidarReliquidacionVinculacionPrc.EjecutarReliquidacionVinculacion(configuracionProceso, reliquidacionVinculacion, mesesAtras);
                    if (cantidadErrores > 0) existenErrores = true;
                }
                motorLocal = null;

                // The lock keeps the read of contador, the status write and the increment
                // together, so the counts shown are sequential even though the items finish in any
                // order.
                lock (_procesoEstadoPrc)
                {
                    // The percentage uses integer division: the 3rd completion of 8 gives 300 / 8
                    // = 37. The counter starts at 0 for this run regardless of IniciarEn.
                    _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P", $"Liquidado reliquidación {reliquidacionVinculacion.NumVinculacion} ({contador + 1} de {totalRegistros}). {(existenErrores ? "Existen errores (Verifique mensajes)." : "Errores = 0")} ", (contador + 1) * 100 / totalRegistros, false);
                    contador++;
                }
            });
        }

        /// <summary>
        /// Runs the same work in a single loop on the caller's Motor, adding up error counts across
        /// items.
        /// </summary>
        private void Ejecutar(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso, List<ReliquidacionVinculacion> reliquidacionVinculaciones, int totalRegistros, int mesesAtras)
        {
            int contador = 0;
            var cacheFormulacion = new Dictionary<string, FormulaLiqDs.FormulacionDataTable>();
            int cantidadErrores = 0;
            for (int i = configuracionProceso.IniciarEn - 1; i < totalRegistros; i++)
            {
                ReliquidacionVinculacion reliquidacionVinculacion = reliquidacionVinculaciones[i];
                LiquidacionConfigE configuracionLocal = new LiquidacionConfigE(configuracion.dValorMaximo, configuracion.sMetodoVacAnualOMensual, configuracion.Palabra, configuracion.bAplicarDobleLimite, configuracion.sFechaAplicacionLimite, configuracion.sMensajeNeto, configuracion.sNoPropConcepto, configuracion.sSumaEgresos, configuracion.bVacacionesAnticiparPago, configuracion.NumDiasNoJustificados, configuracion.bBorrarVacDerecho, configuracion.iPeriodosAtras, configuracion.dDiasConfigurados, configuracion.esAnticipado, configuracion.bValidaDia31, configuracion.bContarDia31, configuracion.sConceptoDiasTP, configuracion.sConceptoValorTP, configuracion.sConceptoTiempoServicio, configuracion.dDecRedondeo, configuracion.dDecRedondeoVac, configuracion.dtConceptosSumTiempoServicio, configuracion.dtConceptosReiTiempoServicio, configuracion.bEstadoPorFormula, configuracion.esCtrlLiqInact, configuracion.esCtrlLiqInactRestric, configuracion.esCtrlValidaLimiteValorNovPer);
                using (LiquidarReliquidacionVinculacionPrc liquidarReliquidacionVinculacionPrc = new LiquidarReliquidacionVinculacionPrc(Motor, configuracionLocal, cacheFormulacion, "LIQUIDACIONRELIQUIDACION_TCL"))
                {
                    // The errors are accumulated, so each progress message shows the running total
                    // for the run so far.
                    cantidadErrores += liquidarReliquidacionVinculacionPrc.EjecutarReliquidacionVinculacion(configuracionProceso, reliquidacionVinculacion, mesesAtras);
                }
                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P", $"Liquidado reliquidación {reliquidacionVinculacion.NumVinculacion} ({contador + 1} de {totalRegistros}). Errores={cantidadErrores}", (contador + 1) * 100 / totalRegistros, false);
                contador++;
            }
        }

        /// <summary>
        /// Loads the rows selected by the filters in the process configuration into _liquidacionBD,
        /// then copies four fields from each row into a plain list; an empty result leads the
        /// caller to status R.
        /// </summary>
        private List<ReliquidacionVinculacion> CargarReliquidaciones(ConfiguracionProceso configuracionProceso)
        {
            this._liquidacionBD.CargarReLiqVinculaciones(configuracionProceso.Opcion, configuracionProceso.Lista, configuracionProceso.Erroneos, (int)configuracionProceso.Proceso, configuracionProceso.CodNomina, configuracionProceso.FechaCorte);
            List<ReliquidacionVinculacion> reliquidacionVinculaciones = this._liquidacionBD.TablaReLiqLista.Select(x => new ReliquidacionVinculacion
            {
                NumVinculacion = x.NumVinculacion,
                FechaIni = x.FechaIni,
                FechaFin = x.FechaFin,
                CodEmpleado = x.CodEmpleado
            }).ToList();

            return reliquidacionVinculaciones;
        }

        /// <summary>
        /// Toma las novedades del empleado y las baja a la tabla liqreliquidacionnovedad una vez se haya hecho el proceso de reliquidación
        /// </summary>
        public int CargarNovReliquidacion(string codNomina)
        {
            // A short-lived database helper is created and disposed for each call, independent of
            // the fields held by this instance.
            using (LiquidarReliquidacionBD liquidarReliquidacionBD = new LiquidarReliquidacionBD(Motor))
            {
                return liquidarReliquidacionBD.CargarNovReliquidacion(codNomina);
            }
        }

        /// <summary>
        /// Toma las novedades de la tabla liqreliquidacionnovedad una vez se haya hecho el proceso de reliquidación y las sube a la tabla noveemp
        /// </summary>
        public int DescargarNovReliquidacion(string codNomina)
        {
            // Same pattern as CargarNovReliquidacion: the returned integer comes straight from the
            // database helper.
            using (LiquidarReliquidacionBD liquidarReliquidacionBD = new LiquidarReliquidacionBD(Motor))
            {
                return liquidarReliquidacionBD.DescargarNovReliquidacion(codNomina);
            }
        }
    }
}
