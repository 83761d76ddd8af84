/*
 * Adds an observation text, its date and a user to the inherited prestación and document-type
 * keys.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioDocumentoObservacion_TO : AuxilioDocumentoBase_TO
    {
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
}
