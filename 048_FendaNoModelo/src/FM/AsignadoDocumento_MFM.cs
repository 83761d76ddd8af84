/*
 * Metadata for a file linked to an entity and CODASIGNADO: stored name, original name, path, a
 * non-nullable date and the user.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public partial class AsignadoDocumento_MFM
    {
        public decimal CODASIGNADODOCUMENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
