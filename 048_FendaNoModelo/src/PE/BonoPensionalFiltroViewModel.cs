/*
 * Carries a bond search made of nullable filter fields, an employee, the current and new assigned
 * users, a request date range and an entity. It also holds two result lists, Procesos of
 * BonoPensional_M and FiltroLista of ProcesoBonoFiltroItem, and both are created empty so callers
 * need no null check. BonoPensional_M summarizes one process by pairing type and procedure codes
 * with their names.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoPensionalFiltroViewModel
    {

        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodSubTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }

        public List<BonoPensional_M> Procesos { get; set; } = new List<BonoPensional_M>();
        public string NombreEmpleado { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }

        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }

        public List<ProcesoBonoFiltroItem> FiltroLista { get; set; } = new List<ProcesoBonoFiltroItem>();
    }

    public class BonoPensional_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoprestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string ProcesoPaso { get; set; }
        public string EstadoPrestacion { get; set; }

        /// <summary>
        /// CodProcesoPrestacion is non-nullable, so an unset value reads 0.
        /// </summary>
        public decimal CodProcesoPrestacion { get; set; }
    }
}
