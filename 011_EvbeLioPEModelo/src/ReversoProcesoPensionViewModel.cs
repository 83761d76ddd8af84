/*
 * Gathers the view data for reversing a pension process. It holds the employee info, a cuotas
 * partes report and list, the totals, the observations, and an optional silencio administrativo
 * report turned on by a flag.
 */
using FendaNo.Modelo.PE;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ReversoProcesoPensionViewModel
    {
        public decimal CodPrestacion {  get; set; } 
        public DatosEmpleadoInfo DatosEmpleadoInfo { get; set; }
        public CuotasPartesReporte Reporte { get; set; }
        public List<CuotasPartesInfo> CuotasPartes { get; set; }
        /// <summary>
        /// The three totals are stored values, and this class does not compute them from
        /// CuotasPartes.
        /// </summary>
        public decimal TotalDias { get; set; }
        public decimal TotalPorcentaje { get; set; }
        public decimal TotalValor { get; set; }
        public string ObservacionCuotaParte { get; set; }
        public string Observacion { get; set; }
        public bool GenerarPlantillaSilencioAdmin { get; set; }
        public CuotasPartesReporte ReporteSilencioAdmin { get; set; }
        public decimal CodReversoNomina { get; set; } 

    }
}
