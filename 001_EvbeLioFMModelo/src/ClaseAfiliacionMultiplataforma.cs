/*
 * Wraps a model of any type T with extra decimal, flag and date inputs. esCausalProt starts false
 * and respuestaConsultaAfiliado starts null, so both must be set when they matter.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class ClaseAfiliacionMultiplataforma<T>
    {
        public T Modelo { get; set; }
        public decimal codTipoNovedad { get; set; }
        public bool EsPensionado { get; set; }
        public DateTime? FechaIni { get; set; }
        public decimal? CantDiasProtPensionado { get; set; }
        public bool esCausalProt { get; set; } = false;
        public RespuestaConsultaAfiliado respuestaConsultaAfiliado { get; set; } = null;
    }
}
