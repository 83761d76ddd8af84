using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using LinqKit;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;
using PrestacionPrevias_VPE = EvbeLio.PE.Modelo.PrestacionPrevias_VPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Homologa tipo prestacion
        /// </summary>
        public List<decimal> ObtenerHomologacionTipoPres(List<decimal> listTipoPrestacion)
        {
            // The outer source is an in-memory list, so this join runs in memory over the whole
            // TipoPrestacionOT_MPE table. Input values with no homologue are dropped, and
            // duplicate inputs give duplicate results.
            return (from l in listTipoPrestacion
                    join tp in _contexto.TipoPrestacionOT_MPE on l equals tp.CODHOMOLOGO
                    select tp.CODTIPOPRESTACION).ToList();
        }

        /// <summary>
        /// Selecciona ultimo proceso
        /// </summary>
        public ProcesoPrestacionOT_MPE SeleccionarUltimoProcesoPrestacion(decimal codPrestacion)
        {
            // "Latest" means the highest CODPROCESOPRESTACION. This returns null when the benefit
            // has no process.
            var procesoPrestacion = _contexto.ProcesoPrestacionOT_MPE
                                .Where(x => x.CODPRESTACION == codPrestacion)
                                .OrderByDescending(x => x.CODPROCESOPRESTACION)
                                .FirstOrDefault();
            return procesoPrestacion;
        }

        /// <summary>
        /// Obtiene la prestación previa por código de prestación económica y tipo
        /// </summary>
        public PrestacionPrevias_VPE SeleccionarPrestacionPreviaOT(decimal codPrestacionRef, string tipo)
        {
            // There is no ordering, so if several rows match, which one is returned is not fixed.
            // This returns null when none match.
            var valor = _contexto.PrestacionPrevias_VPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionRef && x.TIPO == tipo)
                .FirstOrDefault();
            return valor;
        }

        /// <summary>
        /// Reemplaza el capital fallecido en PrestacionFalloCapital_MPE
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del pensionado</param>
        /// <param name="codPrestacion">Código de prestación económica en OT</param>
        /// <param name="capital">Lista de registros a insertar</param>
        public void InsertarPrestacionFalloCapital(decimal numVinculacion, decimal codPrestacion, List<PrestacionFalloCapital_MPE> capital)
        {
            try
            {
                using (var transaccion = _contexto.Database.BeginTransaction())
                {
                    // Verificar si ya existen registros para esta prestación y vinculación
                    var existeRegistro = _contexto.PrestacionFalloCapital_MPE
                        .Any(x => x.NUMVINCULACION == numVinculacion && x.CODPRESTACION == codPrestacion);

                    if (existeRegistro)
                    {
                        // Si existen, eliminar los registros antiguos
                        _contexto.PrestacionFalloCapital_MPE
                            .RemoveRange(_contexto.PrestacionFalloCapital_MPE
                                .Where(x => x.NUMVINCULACION == numVinculacion && x.CODPRESTACION == codPrestacion));
                        // The delete is saved before the insert and in a separate call, within the
                        // same transaction, so a failed insert leaves the old rows in place.
                        _contexto.SaveChanges();
                    }

                    // Insertar la nueva colección de registros
                    _contexto.PrestacionFalloCapital_MPE.AddRange(capital);
                    // Rows in capital are added as given, whatever their NUMVINCULACION and
                    // CODPRESTACION. An empty list leaves no rows for this pair.
                    _contexto.SaveChanges();
                    transaccion.Commit();
                }
            }
            catch (Exception ex)
            {
                // Callers get only the message text; the original exception is not attached.
                throw new Exception($"Error insertando capital: {ex.Message}");
            }
        }

        /// <summary>
        /// Selecciona liquidaciones para capital fallecido con prorrateo mensual
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del pensionado</param>
        /// <param name="codPrestacion">Código de prestación económica</param>
        /// <param name="fechaIni">Fecha inicio de vínculo asistencial</param>
        /// <param name="fechaFin">Fecha fin de vínculo asistencial (Fecha_Fallecimiento)</param>
        /// <param name="coleccionConcepto">Código de colección para filtrar conceptos (ej: "GENCAPITAL")</param>
        /// <param name="mesesFiltro">Meses a filtrar (ej: new int[] { 11, 12, 13 }). Si es null, obtiene todos los meses del período</param>
        /// <returns>Lista con capital prorrateado</returns>
        public List<PrestacionFalloCapital_MPE> SeleccionarLiquidacionCapital(decimal numVinculacion, decimal codPrestacion, DateTime fechaIni, DateTime fechaFin, string coleccionConcepto, int[] mesesFiltro = null)
        {
            // Si la fecha de fin no es fin de mes, ampliar al final del mes para incluir todas las liquidaciones del mes
            if (!EsFinDeMes(fechaFin))
            {
                // The result is midnight of the last day, so only liquidations dated at midnight
                // on that day pass the upper bound.
                int ultimoDiaDelMes = DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month);
                fechaFin = new DateTime(fechaFin.Year, fechaFin.Month, ultimoDiaDelMes);
            }

            // PASO 1: Obtener todas las liquidaciones del período para los conceptos de la colección
            var todosLosMesesDelPeriodo = (from li in _contexto.Liquidacion_MCL
                                            join cc in _contexto.ColeccionConcepto_MCL on coleccionConcepto equals cc.CODCOLECCION
                                            where li.NUMVINCULACION == numVinculacion
                                                && li.FECHA >= fechaIni
                                                && li.FECHA <= fechaFin
                                                && li.CODCONCEPTO == cc.CODCONCEPTO
                                            select new
                                            {
                                                // Each liquidation appears once per collection row
                                                // with its concept, so a concept listed twice in the
                                                // collection is returned twice.
                                                NUMVINCULACION = li.NUMVINCULACION,
                                                FECHA = li.FECHA,
                                                VALOR = li.VALOR,
                                                CODCONCEPTO = li.CODCONCEPTO
                                            }).ToList();

            // PASO 2: Filtrar por meses si se especificaron
            var datosFiltrados = todosLosMesesDelPeriodo;
            if (mesesFiltro != null && mesesFiltro.Length > 0)
            {
                // This matches the month number only, so 11 selects November of every year in the
                // period.
                datosFiltrados = todosLosMesesDelPeriodo.Where(x => mesesFiltro.Contains(x.FECHA.Month)).ToList();
            }

            // PASO 3: Convertir a PrestacionFalloCapital_MPE con prorrateo
            var listConcepto = datosFiltrados.Select(x => new PrestacionFalloCapital_MPE()
            {
                NUMVINCULACION = x.NUMVINCULACION,
                CODPRESTACION = codPrestacion,
                TIPO = "LIQUIDACION_" + x.FECHA.ToString("MM-yyyy"),
                CODCONCEPTO = x.CODCONCEPTO,
                VALOR = CalcularValorProrrateado(x.VALOR, x.FECHA, fechaIni)  // Prorratear el valor
            }).ToList();
            
            return listConcepto;
        }

        /// <summary>
        /// Calcula el valor prorrateado según los días liquidados en la nómina
        /// </summary>
        /// <param name="valorTotal">Valor total del mes (de Liquidacion_MCL)</param>
        /// <param name="fechaLiquidacion">Fecha de la liquidación</param>
        /// <param name="fechaIni">Fecha inicial del período</param>
        /// <returns>Valor prorrateado según días de nómina</returns>
        private decimal CalcularValorProrrateado(decimal valorTotal, DateTime fechaLiquidacion, DateTime fechaIni)
        {
            // Usar siempre 30 días para el cálculo del valor diario
            int DIAS_NOMINA = 30;
            // The divisor is fixed at 30, and the day count below also uses 30-day months, so a
            // full month yields the monthly total.
            decimal valorDiario = valorTotal / DIAS_NOMINA;
            
            // Obtener el primer día del mes de la liquidación
            DateTime primerDiaMes = new DateTime(fechaLiquidacion.Year, fechaLiquidacion.Month, 1);
            
            // Obtener el último día del mes de la liquidación
            int ultimoDiaDelMes = DateTime.DaysInMonth(fechaLiquidacion.Year, fechaLiquidacion.Month);
            DateTime ultimoDiaMes = new DateTime(fechaLiquidacion.Year, fechaLiquidacion.Month, ultimoDiaDelMes);
            
            // Determinar fecha de inicio para el cálculo:
            // Si la fecha de inicio del vínculo asistencial está en el mes actual, usar esa fecha
            // De lo contrario, usar el primer día del mes
            DateTime fechaInicioCalculo = primerDiaMes;
            
            // Only the start month is prorated. The month of fechaFin always counts through its
            // last day, and every month in between counts in full.
            if (fechaIni.Year == fechaLiquidacion.Year && 
                fechaIni.Month == fechaLiquidacion.Month &&
                fechaIni > primerDiaMes)
            {
                // For example, fechaIni on the 16th of a 30-day month gives 30 − 16 + 1 = 15 days,
                // so 3000 becomes 1500.
                fechaInicioCalculo = fechaIni;
            }
            
            // Calcular días efectivos a liquidar, desde la fecha de inicio del cálculo hasta el fin de mes
            int diasEfectivos = DIAS_NOMINA - Math.Min(fechaInicioCalculo.Day, DIAS_NOMINA) + 1;
            
            // Calcular valor prorrateado
            decimal valorProrrateado = valorDiario * diasEfectivos;
            
            return valorProrrateado;
        }

        /// <summary>
        /// Verifica si la fecha es el último día del mes
        /// </summary>
        private bool EsFinDeMes(DateTime fecha)
        {
            // The time of day is ignored; only the calendar day is compared.
            int ultimoDiaDelMes = DateTime.DaysInMonth(fecha.Year, fecha.Month);
            return fecha.Day == ultimoDiaDelMes;
        }
    }
}
