using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo de clase ProcesoAnexoDoc
    /// </summary>
    public class ProcesoAnexoDoc_MFM
    {
        /// <summary>
        /// CodProceso
        /// </summary>
        public decimal CODPROCESO { get; set; }
        /// <summary>
        /// TipoAnexo
        /// </summary>
        public string TIPOANEXO { get; set; }
        /// <summary>
        /// NombreArchivo
        /// </summary>
        public string NOMBREARCHIVO { get; set; }
        /// <summary>
        /// Ruta
        /// </summary>
        public string RUTA { get; set; }
        /// <summary>
        /// FechaCreacion
        /// </summary>
        public DateTime FECHACREACION { get; set; }
    }
}
