/*
 * Holds filter criteria and FiltroLista, which is nullable and has no initializer, so it stays
 * null until results are assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class TercerosFiltro_M
    {
        public decimal? CodTercero { get; set; }
        public string? TipoTercero { get; set; }
        public decimal? TipoPersona { get; set; }
        public List<TercerosFiltroItem_M>? FiltroLista { get; set; }
    }

    public class TercerosFiltroItem_M
    {
        public Terceros_MFM Terceros { get; set; }
        /// <summary>
        /// Holds a text type name per row, while Terceros_MFM.TIPODOCUMENTO is a decimal? code.
        /// </summary>
        public string? TipoDocumento { get; set; }
    }
}
