/*
 * Holds the parameters of one liquidation run. The retroactive liquidation reads its filters to
 * load records, then fills LimiteDiferencia, CargoMatriz and InfoGeneralPensionados before any
 * record is liquidated, and shares this one instance across all records, even in parallel.
 */
using EvbeLio.CL.Modelo;
using System.Data;

namespace EvbeLio.CL.Proceso
{
    public class ConfiguracionProceso
    {
        public string Opcion { get; set; }
        public string Lista { get; set; }
        public string CodNomina { get; set; }
        /// <summary>
        /// One-based: the retroactive loops start at index IniciarEn - 1, so a value of 3 skips the
        /// first two records.
        /// </summary>
        public int IniciarEn { get; set; }
        public bool Erroneos { get; set; }
        public int CodProcesoLiquidacionDet { get; set; }
        public long CodProceso { get; set; }
        public BD.enumProcesoL Proceso { get; set; }
        public object CodFrecuencia { get; set; }
        /// <summary>
        /// Cast directly to DateTime when retroactives and the cargo matrix are loaded, so it must
        /// hold a DateTime there.
        /// </summary>
        public object FechaCorte { get; set; }
        public object CodConceptoGrupo { get; set; }
        public decimal PrioridadDescuentoError { get; set; }
        public bool EstadoPorFormula { get; set; }
        public string NominaRef { get; set; }
        public bool EsProcesoParcial { get; set; }
        public ConfiguracionProceso ProcesoPrincipal { get; set; }
        /// <summary>
        /// Limite de diferencia cuando el valorProyectado es modificado(AUS129)
        /// </summary>
        public decimal LimiteDiferencia { get; set; }

        /// <summary>
        /// Datatable del Cargo Matriz
        /// </summary>
        public DataTable CargoMatriz { get; set; }

        /// <summary>
        /// General de Pensionados
        /// </summary>
        public InfoGeneralPensionados_M InfoGeneralPensionados { get; set; }
    }
}
