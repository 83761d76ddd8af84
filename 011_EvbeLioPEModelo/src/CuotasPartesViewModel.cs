using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Pantalla de cuotas partes de una pensión: datos del empleado, cuotas por fondo con sus totales y reportes
    /// (PrestacionPensionPrc.CuotasPartes, PrestacionOTPrc.CuotasPartes).
    /// </summary>
    public class CuotasPartesViewModel
    {
        public decimal CodPrestacion { get; set; }
        public DatosEmpleadoInfo DatosEmpleadoInfo { get; set; }
        public string ObservacionCuotaParte { get; set; }
        public List<CuotasPartesInfo> CuotasPartes { get; set; }
        public decimal TotalDias { get; set; }
        public decimal TotalValor { get; set; }
        public decimal TotalPorcentaje { get; set; }
        public CuotasPartesReporte Reporte { get; set; }
        public bool GenerarPlantillaSilencioAdmin { get; set; }
        public CuotasPartesReporte ReporteSilencioAdmin { get; set; }
    }
}
