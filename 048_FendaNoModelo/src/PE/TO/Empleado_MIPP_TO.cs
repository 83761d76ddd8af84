/*
 * Holds an employee's code, document data and several name forms with no logic. The combined
 * forms, such as APELLIDOS and NOMBRES, are separate properties, so setting the split name parts
 * does not update them.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Empleado_MIPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string EMPLEADOCORTO { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDOS { get; set; }
        public string NOMBRES { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }

        public Empleado_MIPP_TO()
        {
        }
    }
}
