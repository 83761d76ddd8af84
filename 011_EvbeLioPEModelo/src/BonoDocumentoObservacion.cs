using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Una observación de un documento de la prestación (BonoPensionalBD: CargarObservaciones,
    /// InsertarObservaciones, CargarObservacionesBase).
    /// </summary>
    public class BonoDocumentoObservacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
}
