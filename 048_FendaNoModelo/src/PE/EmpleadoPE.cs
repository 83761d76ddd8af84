/*
 * Defines two employee shapes with the same eight members, so either can be filled from the other
 * by copying each property by name. The employee key and the document type code are decimals,
 * while the names, document type, document number, email and mobile are strings.
 */
namespace FendaNo.Modelo.PE
{
    public class Empleado
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
    }

    public class Empleado_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
    }
}
