using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Filtro del reparto de pensiones entre usuarios (PensionadoConsultaController.Reparto,
    /// PensionadoConsultaPrc.CargarFiltroReparto, PensionadoConsultaBD.CargarFiltroReparto).
    /// </summary>
    public class PensionadoConsultaFiltroReparto
    {
        public string NumeroDocumento { get; set; }
        public string UsuarioAsignado { get; set; }
        public List<PensionadoConsultaFiltroItem> FiltroLista { get; set; }
    }
}
