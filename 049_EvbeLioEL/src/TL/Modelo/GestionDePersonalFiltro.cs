using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Filtro de la gestión de personal: los trámites de los subordinados del jefe CodEmpleadoPadre (o del jefe al que
    /// reemplaza, entre FechaInicial y FechaFin), por empleado, tipo y estado.
    /// </summary>
    public class GestionDePersonalFiltro
    {
        public GestionDePersonalFiltro()
        {
        }

        public GestionDePersonalFiltro(decimal codEmpleadoPadre)
        {
            CodEmpleadoPadre = codEmpleadoPadre;
        }

        public decimal CodEmpleadoPadre { get; set; }

        public decimal? CodEmpleado { get; set; }

        public DateTime? FechaInicial { get; set; }

        public DateTime? FechaFin { get; set; }

        public EnumTipoTramitePadre? EnumTipoTramitePadre { get; set; }

        public EnumTipoTramite? EnumTipoTramite { get; set; }

        public EnumEstadoTramite? EnumEstadoTramite { get; set; }
    }
}
