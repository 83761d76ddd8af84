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

    /// <summary>The request row of a transfer.</summary>
    public class TramiteInfo
    {
        public decimal CodTramite { get; set; }
        public decimal CodTramiteTipo { get; set; }
        public decimal CodTramitePaso { get; set; }
    }

    /// <summary>The transfer row and the employee's current post that it moves.</summary>
    public class TrasladoInfo
    {
        public decimal CodTramite { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string RadicadoNumero { get; set; }
        public decimal? CodTrasladoTipo { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string CentroCosto { get; set; }
        public string EstablecimientoDestino { get; set; }
        public string EstablecimientoDestino2 { get; set; }
        public string EstablecimientoDestino3 { get; set; }
        public string NumDocumentoConyuge { get; set; }
    }
}
