/*
 * Works out the base salary for one benefit claim up to a given end date and returns it with the
 * periods it was drawn from. Labor-history rows are loaded through PrestacionEconomicaPrc, using
 * the connection of the employee's latest entity, and filtered to the requested range. They are
 * cached on the instance together with the claim code and range that produced them. A three-month
 * window over that cache decides whether a simple answer suffices. Otherwise a twelve-month
 * day-weighted average is used.
 */
using FendaNo.BD;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.PE.TO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class LiquidacionFactorDetallePrc : BasePrc
    {
        #region Globales

        /// <summary>
        /// Filled on the first call and reused by later calls on the same instance. Later calls
        /// reload it when they pass a different claim or date range.
        /// </summary>
        List<LiqVinculacionDet_TO> _liqVinculacionDetLista;
        /// <summary>
        /// Key of the cached list: a change in the claim code or either date forces a reload.
        /// </summary>
        decimal _codPrestacionEconomicaCargada;
        DateTime _fechaIniCargada;
        DateTime _fechaFinCargada;

        #endregion Globales

        #region Constructor

        public LiquidacionFactorDetallePrc(Motor motor) : base(motor)
        {
        }

        #endregion Constructor

        #region Metodos


        /// <summary>
        /// Retorna el basico promedio de los ultimos 90 días o 12 meses
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public Tuple<decimal, IEnumerable<LiqVinculacionDet_TO>> ObtenerBasicoPromedio(decimal codPrestacionEconomica, DateTime fechaIni, DateTime fechaFin)
        {
            decimal basicoPromedio = default(decimal);
            IEnumerable<LiqVinculacionDet_TO> liqVinculacionDetLista;

            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);

            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            var lstEmpleados = new List<decimal> { prestacionEconomica.CODEMPLEADO };
            // The entity and connection string are looked up on every call, even when the cached
            // list is reused.
            decimal codEntidad = procesoPrestacionPrc.ObtenerUltimaEntidad(lstEmpleados);
            var cadenaConexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            // Reload when nothing is cached, the cache is empty, or the claim or range differ from
            // the ones it was built for.
            if (_liqVinculacionDetLista == null || !_liqVinculacionDetLista.Any()
                || _codPrestacionEconomicaCargada != codPrestacionEconomica || _fechaIniCargada != fechaIni || _fechaFinCargada != fechaFin)
            {
                var lstHistoriaLab = prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);

                // Only rows with ESNOVEDADVINCULACION equal to "N" that overlap the range count.
                // An open-ended row counts when it starts by fechaFin. Without any such row the
                // call throws ApplicationException.
                if (lstHistoriaLab == null || !lstHistoriaLab.Any(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin && (x.FECHAFIN != null && (x.FECHAFIN.Value >= fechaIni) || x.FECHAFIN == null)))
                    throw new System.ApplicationException("No fue posible cargar la información de planta en el rango de fechas del " + fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

                lstHistoriaLab = lstHistoriaLab.Where(x => x.ESNOVEDADVINCULACION == "N" && x.FECHAINI.Value <= fechaFin && (x.FECHAFIN != null && (x.FECHAFIN.Value >= fechaIni) || x.FECHAFIN == null)).OrderBy(x => x.FECHAINI.Value).ToList();
                // Open ends become fechaFin and a missing BASICO becomes 0, so every cached row
                // has a closed range and an amount.
                _liqVinculacionDetLista = lstHistoriaLab.Select(x => new LiqVinculacionDet_TO()
                {
                    FECHAINI = x.FECHAINI.Value,
                    FECHAFIN = x.FECHAFIN ?? fechaFin,
                    BASICO = x.BASICO ?? 0,
                    BASICOENCARGO = x.BASICOENCARGO,
                }).ToList();
                _codPrestacionEconomicaCargada = codPrestacionEconomica;
                _fechaIniCargada = fechaIni;
                _fechaFinCargada = fechaFin;
            }

            // The window is three calendar months ending on fechaFin: an end on the 15th gives a
            // start on the 16th three months earlier.
            var fechaIni90Dias = fechaFin.AddMonths(-3).AddDays(1);
            liqVinculacionDetLista = _liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni90Dias);

            if (liqVinculacionDetLista == null || !liqVinculacionDetLista.Any())
                throw new System.ApplicationException("No se encontró información de los ultimos 3 meses");

            // The latest-starting row is taken from the whole cached list. The three-month value
            // below is a plain average per row with no day weighting. Equal values mean the amount
            // did not change across those rows, so that amount is used directly.
            var BasicoPromedioLiquidacion = _liqVinculacionDetLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO; // Básico de la última asignación en los ultimos tres meses
            var BasicoPromedioAux = liqVinculacionDetLista.Average(x => x.BASICO); // Promedio básico de los ultimos tres meses

            if (BasicoPromedioAux == BasicoPromedioLiquidacion)
            {
                basicoPromedio = BasicoPromedioLiquidacion;
                liqVinculacionDetLista = liqVinculacionDetLista;
            }
            else
            {
                // Twelve-month fallback: rows are clipped to the window, each adds days × BASICO /
                // 30, and the sum is scaled by 30 / total days, giving a day-weighted average.
                // Example: 120 days at 1000 and 240 days at 1300 give 4000 + 10400 = 14400, and 30
                // × 14400 / 360 = 1200.
                var fechaIni360Dias = fechaFin.AddMonths(-12).AddDays(1);
                var tempListaLiqVinculacionDetLista = _liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni360Dias);
                if (tempListaLiqVinculacionDetLista == null || !tempListaLiqVinculacionDetLista.Any())
                    throw new System.ApplicationException("No se encontró información de los ultimos 12 meses");

                var tempUltima365DiasNO = tempListaLiqVinculacionDetLista.Select(x => new
                {
                    FECHAINI = x.FECHAINI < fechaIni360Dias ? fechaIni360Dias : x.FECHAINI,
                    FECHAFIN = x.FECHAFIN > fechaFin ? fechaFin : x.FECHAFIN,
                    BASICO = x.BASICO,
                });

                BasicoPromedioAux = 0;
                int dias = 0;
                int totalDias = 0;
                foreach (var fecha in tempUltima365DiasNO)
                {
                    dias = Fecha_TO.DiferenciaDias(fecha.FECHAINI, fecha.FECHAFIN);
                    BasicoPromedioAux += (dias * fecha.BASICO) / 30;
                    totalDias += dias;
                }

                // When no days were counted the result is 0.
                if (totalDias != 0)
                    basicoPromedio = (decimal)(30 * BasicoPromedioAux) / (decimal)totalDias;
                else
                    basicoPromedio = default(decimal);
                // The returned rows are the unclipped ones, not the clipped copies used for the
                // average.
                liqVinculacionDetLista = tempListaLiqVinculacionDetLista;
            }

            var dt = new Tuple<decimal, IEnumerable<LiqVinculacionDet_TO>>(basicoPromedio, liqVinculacionDetLista);
            return dt;
        }

        #endregion
    }
}
