using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Objeto para filtrar información de documentos de reporting
    /// </summary>
    public class FiltroAnexoDoc
    {
        /// <summary>
        /// CodProceso
        /// </summary>
        public decimal? CodProceso { get; set; }

        /// <summary>
        /// TipoAnexo
        /// </summary>
        public string TipoAnexo { get; set; }

        /// <summary>
        /// ListaProcesos
        /// </summary>
        public List<ProcesoAnexoDoc_MFM> ListaProcesos { get; set; }
    }
}
