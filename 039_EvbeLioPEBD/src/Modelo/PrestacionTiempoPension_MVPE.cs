using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tiempos (estado de tiempo y su fecha) de la solicitud de pensión en su estado, como PrestacionTiempoAuxilio_MVPE para los auxilios.
    /// </summary>
    public class PrestacionTiempoPension_MVPE
    {
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public decimal? CODESTADOTIEMPO { get; set; }
        public DateTime? FECHATIEMPOXESTADO { get; set; }
        public string ESTADOTIEMPO { get; set; }
    }
}
