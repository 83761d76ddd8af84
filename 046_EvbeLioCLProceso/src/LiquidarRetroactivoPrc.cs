using EvbeLio.CL.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Runs the retroactive settlement over every loaded record and keeps a process-status log row
    /// up to date. The status codes written here are "P" while running, "T" on completion and "E"
    /// on failure.
    /// </summary>
    public class LiquidarRetroactivoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private EVROLIN.HG.Proceso.ProcesoEstadoPrc _procesoEstadoPrc;
        private BD.LiquidacionBD _liquidacionBD;

        public LiquidarRetroactivoPrc(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            _procesoEstadoPrc = new EVROLIN.HG.Proceso.ProcesoEstadoPrc(motor);
            _liquidacionBD = new BD.LiquidacionBD(motor);
        }

        /// <summary>
        /// Only a disposing call releases the status and database helpers. The fields are cleared
        /// either way before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                _procesoEstadoPrc.Dispose();
                _liquidacionBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _liquidacionBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ejecuta el proceso de la liquidación de retroactivos
        /// </summary>
        /// <param name="configuracion">Parametros de la liquidación</param>
        /// <param name="configuracionProceso">Configuración almacenada en la tabla general de procesos</param>
        public void EjecutarRetroactivos(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso)
        {
            // Every failure ends here as status "E" with the full exception text and is not
            // rethrown. This covers a refused permission, a non-numeric configuration value, a bad
            // FechaCorte and an exception from any record. Callers only see the outcome in the
            // status log.
            try
            {
                Motor.Seguridad.Permiso("Liquidar", "E");
                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P", "Inicia ejecución del proceso de retroactivos. ", 0, false);

                var retroactivoVinculaciones = CargarRetroactivos(configuracionProceso);

                var totalRegistros = retroactivoVinculaciones.Count;

                // With no records the method goes straight to status "T" without reading any
                // limits.
                if (totalRegistros > 0)
                {
                    // If the stored value is not numeric, Convert throws and control lands in the
                    // catch below.
                    int mesesAtras = Convert.ToInt32(Motor.LeerConfiguracion((int)MotorConfiguracion.RangoMesesRetroactivoDefaultAtrasMaximo, "12"));
                    configuracionProceso.LimiteDiferencia = Convert.ToDecimal(Motor.LeerConfiguracion((int)MotorConfiguracion.LimiteDiferencia, "1"));

                    // FechaCorte must hold a boxed DateTime; null or another type fails the cast.
                    configuracionProceso.CargoMatriz = _liquidacionBD.ObtenerCargoMatriz((DateTime)configuracionProceso.FechaCorte);
                    
                    bool guardarAgrupandoValores = Motor.LeerConfiguracion((int)MotorConfiguracionPsg.AgruparValoresTablaTemporal, "S") == "S";

                    int cantidadHilos = 1;
                    // When the setting is missing or not an integer, TryParse sets cantidadHilos
                    // to 0. Any value of 1 or less runs the sequential path.
                    int.TryParse(ConfigurationManager.AppSettings["LiquidacionAsincronaCantidadProcesos"], out cantidadHilos);

                    using (var pensionPrc = new PensionLiquidacionPrc(Motor))
                    {
                        // Pensioner data is loaded once before either path and stored on
                        // configuracionProceso for every record of this run.
                        configuracionProceso.InfoGeneralPensionados = pensionPrc.CargarInformacionGeneralPensionados();
                    }

                    if (cantidadHilos > 1)
                        EjecutarParallel(configuracion, configuracionProceso, retroactivoVinculaciones, totalRegistros, cantidadHilos, mesesAtras, guardarAgrupandoValores);
                    else
                        Ejecutar(configuracion, configuracionProceso, retroactivoVinculaciones, totalRegistros, mesesAtras, guardarAgrupandoValores);

                }
                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "T", "[New]Terminado", 100, false);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "E", "[New]" + ex.ToString(), 0, false);
            }
        }

        /// <summary>
        /// Ejecuta el proceso de liquidacion de Nomina de retroactivos de forma Asincrona
        /// </summary>
        /// <param name="configuracion">Parametros para la generación de la nomina</param>
        /// <param name="configuracionProceso">Configuración desde la GeneralProceso</param>
        /// <param name="retroactivoVinculaciones">Lista Retroactivo a liquidar</param>
        /// <param name="totalRegistros">Cantidad de elementos de la Liquidación</param>
        /// <param name="numeroProcesos">Configuración de Cantidad de Procesos Asincronos a ejecutar</param>
        /// <param name="mesesAtras">Cantidad máxima de meses hacia atrás del retroactivo</param>
        /// <param name="guardarAgrupandoValores">Si se guardan los valores de manera agrupada tanto la tabla temporal como la definitiva(T105_Valores)</param>
        private void EjecutarParallel(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso,
            List<RetroactivoVinculacion> retroactivoVinculaciones, int totalRegistros, int numeroProcesos, int mesesAtras,
            bool guardarAgrupandoValores)
        {
            int contador = 0;
            var certificado = Motor.Certificado;
            // Creación del CacheFormulacion que será compartido entre todos los Motores que Ejecuten la formulación para una liquidación
            var cacheFormulacion = new Dictionary<string, BD.FormulaLiqDs.FormulacionDataTable>();
            ParallelOptions opciones = new ParallelOptions { MaxDegreeOfParallelism = numeroProcesos };
            bool existenErrores = false;
            // IniciarEn is a 1-based position, so IniciarEn 1 starts at index 0. A start at or
            // past totalRegistros runs nothing. An exception in any iteration stops further
            // iterations and surfaces as an AggregateException in the caller's catch.
            Parallel.For(configuracionProceso.IniciarEn - 1, totalRegistros, opciones,
            i =>
            {
                var retroactivo = retroactivoVinculaciones[i];

                // Each iteration builds its own Motor from the certificate instead of using the
                // instance Motor.
                var motor = new EVROLIN.HG.BD.Motor(certificado);

                // Creación de la configuración por cada registro dentro de la asincronia
                LiquidacionConfigE configuracionNueva = new LiquidacionConfigE(configuracion.dValorMaximo,
                        configuracion.sMetodoVacAnualOMensual, configuracion.Palabra,
                        configuracion.bAplicarDobleLimite, configuracion.sFechaAplicacionLimite,
                        configuracion.sMensajeNeto, configuracion.sNoPropConcepto, configuracion.sSumaEgresos,
                        configuracion.bVacacionesAnticiparPago, configuracion.NumDiasNoJustificados,
                        configuracion.bBorrarVacDerecho, configuracion.iPeriodosAtras, configuracion.dDiasConfigurados, configuracion.esAnticipado,
                        configuracion.bValidaDia31, configuracion.bContarDia31, configuracion.sConceptoDiasTP,
                        configuracion.sConceptoValorTP, configuracion.sConceptoTiempoServicio, configuracion.dDecRedondeo, configuracion.dDecRedondeoVac,
                        configuracion.dtConceptosSumTiempoServicio, configuracion.dtConceptosReiTiempoServicio,
                        configuracion.bEstadoPorFormula, configuracion.esCtrlLiqInact, configuracion.esCtrlLiqInactRestric, configuracion.esCtrlValidaLimiteValorNovPer);

                // Ejecución de liquidacionNomina con la creación y eliminación de los objetos que serían requeridos para una liquidación
                using (var retroactivoPrc = new LiquidarRetroactivoVinculacionPrc(motor, configuracionNueva, cacheFormulacion, "LIQUIDACIONRETROACTIVO_TCL"))
                {
                    int cantidadError = retroactivoPrc.EjecutarRetroactivoVinculacion(configuracionProceso, retroactivo, mesesAtras, guardarAgrupandoValores);

                    // Only a flag is kept here. The parallel messages therefore say whether any
                    // error has happened so far, not how many.
                    if (cantidadError > 0)
                        existenErrores = true;
                }

                motor = null;

                // The lock keeps the message, the percentage and the increment of contador
                // together. Messages follow completion order, not list order.
                lock (_procesoEstadoPrc)
                {
                    // The percentage uses integer division: the 3rd of 8 records reports 37, the
                    // last reports 100. contador counts records handled in this run, so with
                    // IniciarEn 5 on 10 records the last message reads "6 de 10" at 60.
                    _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P",
                        string.Format("Liquidado retroactivo {0} ({1} de {2}). {3} ",
                            retroactivo.NumVinculacion, contador + 1, totalRegistros, existenErrores ? "Existen errores (Verifique mensajes)." : "Errores = 0"), (((contador + 1) * 100) / totalRegistros), false);
                    contador++;
                }
            });
        }

        /// <summary>
        /// Ejecuta el proceso de liquidacion de Nomina de retroactivos de forma Sincrona
        /// </summary>
        /// <param name="configuracion">Parametros para la generación de la nomina</param>
        /// <param name="configuracionProceso">Configuración desde la GeneralProceso</param>
        /// <param name="retroactivoVinculaciones">Lista Retroactivo a liquidar</param>
        /// <param name="totalRegistros">Cantidad de elementos de la Liquidación</param>
        /// <param name="mesesAtras">Cantidad máxima de meses hacia atrás del retroactivo</param>
        /// <param name="guardarAgrupandoValores">Si se guardan los valores de manera agrupada tanto la tabla temporal como la definitiva(T105_Valores)</param>
        private void Ejecutar(LiquidacionConfigE configuracion, ConfiguracionProceso configuracionProceso, List<RetroactivoVinculacion> retroactivoVinculaciones, int totalRegistros, int mesesAtras, bool guardarAgrupandoValores)
        {
            int contador = 0;
            var cacheFormulacion = new Dictionary<string, BD.FormulaLiqDs.FormulacionDataTable>();
            int cantidadError = 0;
            // The loop uses the same 1-based start as the parallel path. IniciarEn below 1 gives a
            // negative index and throws.
            for (int i = configuracionProceso.IniciarEn - 1; i < totalRegistros; i++)
            {
                var retroactivo = retroactivoVinculaciones[i];

                // Creación de la configuración
                LiquidacionConfigE configuracionNueva = new LiquidacionConfigE(configuracion.dValorMaximo,
                        configuracion.sMetodoVacAnualOMensual, configuracion.Palabra,
                        configuracion.bAplicarDobleLimite, configuracion.sFechaAplicacionLimite,
                        configuracion.sMensajeNeto, configuracion.sNoPropConcepto, configuracion.sSumaEgresos,
                        configuracion.bVacacionesAnticiparPago, configuracion.NumDiasNoJustificados,
                        configuracion.bBorrarVacDerecho, configuracion.iPeriodosAtras, configuracion.dDiasConfigurados, configuracion.esAnticipado,
                        configuracion.bValidaDia31, configuracion.bContarDia31, configuracion.sConceptoDiasTP,
                        configuracion.sConceptoValorTP, configuracion.sConceptoTiempoServicio, configuracion.dDecRedondeo, configuracion.dDecRedondeoVac,
                        configuracion.dtConceptosSumTiempoServicio, configuracion.dtConceptosReiTiempoServicio,
                        configuracion.bEstadoPorFormula, configuracion.esCtrlLiqInact, configuracion.esCtrlLiqInactRestric, configuracion.esCtrlValidaLimiteValorNovPer);

                // Ejecución de liquidacionNomina con la creación y eliminación de los objetos que serían requeridos para una liquidación
                using (var retroactivoPrc = new LiquidarRetroactivoVinculacionPrc(Motor, configuracionNueva, cacheFormulacion, "LIQUIDACIONRETROACTIVO_TCL"))
                {
                    // Errors are summed here, so each message shows the running total for the run.
                    cantidadError += retroactivoPrc.EjecutarRetroactivoVinculacion(configuracionProceso, retroactivo, mesesAtras, guardarAgrupandoValores);
                }

                _procesoEstadoPrc.EstadoSet(configuracionProceso.CodProceso, "P", string.Format("Liquidado retroactivo {0} ({1} de {2}). Errores = {3}. ",
                            retroactivo.NumVinculacion, contador + 1, totalRegistros, cantidadError), (((contador + 1) * 100) / totalRegistros), false);
                contador++;
            }
        }

        /// <summary>
        /// Obtiene la lista de retroactivos de la BD
        /// </summary>
        /// <param name="configuracionProceso">Configuración desde la GeneralProceso</param>
        /// <returns>Lista de objetos con la configuración del retroactivoVinculación</returns>
        private List<RetroactivoVinculacion> CargarRetroactivos(ConfiguracionProceso configuracionProceso)
        {
            // Carga los elementos de Retroactivo
            _liquidacionBD.CargarRetroActivoVinculaciones(configuracionProceso.Opcion, configuracionProceso.Lista, (DateTime)configuracionProceso.FechaCorte, configuracionProceso.Erroneos,
                       (int)configuracionProceso.Proceso, configuracionProceso.CodNomina);

            // Only the record number and its date range are carried over from the loaded table.
            var retroactivoVinculaciones = _liquidacionBD.TablaRetroActivoLista.Select(x => new RetroactivoVinculacion()
            {
                NumVinculacion = x.NumVinculacion,
                FechaIni = x.FechaIni,
                FechaFin = x.FechaFin
            }).ToList();

            return retroactivoVinculaciones;
        }
    }
}
