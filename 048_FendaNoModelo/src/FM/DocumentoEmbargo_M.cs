/*
 * Bundles a CodEmbargo with one DocumentoEmbargo_MFM and a list of DocumentoEmbargoItem_M, each of
 * which holds its own DocumentoEmbargo_MFM.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class DocumentoEmbargo_M
    {
        public decimal CodEmbargo { get; set; }
        public DocumentoEmbargo_MFM DocumentoEmbargo { get; set; }
        public List<DocumentoEmbargoItem_M> DocumentoEmbargoItemLista { get; set; }
    }
}
