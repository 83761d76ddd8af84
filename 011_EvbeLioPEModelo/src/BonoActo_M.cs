using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Actos de una prestación de bono (BonoActoPrc.CargarBonoActo), como PresOTActo_M para otros trámites.
    /// </summary>
    public class BonoActo_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public List<BonoActoItem_M> BonoActoLista { get; set; }
    }
}
