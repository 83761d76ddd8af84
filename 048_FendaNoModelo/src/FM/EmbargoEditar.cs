/*
 * Editing state for one embargo: a Modo string, the embargo itself, its NovPeriodica_MFM list,
 * filter text and several flags.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmbargoEditar
    {
        public string Modo { get; set; }
        /// <summary>
        /// Starts as a new Embargo_MFM, so callers can set its fields without a null check.
        /// NovedadLista has no default and starts null.
        /// </summary>
        public Embargo_MFM Embargo { get; set; } = new Embargo_MFM();
        public List<NovPeriodica_MFM> NovedadLista { get; set; }
        public bool CesantiasAplica { get; set; }
        public bool PensionesAplica { get; set; }
        public bool IntCesantiasAplica { get; set; }
        public string AfiliadoFiltro { get; set; }
        /// <summary>
        /// EsBDFOMAG is a string while the other flags are bool.
        /// </summary>
        public string EsBDFOMAG { get; set; }
        public bool EsPensionados { get; set; }
        public bool EsCoordinadorUsuarioConfirmar { get; set; }
    }
}
