using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Un documento de un tipo para una vinculación, con su estado y lo que la pantalla de detalle
    /// envía al responderlo (PensionDocumentoPrc.CargarDocumentoDetalle, EditarDocumentoDetalle,
    /// ResponderDocumentoDetalle). PensionDocumento es null cuando aún no existe (Existe false).
    /// </summary>
    public class PensionDocumento_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public bool Existe { get; set; }
        public bool NuevaActualizacion { get; set; }
        public PensionDocumento_MPP PensionDocumento { get; set; }
        public PensionDocumentoEstado_MPP PensionDocumentoEstado { get; set; }
        public List<decimal> CodigosEdicionDocumentos { get; set; }
        public List<EscolaridadPeriodos_MPP> EscolaridadPeriodos { get; set; }
        public bool EsBeneficiarioMenor { get; set; }
        public string PrimerObservacion { get; set; }
        public decimal CodEstadoRespuesta { get; set; }
        public string ObservacionDevolucion { get; set; }
        public int RecargarDocumento { get; set; }
    }
}
