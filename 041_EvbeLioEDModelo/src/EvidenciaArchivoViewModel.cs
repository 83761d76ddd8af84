/*
 * Row model for an evidence file listing: codes, name, text fields and two permission values held
 * as decimals, with Fecha and CodMotivoEvidencia kept as strings rather than typed values.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.ED.Modelo
{
    public class EvidenciaArchivoViewModel
    {
        public string Fecha { get; set; }
        public string CodMotivoEvidencia { get; set; }
        public string Evidencia { get; set; }
        public string Observaciones { get; set; }
        public decimal CodEvidencia { get; set; }
        public decimal CodArchivo { get; set; }
        public string Nombre { get; set; }
        public string Evidencia2 { get; set; }
        public decimal PermisoEdicionEvidencias { get; set; }
        public decimal PermisoEdicionCampos { get; set; }
        public string Ubicacion { get; set; }
        public string Responsable { get; set; }
    }
}
