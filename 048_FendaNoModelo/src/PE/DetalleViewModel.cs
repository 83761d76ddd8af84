/*
 * Gathers the sections a certification detail view shows: the certification, employee, labor
 * situation, scale, two novelty lists, salary history, documents and process steps. Each section
 * has a matching Mostrar string, and the lists are not initialized, so they stay null unless
 * assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class DetalleViewModel
    {

        public decimal CodCertificacion { get; set; }
        public Certificacion_M Certificacion { get; set; }
        public CertificacionEmpleado_M Empleado{ get; set; }
        public SituacionLaboral_M SituacionLaboral { get; set; }
        public InformacionEscalafon_M Escalafon { get; set; }
        public List<HistoriaLabConsolidada_M> NovedadesAdmon { get; set; }
        public List<HistoriaLabConsolidada_M> NovedadesLab { get; set; }
        public List<HistoriaSalConsolidada_M> HistoriaSalarial { get; set; }
        public List<CertificacionDocumento_M> Documentos { get; set; }

        public List<LogProcesoCertificacion_M> ProcesoPaso { get; set; }
        /// <summary>
        /// The Mostrar values are strings, not booleans, and nothing here ties them to whether a
        /// section's data is present.
        /// </summary>
        public string MostrarCertificacion { get; set; }        
        public string MostrarInfoContacto { get; set; }
        public string MostrarSituacionLaboral { get; set; }
        public string MostrarEscalafon { get; set; }
        public string MostrarNovedadesAdmon { get; set; }
        public string MostrarNovedadesLab { get; set; }
        public string MostrarHistoriaSalarial { get; set; }
        public string MostrarDocumentos { get; set; }
        public string MostrarProcesoPaso { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
