/*
 * Holds the name, document, professional card, address, city and contact data linked to a benefit
 * through CODPRESTACION. It has only auto-properties, so the decimal codes stay 0 and the strings
 * stay null until they are set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioApoderado_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
        public string NOESABOGADORELACION { get; set; }
        public string DIRECCION { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
    }
}
