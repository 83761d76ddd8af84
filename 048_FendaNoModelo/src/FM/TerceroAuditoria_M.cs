/*
 * Groups one nullable Terceros_MFM with an optional list of TercerosDocumento_MFM rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class TerceroAuditoria_M
    {
        public Terceros_MFM? Tercero { get; set; }
        public List<TercerosDocumento_MFM>? TercerosDocumentoLista { get; set; }
    }
}
