using System.Collections.Generic;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>
    /// A transfer request as its screen edits it: the request (TRAMITE_TTR), the transfer (TRAMITETRASLADO_TTR) and the files
    /// attached before it is saved.
    /// </summary>
    public class TramiteXTrasladoGeneral
    {
        public TramiteXTrasladoGeneral()
        {
            Tramite = new TramiteInfo();
            TrasladoInfo = new TrasladoInfo();
            Archivos = new List<DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow>();
        }

        public TramiteInfo Tramite { get; set; }
        public TrasladoInfo TrasladoInfo { get; set; }
        public List<DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow> Archivos { get; set; }
    }
}
