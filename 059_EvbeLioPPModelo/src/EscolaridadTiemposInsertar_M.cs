using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Periodo de escolaridad que se agrega a un certificado (PensionDocumentoPrc.AgregarPeriodosEscolaridad).
    /// </summary>
    public class EscolaridadTiemposInsertar_M
    {
        public decimal CodPensionDocumento { get; set; }
        public decimal NumVinculacion { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
    }
}
