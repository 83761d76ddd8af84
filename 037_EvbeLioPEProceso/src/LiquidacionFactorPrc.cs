/*
 * Reads and writes liquidation-factor records for an economic benefit request, and works out the
 * date ranges and payroll data used to liquidate it. Each public method delegates to
 * LiquidacionFactorBD or LiquidacionFactorDetalleBD, which share the Motor passed to the
 * constructor. Several methods also open short-lived helper processes on the same Motor to look up
 * the request, the service time or the benefit. Seleccionar fills the public properties and
 * Existe, while the other methods return results directly or through ref parameters. Dispose
 * releases the two data-access objects.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static EvbeLio.PE.BD.LiquidacionFactorDs;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class LiquidacionFactorPrc : IDisposable
    {
        #region Atributos contrato SN

        /// <summary>
        /// The four collaborators are created once in the constructor around the same Motor, and
        /// only the two data-access objects are released in Dispose.
        /// </summary>
        EVROLIN.HG.BD.Motor motor;
        ClasesGeneralesPrc prcClasesGenerales;
        LiquidacionFactorBD bdLiquidacionFactor;
        LiquidacionFactorDetalleBD bdLiquidacionFactorDetalle;

        #endregion

        #region Propiedades contrato SN

        public bool Existe { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodMetodoCalculo { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }

        #endregion




        #region Constructor contrato SN

        public LiquidacionFactorPrc(Motor motor)
        {
            this.motor = motor;
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            this.bdLiquidacionFactor = new LiquidacionFactorBD(motor);
            this.bdLiquidacionFactorDetalle = new LiquidacionFactorDetalleBD(motor);
        }

        #endregion

        #region Métodos públicos contrato SN

        public void Seleccionar(decimal codPrestacionEconomica)
        {
            bdLiquidacionFactor.Seleccionar(codPrestacionEconomica, true);
            LiquidacionFactor_TPEDataTable dts = (LiquidacionFactor_TPEDataTable)bdLiquidacionFactor.DataSource;
            // Exactly one row is required; with zero or several rows Existe becomes false and the
            // other properties keep whatever values they held before.
            if (dts.Rows.Count == 1)
            {
                LiquidacionFactor_TPERow dr = (LiquidacionFactor_TPERow)dts.Rows[0];
                CodPrestacionEconomica = dr.CodPrestacionEconomica;
                CodMetodoCalculo = dr.CodMetodoCalculo;
                FechaIni = dr.FechaIni;
                FechaFin = dr.FechaFin;
                Existe = true;
            }
            else
                Existe = false;
        }
        public void Insertar(decimal codPrestacionEconomica, decimal codMetodoCalculo, DateTime fechaIni, DateTime fechaFin)
        {
            bdLiquidacionFactor.Insertar(codPrestacionEconomica, codMetodoCalculo, fechaIni, fechaFin);
        }

        public void Eliminar(decimal codPrestacionEconomica)
        {
            bdLiquidacionFactor.Eliminar(codPrestacionEconomica);
        }
        public void EliminarMensajes(decimal codPrestacionEconomica)
        {
            bdLiquidacionFactor.EliminarMensajes(codPrestacionEconomica);
        }

        public IDbCommand CargarNominasHistoricas(decimal codPrestacionEconomica, string codConcepto, string anio, string mes, string cantidadNominasAtras)
        {
            using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
            {
                prcSolicitarPrestacion.Seleccionar(codPrestacionEconomica);
                // Both branches need the employee code of the request, so a missing request stops
                // the load before any query runs.
                if (!prcSolicitarPrestacion.Existe) throw new ApplicationException("No fue posible cargar la información de la solicitud.");
                // A null or empty concept is sent as DBNull.Value instead of as a string.
                object codConceptoLocal = DBNull.Value;
                if (!string.IsNullOrEmpty(codConcepto))
                    codConceptoLocal = codConcepto;
                string tiposConceptoNominaHistorica = prcClasesGenerales.Configuracion(Config.TiposConceptoNominasHistoricas, "I,D");
                // Each configured type is bound as its own parameter, so the default "I,D" gives
                // 'I' and 'D'. Spaces around the commas are kept in the values.
                List<string> tiposConcepto = tiposConceptoNominaHistorica.Split(',').ToList();

                // A numeric anio selects one payroll period; anything else, including null or
                // empty text, switches to the most recent payroll periods inside the service time.
                if (Validar.EsNumero(anio))
                {
                    // The period code is the text of anio followed directly by mes, with no
                    // separator or padding added.
                    string codNomina = anio + mes;
                    return bdLiquidacionFactor.CargarNominaHistorica(prcSolicitarPrestacion.CodEmpleado, codConceptoLocal, codNomina, string.Join(",", tiposConcepto));
                }
                else
                {
                    using (TiempoServicioPrc prcTiempoServicio = new TiempoServicioPrc(motor))
                    {
                        prcTiempoServicio.Seleccionar(codPrestacionEconomica);
                        // Base liquidation rows are loaded for the employee between the start and
                        // end dates of the service time.
                        bdLiquidacionFactorDetalle.CargarLiquidacionBase(prcSolicitarPrestacion.CodEmpleado, prcTiempoServicio.FechaIni, prcTiempoServicio.FechaFin);
                        var liquidacionBase = (LiquidacionBaseDataTable)bdLiquidacionFactorDetalle.DataSourceLiquidacionBase;
                        var liquidacionBaseOrd = liquidacionBase.AsEnumerable().OrderByDescending(p => (DateTime)p["FechaIni"]);
                        // Rows are sorted newest first by FechaIni, so Take keeps the most recent
                        // periods. For example, cantidadNominasAtras "3" over five rows yields the
                        // three latest codes, each wrapped in single quotes and joined by commas.
                        // Convert.ToInt32 throws when the count is non-numeric text.
                        List<string> listaCodNomina = liquidacionBaseOrd.Take(Convert.ToInt32(cantidadNominasAtras)).Select(p => "'" + p["CodNomina"].ToString() + "'").ToList();
                        // With no rows the list falls back to a single empty quoted code, so the
                        // query is not given an empty list.
                        string codNominas = "''";
                        if (listaCodNomina.Count > 0)
                            codNominas = string.Join(",", listaCodNomina);
                        return bdLiquidacionFactor.CargarNominasHistoricas(prcSolicitarPrestacion.CodEmpleado, codConceptoLocal, codNominas, string.Join(",", tiposConcepto));
                    }
                }
            }
        }

        public void ObtenerFechasLiquidacion(decimal codPrestacionEconomica, EnumMetodoCalculo metodoCalculo, ref DateTime fechaIni, ref DateTime fechaFin)
        {
            using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
            {
                // Uses SeleccionarSimple rather than Seleccionar, and a missing request throws
                // before either ref date is touched.
                prcSolicitarPrestacion.SeleccionarSimple(codPrestacionEconomica);
                if (!prcSolicitarPrestacion.Existe) throw new ApplicationException("No fue posible cargar la información de la solicitud.");
                switch (metodoCalculo)
                {
                    case EnumMetodoCalculo.Ultimo_Salario:
                        var fecha = bdLiquidacionFactorDetalle.ObtenerUltimaFechaLiquidacion(prcSolicitarPrestacion.CodEmpleado);
                        // When the returned date is DateTime.MinValue the ref dates are left
                        // unchanged; otherwise the range runs from the first day of that date's
                        // month to the date itself.
                        if (fecha != DateTime.MinValue)
                        {
                            fechaIni = new DateTime(fecha.Year, fecha.Month, 1);
                            fechaFin = fecha;
                        }
                        break;
                    case EnumMetodoCalculo.Promedio_Anualidad:
                        //Debe tomar los últimos 12 meses a partir de la fecha de estatus, si no la tiene tomará la fecha de la solicitud 
                        DateTime fechaReferencia;
                        // Example: a reference date in March gives fechaIni on March 1 of the
                        // previous year, and adding eleven months gives fechaFin on the last day
                        // of February of the reference year, covering twelve whole months;
                        // DaysInMonth handles a leap-year February.
                        if (!prcSolicitarPrestacion.IsFechaStatusNull) fechaReferencia = prcSolicitarPrestacion.FechaStatus.AddMonths(-12);
                        else fechaReferencia = prcSolicitarPrestacion.FechaSolicitud.AddMonths(-12);
                        fechaIni = new DateTime(fechaReferencia.Year, fechaReferencia.Month, 1);
                        fechaReferencia = fechaReferencia.AddMonths(11);
                        fechaFin = new DateTime(fechaReferencia.Year, fechaReferencia.Month, DateTime.DaysInMonth(fechaReferencia.Year, fechaReferencia.Month));
                        break;
                    default:
                        // Any calculation method other than the two handled cases is rejected.
                        throw new ApplicationException("Método de cálculo no soportado.");
                }
            }
        }

        ///<summary>
        /// Obtiene las fechas para calcular el tiempo de servicio. Las fechas son tomadas de TiempoServicio
        /// excepto para el caso de cesantias retroactivas en la cual se le resta el último año a la fecha
        /// fin; esto es para simplificar el cálculo del promedio salarial.
        /// </summary>
        public void ObtenerFechasLiquidacion2(decimal codPrestacionEconomica, ref DateTime fechaIni, ref DateTime fechaFin)
        {
            using (TiempoServicioPrc prcTiempoServicio = new TiempoServicioPrc(motor))
            {
                prcTiempoServicio.Seleccionar(codPrestacionEconomica);
                // Without a service-time record neither date can be set, so the method throws.
                if (!prcTiempoServicio.Existe) throw new ApplicationException("No fue posible cargar la información de tiempos para definir las fechas.");
                fechaIni = prcTiempoServicio.FechaIni;
                fechaFin = prcTiempoServicio.FechaFin;

                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
                {
                    PrestacionEconomica_MPE prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);

                    // The regime is looked up for the employee of the benefit, and a null result
                    // throws instead of falling back to the service-time dates.
                    decimal? codRegimenCesantias = prcPrestacionEconomica.ObtenerCodRegimenCesantias(prestacionEconomica.CODEMPLEADO);
                    if (!codRegimenCesantias.HasValue) throw new ApplicationException("No se pudo obtener el regimen de cesantías que aplica al docente");
                    // For regime code 2 the start becomes the day after fechaFin minus one year,
                    // so a fechaFin on June 30 gives July 1 of the previous year. A start on day
                    // 31 or February 29 moves one more day, so a fechaFin on December 30 gives
                    // January 1 of fechaFin's year. Other regimes keep the service-time start.
                    if (codRegimenCesantias.Value == 2m)
                    {
                        fechaIni = fechaFin.AddYears(-1).AddDays(1);
                        if (fechaIni.Day == 31 || (fechaIni.Month == 2 && fechaIni.Day == 29))
                            fechaIni = fechaIni.AddDays(1);
                    }
                }
            }

        }

        public decimal ObtenerSalarioBase(decimal codPrestacionEconomica)
        {
            // The salary-base factor code comes from configuration with an empty default, and is
            // then read through the same query as ObtenerValorFactorSalarial.
            string codFactorSalarioBase = prcClasesGenerales.Configuracion(Config.CodFactorSalarioBase, "");
            return bdLiquidacionFactor.ObtenerValorFactorSalarial(codPrestacionEconomica, codFactorSalarioBase);
        }

        public decimal ObtenerValorFactorSalarial(decimal codPrestacionEconomica, string codFactor)
        {
            return bdLiquidacionFactor.ObtenerValorFactorSalarial(codPrestacionEconomica, codFactor);
        }

        #endregion

        #region Destructor contrato CN
        /// <summary>
        /// With disposing true both data-access objects are disposed, and the references are
        /// cleared in either case; the public Dispose always passes true.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdLiquidacionFactor.Dispose();
                this.bdLiquidacionFactorDetalle.Dispose();
            }
            this.bdLiquidacionFactor = null;
            this.bdLiquidacionFactorDetalle = null;

        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion

    }
}
