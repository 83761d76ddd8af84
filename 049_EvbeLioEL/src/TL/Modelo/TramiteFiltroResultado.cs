using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Un trámite en la lista del empleado; EstadoTramite es el nombre del estado (EnumEstadoTramite).
    /// </summary>
    public class TramiteFiltroResultado
    {
        public decimal CodTramite { get; set; }

        public string TipoTramite { get; set; }

        public string EstadoTramite { get; set; }

        public DateTime? FechaSolicitud { get; set; }
    }
}
