using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Un trámite de un subordinado en la lista de la gestión de personal.
    /// </summary>
    public class GestionDePersonalView
    {
        public decimal CodTramite { get; set; }

        public decimal CodEmpleado { get; set; }

        public string NombresEmpleado { get; set; }

        public string TipoTramite { get; set; }

        public EnumEstadoTramite EstadoTramite { get; set; }

        public DateTime? FechaSolicitud { get; set; }
    }
}
