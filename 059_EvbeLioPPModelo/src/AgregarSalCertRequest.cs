using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Petición para agregar conceptos a la historia salarial de una certificación en la entidad principal (017
    /// HistoriaSalConsolidadaPrc la arma; 008 CertificacionController.AgregarHistoriaSalarial y 023 CertificacionService la
    /// reciben), con los mismos datos de quien pide que las demás peticiones de SolicitudesCertificacionApi.
    /// </summary>
    public class AgregarSalCertRequest
    {
        public ConceptosAgregados Concepto { get; set; }
        public decimal CodCertificacion { get; set; }
        public bool EsRespuesta { get; set; }
        public decimal CodEntidadActual { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
        public List<HistoriaSalConsolidada_MPP> HistoriaLista { get; set; }
    }
}
