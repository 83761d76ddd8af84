/*
 * Holds, for one CodPrestacion, a list of document items and a separate single item, plus an edit
 * flag and an error text.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PreOtroDocumento_M
    {
        public decimal CodPrestacion { get; set; }
        public List<PreOtroDocumentoItem_M> PreOtroDocumentoLista { get; set; } = new List<PreOtroDocumentoItem_M>();
        /// <summary>
        /// The list and the single item both start non-null, but each item's inner PreOtroDocumento
        /// and PeticionArchivo start null.
        /// </summary>
        public PreOtroDocumentoItem_M PreOtroDocumentoItem { get; set; } = new PreOtroDocumentoItem_M();
        public bool PuedeEditar { get; set; }
        public string Error { get; set; }
    }
    public class PreOtroDocumentoItem_M
    {
        public PreOtroDocumento_MPE PreOtroDocumento { get; set; }
        public PeticionArchivo_M PeticionArchivo { get; set; }
        public string TipoPreOtroDocumento { get; set; }
    }
}
