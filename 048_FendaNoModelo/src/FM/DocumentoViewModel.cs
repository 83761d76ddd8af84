/*
 * Holds a list of NovedadDocumento_MFM and a list of TipoDocumento_MFM. It also holds an optional
 * CodEntidad that stays null when unset.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class DocumentoViewModel
    {
        public List<NovedadDocumento_MFM> NovedadDocumentoLista { get; set; }
        public List<TipoDocumento_MFM> TipoArchivoLista { get; set; }
        public decimal? CodEntidad { get; set; }
    }
}
