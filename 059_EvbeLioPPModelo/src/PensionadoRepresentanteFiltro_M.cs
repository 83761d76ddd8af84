using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Filtro de representantes de pensionados y su resultado (PensionadoRepresentantePrc.CargarFiltro).
    /// </summary>
    public class PensionadoRepresentanteFiltro_M
    {
        public decimal? NUMVINCULACION { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal? CODESTADO { get; set; }
        public List<PensionadoRepresentanteItem_M> FiltroLista { get; set; } = new List<PensionadoRepresentanteItem_M>();
    }
}
