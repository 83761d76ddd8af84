using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Filtro de la consulta de pensionados (PensionadoConsultaController.Filtro, PensionadoConsultaPrc.CargarFiltro,
    /// PensionadoConsultaBD.CargarFiltro): los criterios y, en FiltroLista, el resultado.
    /// </summary>
    public class PensionadoConsultaFiltro
    {
        public string NumeroDocumento { get; set; }
        public string Nombre { get; set; }
        public decimal? CodVinculacionEstado { get; set; }
        public string ActivarReversar { get; set; }
        public List<PensionadoConsultaFiltroItem> FiltroLista { get; set; }
    }
}
