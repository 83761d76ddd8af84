using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Presupuesto de dotación como lo filtran la pantalla y el servicio de presupuestos (DotacionPrc.Filtrar).
    /// </summary>
    public class PresupuestoDotacionE
    {
        public decimal CODPRESUPUESTO { get; set; }
        public string PRESUPUESTO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
    }
}
