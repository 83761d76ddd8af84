/*
 * Keeps both NOMBREORIGINAL and NOMBRE beside a RUTA string. FECHA is non-nullable and defaults to
 * DateTime.MinValue.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class TercerosDocumento_MFM
    {
        public decimal CODTERCERO { get; set; }
        public decimal CODTIPODOCUMENTOTERCERO { get; set; }
        public string? NOMBREORIGINAL { get; set; }
        public string? NOMBRE { get; set; }
        public string? RUTA { get; set; }
        public DateTime FECHA { get; set; }
        public string? USUARIO { get; set; }
    }
}
