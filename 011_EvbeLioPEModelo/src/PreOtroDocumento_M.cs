/*
 * Groups the other-documents data of one benefit. It holds a single item, a list of items and a
 * PuedeEditar flag, where each item pairs a PreOtroDocumento_MPE record with a PeticionArchivo_M
 * and a type name.
 */
using FendaNo.Modelo.PE;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PreOtroDocumento_M
    {
        public decimal CodPrestacion { get; set; }
        /// <summary>
        /// The single item and the list both start as new instances, so a view can read them before
        /// anything is assigned.
        /// </summary>
        public PreOtroDocumentoItem_M PreOtroDocumentoItem { get; set; } = new PreOtroDocumentoItem_M();
        public List<PreOtroDocumentoItem_M> PreOtroDocumentoLista { get; set; } = new List<PreOtroDocumentoItem_M>();
        public bool PuedeEditar { get; set; }
    }

    public class PreOtroDocumentoItem_M
    {
        public PreOtroDocumento_MPE PreOtroDocumento { get; set; }
        public PeticionArchivo_M PeticionArchivo { get; set; }
        public string TipoPreOtroDocumento { get; set; }
    }
}
