using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Filter of change requests by document and type; the matches come back in Procesos.
    /// </summary>
    public class ProcesoNovedadFiltroViewModel
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodTipoNovedad { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        public List<ProcesoNovedad> Procesos { get; set; }
    }
}
