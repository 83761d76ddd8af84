/*
 * Groups four SelectList properties (Empleados, TipoTramitePadre, TipoTramite, EstadoTramite) so a
 * filter view binds its drop-downs from one object.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite.Models
{
    public class GestionDePersonalValoresFiltro
    {
        public SelectList Empleados { get; set; }
        public SelectList TipoTramitePadre { get; set; }
        public SelectList TipoTramite { get; set; }
        public SelectList EstadoTramite { get; set; }

    }
}
