/*
 * Same shape as the labour counterpart, pointing to a consolidated row through
 * CODHISTORIASALCONSOLIDADA. It carries reason and entity codes, user, notes, a required date and
 * a file's stored name, original name and path.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class GestionHistoriaSalarial_MPP
    {
        public decimal CODGESTIONHISTORIASALARIAL { get; set; }
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }
        public decimal CODMOTIVOHISTORIASAL { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
