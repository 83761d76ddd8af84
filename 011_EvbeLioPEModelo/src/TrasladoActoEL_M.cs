using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Actos de una prestación de traslado para el portal del empleado (TrasladoActoPrc.CargarTrasladoActoEL).
    /// </summary>
    public class TrasladoActoEL_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public List<TrasladoActoItem_M> TrasladoActoLista { get; set; }
    }
}
