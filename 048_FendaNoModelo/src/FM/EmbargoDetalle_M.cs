/*
 * Groups EmbargoDetalleItem_M entries under one document type code, type name and number, and adds
 * a Mensaje string.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmbargoDetalle_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public List<EmbargoDetalleItem_M> EmbargoDetalleLista { get; set; }
        public string Mensaje { get; set; }
    }
}
