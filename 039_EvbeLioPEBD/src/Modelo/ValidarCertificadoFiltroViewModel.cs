using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de HistoriaLabConsolidadaBD.
    /// </summary>
    public class ValidarCertificadoFiltroViewModel
    {
        public string Empleado { get; set; }
        public decimal? CodEmpleado { get; set; }
        public List<ValidarCertificadoFiltroItem> FiltroLista { get; set; }
    }
}
