/*
 * Gathers one Embargo_MFM with a NovPeriodica_MFM, an EmbargoAplica_MFM, and a Terceros_MFM as
 * Juzgado. The type and subtype are held as plain strings.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.FM
{
    public class InformacionEmbargos
    {
        public Embargo_MFM Embargo { get; set; }
        public NovPeriodica_MFM Novedad { get; set; }
        public string TipoEmbargo { get; set; }
        public EmbargoAplica_MFM EmbargoAplica { get; set; }
        public string EmbargoSubTipo { get; set; }
        public Terceros_MFM Juzgado { get; set; }
    }
}
