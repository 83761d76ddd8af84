using System.Collections.Generic;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Filtro de los trámites del empleado (Tramite/TramiteEL/Filtro) y su resultado.
    /// </summary>
    public class TramiteFiltro
    {
        public decimal CodEmpleado { get; set; }

        public string CodConexion { get; set; }

        public decimal? CodTipoTramitePadre { get; set; }

        public List<TramiteFiltroResultado> TramiteFiltroResultado { get; set; } = new List<TramiteFiltroResultado>();
    }
}
