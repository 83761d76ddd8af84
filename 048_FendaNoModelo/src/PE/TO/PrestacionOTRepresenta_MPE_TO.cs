/*
 * Holds the identity and contact data of a person linked to a benefit by CODPRESTACION, with no
 * logic. The document type and relationship codes are nullable, and ESAPODERADO is a free string
 * flag.
 */
using FendaNo.Modelo;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTRepresenta_MPE_TO 
    {
        public decimal CODPRESTACION { get; set; }

        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        
        public decimal? CODPARENTESCO { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
        public string TELEFONO { get; set; }
        public string MOVIL { get; set; }
        public string EMAIL { get; set; }
        public string ESAPODERADO { get; set; }
    }
}
