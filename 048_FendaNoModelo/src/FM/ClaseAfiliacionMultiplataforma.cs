/*
 * Generic envelope that wraps a model of type T with a novelty type code, an entity, document
 * data, a count and flags; Novedad, NovedadPC and CodTipoDocumento start null, and both boolean
 * flags start false.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.FM
{
    public class ClaseAfiliacionMultiplataforma<T>
    {
        public T Modelo { get; set; }
        public decimal codTipoNovedad { get; set; }
        public decimal CodEntidad { get; set; }
        public Novedad_MFM Novedad { get; set; } = null;
        public bool EsNovedadFutura { get; set; } = false;
        public string NumeroDocumento { get; set; }
        public decimal? CodTipoDocumento { get; set; } = null;
        public int Cantidad { get; set; }
        public PadreCotizanteViewModel NovedadPC { get; set; } = null;
        public bool actualizarAEstadoAprobadoPorReportar { get; set; } = false;
    }


}
