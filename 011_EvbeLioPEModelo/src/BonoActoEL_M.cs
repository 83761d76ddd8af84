using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Actos de una prestación de bono para el portal del empleado (BonoActoPrc.CargarBonoActoEL).
    /// </summary>
    public class BonoActoEL_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public List<BonoActoItem_M> BonoActoLista { get; set; }
    }
}
