/*
 * Holds the salary history rows and periods that the certification screen shows, plus audit log
 * rows, concepts and permission flags. The two main lists start empty so they can be iterated at
 * once. The log and concept lists start null.
 */
using System.Collections.Generic;
using EVROLIN.HG.BD;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using PeriodoMes_M = FendaNo.Modelo.PE.PeriodoMes_M;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Historia salarial consolidada de la certificación (017 ValidacionInformacionCertificacionPrc la arma; 055 CertificacionController la muestra).
    /// </summary>
    public class HistoriaSalConsolidadaViewModel
    {
        public List<HistoriaSalConsolidada> HistoriaSalarialLista { get; set; } = new List<HistoriaSalConsolidada>();
        public List<PeriodoMes_M> PeriodoLista { get; set; } = new List<PeriodoMes_M>();
        public List<AuditoriaHistorialSalarial> HistoriaSalarialListaLog { get; set; }
        public List<ConceptoTpeModel> Conceptos { get; set; }
        public bool PermisoEliminar { get; set; }
        /// <summary>
        /// A non-nullable decimal, so it reads zero until set.
        /// </summary>
        public decimal CodEntidadActual { get; set; }
        public bool esEscalada { get; set; }
        public decimal Version { get; set; }
        public bool PuedeGestionar { get; set; }
        public bool EsRespuesta { get; set; }
    }
}
