using System.Collections.Generic;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// El flujo de un trámite: el trámite, su tipo y las revisiones del jefe (TRAMITEAUTORIZACION_TTL) en orden.
    /// </summary>
    public class TramiteFlujoViewModel
    {
        public Tramite_MTL Tramite { get; set; }

        public string TipoTramite { get; set; }

        public List<TramiteAutorizacionForm> Revisiones { get; set; } = new List<TramiteAutorizacionForm>();
    }
}
