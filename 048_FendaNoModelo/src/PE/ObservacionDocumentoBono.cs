/*
 * One observation on a bono document type, with its text, a non-nullable Fecha and a Usuario
 * string.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ObservacionDocumentoBono
    {
        public decimal CodBonoDocObs { get; set; }
        public decimal CodBono { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observacion { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
        
    }
}
