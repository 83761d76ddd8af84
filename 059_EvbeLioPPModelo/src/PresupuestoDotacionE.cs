using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Presupuesto de dotación como lo filtran y lo muestran el API y la web (filtro por nombre y fechas).
    /// </summary>
    public class PresupuestoDotacionE
    {
        public decimal CODPRESUPUESTO { get; set; }
        public string PRESUPUESTO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
    }
}
